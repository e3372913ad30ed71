// Replacement for the CMGR SOAP service: every operation the app calls, answered from CmgrData.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.ServiceModel;
using CmgrWcfService;
using Ixvirio.Cmgr.Logging;

namespace CmgrServer
{
    public class CmgrService : ICmgrServiceContract
    {
        readonly CmgrData data;

        public CmgrService(CmgrData data)
        {
            this.data = data;
        }

        public string[] GetConfigurationNames()
        {
            lock (data)
                return data.Configurations.Select(c => c.Configuration.reference).ToArray();
        }

        public SmartConfiguration GetConfiguration(string refernce)
        {
            lock (data)
                return data.Configuration(refernce) ?? throw new FaultException("Unknown configuration " + refernce);
        }

        /// <summary>
        /// A participant whose type the configuration lists neither for staff nor for tenants
        /// gets a definite false; unknown credentials get neither an id nor a flag.
        /// </summary>
        public ParticipantValidation IsValidUser(string TenancyRef, string Password, string configname)
        {
            lock (data)
            {
                var p = data.Participants.FirstOrDefault(x => !string.IsNullOrEmpty(x.Username)
                    && string.Equals(x.Username, TenancyRef, StringComparison.OrdinalIgnoreCase) && x.Password == Password);
                if (p == null)
                    return new ParticipantValidation { Id = Guid.Empty };
                var config = data.Configuration(configname)?.Configuration;
                string type = p.Text("ParticipantType");
                bool staff = config?.staffParticipantTypes?.Contains(type) == true;
                bool tenant = config?.standardParticipantTypes?.Contains(type) == true;
                p.LoggedIn = staff || tenant;
                data.Save();
                return new ParticipantValidation { Id = p.Id, IsStaff = staff, IsValidParticipant = staff || tenant };
            }
        }

        public bool LogoutParticipant(Guid participantId)
        {
            return Change(participantId, p => p.LoggedIn = false);
        }

        public ParticipantField[] GetServiceParticipant(Guid id)
        {
            lock (data)
                return data.Participant(id)?.Fields.ToArray() ?? new ParticipantField[0];
        }

        public bool UpdateProfile(ParticipantField[] fields, Guid id, bool isStaff)
        {
            return Change(id, p =>
            {
                foreach (var field in fields ?? new ParticipantField[0])
                {
                    p.Fields.RemoveAll(f => f.Name == field.Name);
                    p.Fields.Add(field);
                }
            });
        }

        /// <summary>
        /// The other participants whose field fieldname holds querystring.
        /// </summary>
        public HouseHoldParticipant[] GetHouseholdParticipants(string fieldname, string querystring, Guid participantid)
        {
            lock (data)
                return data.Participants.Where(p => p.Id != participantid && p.Text(fieldname) == querystring)
                    .Select(p => new HouseHoldParticipant
                    {
                        Title = p.Text("Title"),
                        FirstName = p.Text("FirstName"),
                        LastName = p.Text("LastName"),
                        Gender = p.Text("Gender"),
                        BirthDate = (p.Value("BirthDate") as DateTime?) ?? DateTime.MinValue
                    }).ToArray();
        }

        public SmartPhoneMessage[] GetMessages(Guid participantId)
        {
            lock (data)
                return (data.Participant(participantId)?.Messages ?? new List<StoredMessage>())
                    .Select(m => new SmartPhoneMessage { ID = m.ID, MessageDate = m.MessageDate, Status = m.Status }).ToArray();
        }

        /// <summary>
        /// Opening a message marks it read.
        /// </summary>
        public SmartPhoneMessageExtended GetMessage(Guid participantId, Guid MessageId)
        {
            lock (data)
            {
                var m = data.Participant(participantId)?.Messages.FirstOrDefault(x => x.ID == MessageId)
                    ?? throw new FaultException("Unknown message " + MessageId);
                m.Status = SmartPhoneMessageStatus.SmartPhoneRead;
                data.Save();
                return new SmartPhoneMessageExtended { ID = m.ID, MessageDate = m.MessageDate, Status = m.Status, Subject = m.Subject, Body = m.Body, Responses = m.Responses };
            }
        }

        public bool SetMessageFromResponse(Guid participantId, Guid MessageId, string Response)
        {
            lock (data)
            {
                var m = data.Participant(participantId)?.Messages.FirstOrDefault(x => x.ID == MessageId);
                if (m == null)
                    return false;
                m.Response = Response;
                m.Status = SmartPhoneMessageStatus.SmartPhoneRead;
                data.Save();
                return true;
            }
        }

        public bool CheckIfDeviceRegistered(Guid participantId, string device_id)
        {
            lock (data)
                return data.Devices.Any(d => d.ParticipantId == participantId && d.DeviceId == device_id);
        }

        public bool RegisterDevice(Guid participantId, string device_registration, string device_id, string provider)
        {
            lock (data)
            {
                data.Devices.RemoveAll(d => d.ParticipantId == participantId && d.DeviceId == device_id);
                data.Devices.Add(new DeviceRegistration { ParticipantId = participantId, Registration = device_registration, DeviceId = device_id, Provider = provider });
                data.Save();
                return true;
            }
        }

        public bool UnRegisterDevice(Guid participantId, string device_registration, string device_id, string provider)
        {
            lock (data)
            {
                bool removed = data.Devices.RemoveAll(d => d.ParticipantId == participantId && d.DeviceId == device_id) > 0;
                data.Save();
                return removed;
            }
        }

        public bool TriggerWorkflow(Guid participantId, WorkflowType type, DictionaryValue[] parameters)
        {
            lock (data)
            {
                if (data.Participant(participantId) == null)
                    return false;
                data.Workflows.Add(new WorkflowRecord { ParticipantId = participantId, Type = type, Time = DateTime.Now, Parameters = (parameters ?? new DictionaryValue[0]).ToList() });
                data.Save();
                return true;
            }
        }

        /// <summary>
        /// The balance is the participant's field of that name.
        /// </summary>
        public decimal GetBalance(Guid participantId, string fieldname)
        {
            lock (data)
            {
                string text = data.Participant(participantId)?.Text(fieldname);
                return string.IsNullOrEmpty(text) ? 0 : decimal.Parse(text, CultureInfo.InvariantCulture);
            }
        }

        public Transaction[] GetTransactions(Guid participantId)
        {
            lock (data)
                return data.Participant(participantId)?.Transactions.ToArray() ?? new Transaction[0];
        }

        public Repair[] GetRepairs(Guid participantId)
        {
            lock (data)
                return data.Participant(participantId)?.Repairs.ToArray() ?? new Repair[0];
        }

        public Document[] GetDocumentWithoutData(Guid participantId)
        {
            lock (data)
                return (data.Participant(participantId)?.Documents ?? new List<Document>())
                    .Select(d => new Document { Id = d.Id, Filename = d.Filename, Extension = d.Extension }).ToArray();
        }

        public Document DownloadDocument(Guid id)
        {
            lock (data)
                return data.Participants.SelectMany(p => p.Documents).FirstOrDefault(d => d.Id == id);
        }

        public void AddContactLog(ContactLogEntry log, Guid id)
        {
            if (!Change(id, p => p.ContactLogs.Add(log)))
                throw new FaultException("Unknown participant " + id);
        }

        public ContactLogEntry[] GetAllContactLogEntries(Guid id)
        {
            lock (data)
                return data.Participant(id)?.ContactLogs.ToArray() ?? new ContactLogEntry[0];
        }

        /// <summary>
        /// Every participant who is not staff in any configuration.
        /// </summary>
        public SmallParticipant[] GetParticipantsAsStaff()
        {
            lock (data)
            {
                var staffTypes = data.Configurations.SelectMany(c => c.Configuration.staffParticipantTypes ?? new string[0]).ToList();
                return data.Participants.Where(p => !staffTypes.Contains(p.Text("ParticipantType")))
                    .Select(p => new SmallParticipant { Id = p.Id, FirstName = p.Text("FirstName"), LastName = p.Text("LastName"), TenancyReference = p.Text("TenancyReference") })
                    .ToArray();
            }
        }

        bool Change(Guid id, Action<StoredParticipant> change)
        {
            lock (data)
            {
                var p = data.Participant(id);
                if (p == null)
                    return false;
                change(p);
                data.Save();
                return true;
            }
        }
    }
}
