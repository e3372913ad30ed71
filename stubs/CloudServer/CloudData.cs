// Replacement for WELVEBEX's cloud REST API: the data it keeps, in the JSON file CLOUD_DATA_FILE.
// A file that is absent, or holds no users or jobs, gets plain test users (one per role) and a few jobs.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;
using System.Text.Json.Nodes;

namespace CloudServer
{
    public class CloudUser
    {
        public string Id { get; set; }
        public string Name { get; set; }
        public string Email { get; set; }
        public string Role { get; set; }
        public string CompanyId { get; set; }
        public string AccessCode { get; set; }
    }

    public class CloudSite
    {
        public string Id { get; set; }
        public string Name { get; set; }
        public bool IsCompleted { get; set; }
    }

    public class CloudJob
    {
        public string Id { get; set; }
        public string Name { get; set; }
        public bool IsCompleted { get; set; }
        public string CompanyId { get; set; }
        public CloudSite Site { get; set; }
    }

    public class CloudToken
    {
        public string AccessToken { get; set; }
        public string RefreshToken { get; set; }
        public string UserId { get; set; }
        public DateTime Expires { get; set; }
    }

    public class CloudPicture
    {
        public string Id { get; set; }
        public string UserId { get; set; }
        public string FileName { get; set; }
        /// <summary>The file's name in the pictures folder beside the data file.</summary>
        public string StoredAs { get; set; }
        /// <summary>The form fields sent with the picture (the crimp's identity).</summary>
        public Dictionary<string, string> Fields { get; set; }
    }

    public class CloudData
    {
        public int TokenLifetimeSeconds { get; set; } = 3600;
        public List<CloudUser> Users { get; set; }
        public List<CloudJob> Jobs { get; set; }
        public List<CloudToken> Tokens { get; set; } = new List<CloudToken>();
        /// <summary>Uploaded measurements by job id, in the download shape.</summary>
        public Dictionary<string, List<JsonObject>> Measurements { get; set; } = new Dictionary<string, List<JsonObject>>();
        public List<CloudPicture> Pictures { get; set; } = new List<CloudPicture>();

        static readonly JsonSerializerOptions Options = new JsonSerializerOptions { WriteIndented = true };

        public static CloudData Load(string file)
        {
            var data = File.Exists(file) ? JsonSerializer.Deserialize<CloudData>(File.ReadAllText(file), Options) : new CloudData();
            data.Users ??= new List<CloudUser>
            {
                User("1", "installer", "1111", "Installer"),
                User("2", "inspector", "2222", "Inspector"),
                User("3", "supervisor", "3333", "Supervisor"),
                User("4", "subscriber", "4444", "Subscriber"),
                User("5", "admin", "5555", "SystemAdmin")
            };
            data.Jobs ??= new List<CloudJob>
            {
                Job("J1", "Feeder 12", "S1", "North Substation"),
                Job("J2", "Transformer bay", "S1", "North Substation"),
                Job("J3", "Line 4 repair", "S2", "River Crossing")
            };
            data.Save(file);
            return data;
        }

        public void Save(string file)
        {
            File.WriteAllText(file, JsonSerializer.Serialize(this, Options));
        }

        static CloudUser User(string id, string name, string code, string role)
        {
            return new CloudUser { Id = id, Name = name, Email = name + "@example.com", Role = role, CompanyId = "C1", AccessCode = code };
        }

        static CloudJob Job(string id, string name, string siteId, string site)
        {
            return new CloudJob { Id = id, Name = name, CompanyId = "C1", Site = new CloudSite { Id = siteId, Name = site } };
        }
    }
}
