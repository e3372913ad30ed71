/*
 * Each event here forwards add and remove to the client event of the same name, and each method
 * starts the matching operation and returns at once. Results arrive only through those events, so
 * a page must subscribe before it calls. Every subscriber to an event receives every completion of
 * that operation, whichever page started it. No user state is passed, so a handler cannot tell its
 * own call from another's.
 */
using System;
using System.ComponentModel;
using System.ServiceModel;
using System.Xml;
using CmgrWcfService;
using Ixvirio.Cmgr.Logging;
using SmartTenancy.Configuration;

namespace SmartTenancy.Service.CmgrWebService
{
    /// <summary>
    /// The app's one CMGR service client, built on first use from Settings.ServiceUrl. Pages
    /// subscribe to its events and start calls here; each completion is raised on the
    /// SynchronizationContext that was current when the call was started.
    /// </summary>
    public static class WebService
    {
        /// <summary>
        /// Null until the first subscription or call, then kept for the life of the process. It is
        /// never reset, so a later change to Settings.ServiceUrl does not reach it.
        /// </summary>
        private static CmgrServiceClient client;

        private static CmgrServiceClient Client
        {
            get
            {
                if (client == null)
                {
                    string url = Settings.ServiceUrl;
                    var binding = new BasicHttpBinding(url.StartsWith("https:", StringComparison.OrdinalIgnoreCase) ? BasicHttpSecurityMode.Transport : BasicHttpSecurityMode.None);
                    // Configurations carry base64 images and documents their bytes, far past the
                    // 64 KB default.
                    binding.MaxReceivedMessageSize = int.MaxValue;
                    // In WCF's default buffered transfer mode, MaxBufferSize must equal
                    // MaxReceivedMessageSize, so both are raised together.
                    binding.MaxBufferSize = int.MaxValue;
                    // The Max quotas also lift the reader's array-length and string-content
                    // limits. Without them a large base64 field would be rejected even when the
                    // message is within the size limit.
                    binding.ReaderQuotas = XmlDictionaryReaderQuotas.Max;
                    // EndpointAddress needs an absolute URI, so a relative or malformed ServiceUrl
                    // throws UriFormatException here. Because the throw happens before client is
                    // assigned, client stays null and the next access tries again.
                    client = new CmgrServiceClient(binding, new EndpointAddress(url));
                }
                return client;
            }
        }

        /// <summary>
        /// Adding a handler creates the client if it does not exist yet. Removing a handler that
        /// was never added leaves the list unchanged. The static client holds every handler and
        /// whatever the handler references, so pages need to remove their handlers when they close.
        /// </summary>
        public static event EventHandler<GetConfigurationCompletedEventArgs> GetConfigurationCompleted
        {
            add { Client.GetConfigurationCompleted += value; }
            remove { Client.GetConfigurationCompleted -= value; }
        }

        public static event EventHandler<GetConfigurationNamesCompletedEventArgs> GetConfigurationNamesCompleted
        {
            add { Client.GetConfigurationNamesCompleted += value; }
            remove { Client.GetConfigurationNamesCompleted -= value; }
        }

        public static event EventHandler<IsValidUserCompletedEventArgs> IsValidUserCompleted
        {
            add { Client.IsValidUserCompleted += value; }
            remove { Client.IsValidUserCompleted -= value; }
        }

        public static event EventHandler<GetServiceParticipantCompletedEventArgs> GetServiceParticipantCompleted
        {
            add { Client.GetServiceParticipantCompleted += value; }
            remove { Client.GetServiceParticipantCompleted -= value; }
        }

        public static event EventHandler<UpdateProfileCompletedEventArgs> UpdateProfileCompleted
        {
            add { Client.UpdateProfileCompleted += value; }
            remove { Client.UpdateProfileCompleted -= value; }
        }

        public static event EventHandler<GetHouseholdParticipantsCompletedEventArgs> GetHouseholdParticipantsCompleted
        {
            add { Client.GetHouseholdParticipantsCompleted += value; }
            remove { Client.GetHouseholdParticipantsCompleted -= value; }
        }

        public static event EventHandler<GetMessagesCompletedEventArgs> GetMessagesCompleted
        {
            add { Client.GetMessagesCompleted += value; }
            remove { Client.GetMessagesCompleted -= value; }
        }

        public static event EventHandler<GetMessageCompletedEventArgs> GetMessageCompleted
        {
            add { Client.GetMessageCompleted += value; }
            remove { Client.GetMessageCompleted -= value; }
        }

        public static event EventHandler<SetMessageFromResponseCompletedEventArgs> SetMessageFromResponseCompleted
        {
            add { Client.SetMessageFromResponseCompleted += value; }
            remove { Client.SetMessageFromResponseCompleted -= value; }
        }

        public static event EventHandler<CheckIfDeviceRegisteredCompletedEventArgs> CheckIfDeviceRegisteredCompleted
        {
            add { Client.CheckIfDeviceRegisteredCompleted += value; }
            remove { Client.CheckIfDeviceRegisteredCompleted -= value; }
        }

        public static event EventHandler<TriggerWorkflowCompletedEventArgs> TriggerWorkflowCompleted
        {
            add { Client.TriggerWorkflowCompleted += value; }
            remove { Client.TriggerWorkflowCompleted -= value; }
        }

        public static event EventHandler<GetBalanceCompletedEventArgs> GetBalanceCompleted
        {
            add { Client.GetBalanceCompleted += value; }
            remove { Client.GetBalanceCompleted -= value; }
        }

        public static event EventHandler<GetTransactionsCompletedEventArgs> GetTransactionsCompleted
        {
            add { Client.GetTransactionsCompleted += value; }
            remove { Client.GetTransactionsCompleted -= value; }
        }

        public static event EventHandler<GetRepairsCompletedEventArgs> GetRepairsCompleted
        {
            add { Client.GetRepairsCompleted += value; }
            remove { Client.GetRepairsCompleted -= value; }
        }

        public static event EventHandler<GetDocumentWithoutDataCompletedEventArgs> GetDocumentWithoutDataCompleted
        {
            add { Client.GetDocumentWithoutDataCompleted += value; }
            remove { Client.GetDocumentWithoutDataCompleted -= value; }
        }

        public static event EventHandler<DownloadDocumentCompletedEventArgs> DownloadDocumentCompleted
        {
            add { Client.DownloadDocumentCompleted += value; }
            remove { Client.DownloadDocumentCompleted -= value; }
        }

        /// <summary>
        /// AddContactLog returns no value, so its handler gets plain AsyncCompletedEventArgs with
        /// only Error, Cancelled and UserState.
        /// </summary>
        public static event EventHandler<AsyncCompletedEventArgs> AddContactLogCompleted
        {
            add { Client.AddContactLogCompleted += value; }
            remove { Client.AddContactLogCompleted -= value; }
        }

        public static event EventHandler<GetAllContactLogEntriesCompletedEventArgs> GetAllContactLogEntriesCompleted
        {
            add { Client.GetAllContactLogEntriesCompleted += value; }
            remove { Client.GetAllContactLogEntriesCompleted -= value; }
        }

        public static event EventHandler<GetParticipantsAsStaffCompletedEventArgs> GetParticipantsAsStaffCompleted
        {
            add { Client.GetParticipantsAsStaffCompleted += value; }
            remove { Client.GetParticipantsAsStaffCompleted -= value; }
        }

        /// <summary>
        /// Returns before the call completes, and the configuration arrives later through
        /// GetConfigurationCompleted.
        /// </summary>
        public static void GetConfigurationAsync(string name)
        {
            Client.GetConfigurationAsync(name);
        }

        public static void GetConfigurationNamesAsync()
        {
            Client.GetConfigurationNamesAsync();
        }

        /// <summary>
        /// Username, password and configuration name are sent as given. IsValidUserCompleted
        /// delivers a ParticipantValidation whose nullable flag separates the three outcomes.
        /// </summary>
        public static void IsValidUserAsync(string username, string password, string configurationName)
        {
            Client.IsValidUserAsync(username, password, configurationName);
        }

        public static void LogoutParticipantAsync(Guid participantId)
        {
            Client.LogoutParticipantAsync(participantId);
        }

        public static void GetServiceParticipantAsync(Guid id)
        {
            Client.GetServiceParticipantAsync(id);
        }

        /// <summary>
        /// The fields' values go out as they are. UpdateProfileCompleted then reports a bool.
        /// </summary>
        public static void UpdateProfileAsync(ParticipantField[] fields, Guid id, bool isStaff)
        {
            Client.UpdateProfileAsync(fields, id, isStaff);
        }

        public static void GetHouseholdParticipantsAsync(string fieldName, string value, Guid participantId)
        {
            Client.GetHouseholdParticipantsAsync(fieldName, value, participantId);
        }

        public static void GetMessagesAsync(Guid participantId)
        {
            Client.GetMessagesAsync(participantId);
        }

        public static void GetMessageAsync(Guid participantId, Guid messageId)
        {
            Client.GetMessageAsync(participantId, messageId);
        }

        /// <summary>
        /// The response text is passed through unchanged, and SetMessageFromResponseCompleted
        /// reports a bool.
        /// </summary>
        public static void SetMessageFromResponseAsync(Guid participantId, Guid messageId, string response)
        {
            Client.SetMessageFromResponseAsync(participantId, messageId, response);
        }

        public static void CheckIfDeviceRegisteredAsync(Guid participantId, string deviceId)
        {
            Client.CheckIfDeviceRegisteredAsync(participantId, deviceId);
        }

        public static void RegisterDeviceAsync(Guid participantId, string registrationId, string deviceId, string provider)
        {
            Client.RegisterDeviceAsync(participantId, registrationId, deviceId, provider);
        }

        public static void UnRegisterDeviceAsync(Guid participantId, string registrationId, string deviceId, string provider)
        {
            Client.UnRegisterDeviceAsync(participantId, registrationId, deviceId, provider);
        }

        public static void TriggerWorkflowAsync(Guid participantId, WorkflowType type, DictionaryValue[] parameters)
        {
            Client.TriggerWorkflowAsync(participantId, type, parameters);
        }

        /// <summary>
        /// The balance comes back as a decimal through GetBalanceCompleted.
        /// </summary>
        public static void GetBalanceAsync(Guid participantId, string fieldName)
        {
            Client.GetBalanceAsync(participantId, fieldName);
        }

        public static void GetTransactionsAsync(Guid participantId)
        {
            Client.GetTransactionsAsync(participantId);
        }

        public static void GetRepairsAsync(Guid participantId)
        {
            Client.GetRepairsAsync(participantId);
        }

        public static void GetDocumentWithoutDataAsync(Guid participantId)
        {
            Client.GetDocumentWithoutDataAsync(participantId);
        }

        public static void DownloadDocumentAsync(Guid id)
        {
            Client.DownloadDocumentAsync(id);
        }

        /// <summary>
        /// The entry is sent as built by the caller. Completion is signalled through
        /// AddContactLogCompleted, which carries no result value.
        /// </summary>
        public static void AddContactLogAsync(ContactLogEntry log, Guid participantId)
        {
            Client.AddContactLogAsync(log, participantId);
        }

        public static void GetAllContactLogEntriesAsync(Guid participantId)
        {
            Client.GetAllContactLogEntriesAsync(participantId);
        }

        /// <summary>
        /// Unlike the other list calls, this one takes no participant. The result arrives as
        /// SmallParticipant entries in GetParticipantsAsStaffCompleted.
        /// </summary>
        public static void GetParticipantsAsStaffAsync()
        {
            Client.GetParticipantsAsStaffAsync();
        }
    }
}
