// Stand-in for Xamarin.Forms.Platform.Android's Deserializer: keeps Application.Properties in PropertyStore.forms in
// the app's files folder (APP_DATA_DIR), as a binary XML dictionary. It writes before it returns, so OnSleep's save is
// on disk even if the process ends right after.
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization;
using System.Threading.Tasks;
using System.Xml;
using AApplication = Android.App.Application;
using Xamarin.Forms.Internals;

[assembly: Xamarin.Forms.Dependency(typeof(Xamarin.Forms.Platform.Android.Deserializer))]
namespace Xamarin.Forms.Platform.Android
{
    class Deserializer : IDeserializer
    {
        const string PropertyStoreFile = "PropertyStore.forms";

        static string StorePath
        {
            get { return Path.Combine(AApplication.Context.FilesDir.AbsolutePath, PropertyStoreFile); }
        }

        /// <summary>
        /// The read runs on the calling thread and the task comes back already complete.
        /// Xamarin.Forms' Deserializer runs the read inside Task.Run instead.
        /// </summary>
        public Task<IDictionary<string, object>> DeserializePropertiesAsync()
        {
            if (!File.Exists(StorePath))
                return Task.FromResult<IDictionary<string, object>>(null);
            using (var stream = File.OpenRead(StorePath))
            using (var reader = XmlDictionaryReader.CreateBinaryReader(stream, XmlDictionaryReaderQuotas.Max))
            {
                if (stream.Length == 0)
                    return Task.FromResult<IDictionary<string, object>>(null);
                try
                {
                    var dcs = new DataContractSerializer(typeof(Dictionary<string, object>));
                    return Task.FromResult((IDictionary<string, object>)dcs.ReadObject(reader));
                }
                catch (Exception e)
                {
                    Log.Warning("Xamarin.Forms PropertyStore", $"Exception while reading Application properties: {e}");
                }
            }
            return Task.FromResult<IDictionary<string, object>>(null);
        }

        public Task SerializePropertiesAsync(IDictionary<string, object> properties)
        {
            properties = new Dictionary<string, object>(properties);
            if (properties.Count == 0 && !File.Exists(StorePath))
                return Task.CompletedTask;
            using (var stream = File.Create(StorePath + ".tmp"))
            using (var writer = XmlDictionaryWriter.CreateBinaryWriter(stream))
            {
                var dcs = new DataContractSerializer(typeof(Dictionary<string, object>));
                dcs.WriteObject(writer, properties);
            }
            File.Move(StorePath + ".tmp", StorePath, true);
            return Task.CompletedTask;
        }
    }
}
