// Stand-in for Xamarin.Firebase.Iid's FirebaseInstanceId: the push service's id of this app install and its registration
// token. No push service is reachable here, so no message ever arrives; both are made on first use and kept in the app's
// files folder (firebase-iid.txt), as the real ones last until the app is removed.
using System;
using System.IO;

namespace Firebase.Iid
{
    public sealed class FirebaseInstanceId : Java.Lang.Object
    {
        static FirebaseInstanceId instance;

        FirebaseInstanceId(string id, string token)
        {
            Id = id;
            Token = token;
        }

        public static FirebaseInstanceId Instance
        {
            get
            {
                if (instance == null)
                {
                    string path = Path.Combine(Android.App.Application.Context.FilesDir.AbsolutePath, "firebase-iid.txt");
                    if (!File.Exists(path))
                        File.WriteAllLines(path, new[] { Guid.NewGuid().ToString("N").Substring(0, 11), Guid.NewGuid().ToString("N") + Guid.NewGuid().ToString("N") });
                    var lines = File.ReadAllLines(path);
                    instance = new FirebaseInstanceId(lines[0], lines[0] + ":" + lines[1]);
                }
                return instance;
            }
        }

        public string Id { get; }

        public string Token { get; }
    }
}
