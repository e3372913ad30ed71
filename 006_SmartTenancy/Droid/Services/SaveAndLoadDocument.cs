/*
 * Writes downloaded document bytes to a file with the given name in the app's files folder,
 * replacing any existing file, and returns true. Any exception is swallowed and shows up only as
 * false. The assembly attribute registers the class with the Xamarin.Forms DependencyService.
 */
using System;
using System.IO;
using SmartTenancy.Droid.Services;
using SmartTenancy.Interfaces;
using Xamarin.Forms;

[assembly: Dependency(typeof(SaveAndLoadDocument))]
namespace SmartTenancy.Droid.Services
{
    /// <summary>
    /// Saves downloaded documents into the app's files folder.
    /// </summary>
    public class SaveAndLoadDocument : ISaveAndLoadDocument
    {
        public bool SaveDocument(string filename, byte[] data)
        {
            try
            {
                File.WriteAllBytes(Path.Combine(Android.App.Application.Context.FilesDir.AbsolutePath, filename), data);
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }
    }
}
