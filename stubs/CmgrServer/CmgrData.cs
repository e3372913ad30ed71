// Replacement for the CMGR SOAP service: its data, kept in the JSON file CMGR_DATA_FILE.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;
using System.Text.Json.Serialization;
using CmgrWcfService;
using Ixvirio.Cmgr.Logging;

namespace CmgrServer
{
    public class CmgrData
    {
        static readonly JsonSerializerOptions Options = new JsonSerializerOptions
        {
            WriteIndented = true,
            Converters = { new JsonStringEnumConverter() }
        };

        public List<SmartConfiguration> Configurations { get; set; } = new List<SmartConfiguration>();
        public List<StoredParticipant> Participants { get; set; } = new List<StoredParticipant>();
        public List<DeviceRegistration> Devices { get; set; } = new List<DeviceRegistration>();
        public List<WorkflowRecord> Workflows { get; set; } = new List<WorkflowRecord>();
        public List<NewsItem> News { get; set; } = new List<NewsItem>();

        [JsonIgnore]
        public string Path { get; set; }

        /// <summary>
        /// Reads the file, or writes the seed data to it when it does not exist yet.
        /// </summary>
        public static CmgrData Load(string path, string baseUrl)
        {
            CmgrData data;
            if (File.Exists(path))
            {
                data = JsonSerializer.Deserialize<CmgrData>(File.ReadAllText(path), Options);
                data.Path = path;
            }
            else
            {
                data = Seed.Create(baseUrl);
                data.Path = path;
                data.Save();
            }
            return data;
        }

        public void Save()
        {
            string dir = System.IO.Path.GetDirectoryName(System.IO.Path.GetFullPath(Path));
            Directory.CreateDirectory(dir);
            File.WriteAllText(Path, JsonSerializer.Serialize(this, Options));
        }

        public StoredParticipant Participant(Guid id)
        {
            return Participants.FirstOrDefault(p => p.Id == id);
        }

        public SmartConfiguration Configuration(string name)
        {
            return Configurations.FirstOrDefault(c => c.Configuration.reference == name);
        }
    }

    public class StoredParticipant
    {
        public Guid Id { get; set; }
        // The user name is the tenancy reference for tenants; a participant without one cannot log in.
        public string Username { get; set; }
        public string Password { get; set; }
        public bool LoggedIn { get; set; }
        public List<ParticipantField> Fields { get; set; } = new List<ParticipantField>();
        public List<StoredMessage> Messages { get; set; } = new List<StoredMessage>();
        public List<Transaction> Transactions { get; set; } = new List<Transaction>();
        public List<Repair> Repairs { get; set; } = new List<Repair>();
        public List<Document> Documents { get; set; } = new List<Document>();
        public List<ContactLogEntry> ContactLogs { get; set; } = new List<ContactLogEntry>();

        /// <summary>
        /// The value of a field, read by its Type, or null when there is no such field.
        /// </summary>
        public object Value(string name)
        {
            var field = Fields.FirstOrDefault(f => f.Name == name);
            if (field == null)
                return null;
            Type type = field.Type switch
            {
                "DateTime" => typeof(DateTime),
                "Boolean" => typeof(bool),
                "Int32" => typeof(int),
                "Decimal" => typeof(decimal),
                _ => typeof(string)
            };
            return SerialisationHelper.XmlDeserializeFromString(field.Value, type);
        }

        public string Text(string name)
        {
            return Convert.ToString(Value(name), System.Globalization.CultureInfo.InvariantCulture);
        }

        public void Set(string name, object value)
        {
            Fields.RemoveAll(f => f.Name == name);
            Fields.Add(new ParticipantField { Name = name, Type = value.GetType().Name, Value = SerialisationHelper.XmlSerializeToString(value) });
        }
    }

    public class StoredMessage
    {
        public Guid ID { get; set; }
        public DateTime MessageDate { get; set; }
        public string Subject { get; set; }
        public string Body { get; set; }
        public string Responses { get; set; }
        public SmartPhoneMessageStatus Status { get; set; }
        public string Response { get; set; }
    }

    public class DeviceRegistration
    {
        public Guid ParticipantId { get; set; }
        public string Registration { get; set; }
        public string DeviceId { get; set; }
        public string Provider { get; set; }
    }

    public class WorkflowRecord
    {
        public Guid ParticipantId { get; set; }
        public WorkflowType Type { get; set; }
        public DateTime Time { get; set; }
        public List<DictionaryValue> Parameters { get; set; }
    }

    public class NewsItem
    {
        public string Title { get; set; }
        public string Link { get; set; }
        public string Description { get; set; }
        public DateTime PubDate { get; set; }
        public string Guid { get; set; }
    }
}
