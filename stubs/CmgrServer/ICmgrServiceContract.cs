// Replacement for the CMGR SOAP service: the server side of the app's ICmgrService contract (same
// contract name, namespace, actions and parameter names), synchronous as SoapCore wants it.
using System;
using System.ServiceModel;
using CmgrWcfService;
using Ixvirio.Cmgr.Logging;

namespace CmgrServer
{
    [ServiceContract(Name = "ICmgrService", Namespace = "http://tempuri.org/")]
    public interface ICmgrServiceContract
    {
        [OperationContract] string[] GetConfigurationNames();
        [OperationContract] SmartConfiguration GetConfiguration(string refernce);
        [OperationContract] ParticipantValidation IsValidUser(string TenancyRef, string Password, string configname);
        [OperationContract] bool LogoutParticipant(Guid participantId);
        [OperationContract] ParticipantField[] GetServiceParticipant(Guid id);
        [OperationContract] bool UpdateProfile(ParticipantField[] fields, Guid id, bool isStaff);
        [OperationContract] HouseHoldParticipant[] GetHouseholdParticipants(string fieldname, string querystring, Guid participantid);
        [OperationContract] SmartPhoneMessage[] GetMessages(Guid participantId);
        [OperationContract] SmartPhoneMessageExtended GetMessage(Guid participantId, Guid MessageId);
        [OperationContract] bool SetMessageFromResponse(Guid participantId, Guid MessageId, string Response);
        [OperationContract] bool CheckIfDeviceRegistered(Guid participantId, string device_id);
        [OperationContract] bool RegisterDevice(Guid participantId, string device_registration, string device_id, string provider);
        [OperationContract] bool UnRegisterDevice(Guid participantId, string device_registration, string device_id, string provider);
        [OperationContract] bool TriggerWorkflow(Guid participantId, WorkflowType type, DictionaryValue[] parameters);
        [OperationContract] decimal GetBalance(Guid participantId, string fieldname);
        [OperationContract] Transaction[] GetTransactions(Guid participantId);
        [OperationContract] Repair[] GetRepairs(Guid participantId);
        [OperationContract] Document[] GetDocumentWithoutData(Guid participantId);
        [OperationContract] Document DownloadDocument(Guid id);
        [OperationContract] void AddContactLog(ContactLogEntry log, Guid id);
        [OperationContract] ContactLogEntry[] GetAllContactLogEntries(Guid id);
        [OperationContract] SmallParticipant[] GetParticipantsAsStaff();
    }
}
