namespace CmgrWcfService {
    using System.Runtime.Serialization;
    using System;
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="WorkflowType", Namespace="http://schemas.datacontract.org/2004/07/CmgrWcfService")]
    public enum WorkflowType : int {
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Rents = 0,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Repairs = 1,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Generic = 2,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        StaffMessage = 3,
    }
}
namespace Ixvirio.Cmgr.Logging {
    using System.Runtime.Serialization;
    using System;
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="ContentSource", Namespace="http://schemas.datacontract.org/2004/07/Ixvirio.Cmgr.Logging")]
    [System.FlagsAttribute()]
    public enum ContentSource : int {
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        ParticipantImport = 0,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        CmgrClient = 1,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        TenantClient = 2,
    }
}
namespace Ixvirio.Cmgr.Shared.Model {
    using System.Runtime.Serialization;
    using System;
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="ParticipantQueryRule.GenericOptions", Namespace="http://schemas.datacontract.org/2004/07/Ixvirio.Cmgr.Shared.Model")]
    public enum ParticipantQueryRuleGenericOptions : int {
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Ignored = 0,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Equals = 1,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        EqualsOrGreaterThan = 2,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        EqualsOrLessThan = 3,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        GreaterThan = 4,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        LessThan = 5,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        NotEqual = 6,
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="ParticipantQueryRule.GuidOptions", Namespace="http://schemas.datacontract.org/2004/07/Ixvirio.Cmgr.Shared.Model")]
    public enum ParticipantQueryRuleGuidOptions : int {
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Ignored = 0,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Equals = 1,
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="ParticipantQueryRule.StringOptions", Namespace="http://schemas.datacontract.org/2004/07/Ixvirio.Cmgr.Shared.Model")]
    public enum ParticipantQueryRuleStringOptions : int {
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Ignored = 0,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        ContainsCaseInsensitive = 1,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        EqualsCaseInsensitive = 2,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        ContainsCaseSensitive = 3,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        EqualsCaseSensitive = 4,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        NotEqualsCaseSensitive = 5,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        NotEqualsCaseInsensitive = 6,
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="Participant.Titles", Namespace="http://schemas.datacontract.org/2004/07/Ixvirio.Cmgr.Shared.Model")]
    public enum ParticipantTitles : int {
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Unknown = 0,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Mr = 1,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Mrs = 2,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Miss = 3,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Ms = 4,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Dr = 5,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Prof = 6,
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="PersistenceNature", Namespace="http://schemas.datacontract.org/2004/07/Ixvirio.Cmgr.Shared.Model")]
    public enum PersistenceNature : int {
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        None = 0,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        SurvivePurge = 1,
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="Participant.CommunicationMethods", Namespace="http://schemas.datacontract.org/2004/07/Ixvirio.Cmgr.Shared.Model")]
    public enum ParticipantCommunicationMethods : int {
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        None = 0,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Sms = 1,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Email = 2,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        WhatsApp = 3,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        SmartPhone = 4,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Broadcast = 5,
    }
}

[System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
[System.ServiceModel.ServiceContractAttribute(ConfigurationName="ICmgrService")]
public interface ICmgrService {
    
    [System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="http://tempuri.org/ICmgrService/GetConfiguration", ReplyAction="http://tempuri.org/ICmgrService/GetConfigurationResponse")]
    System.IAsyncResult BeginGetConfiguration(string refernce, System.AsyncCallback callback, object asyncState);
    
    CmgrWcfService.SmartConfiguration EndGetConfiguration(System.IAsyncResult result);
    
    [System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="http://tempuri.org/ICmgrService/IsValidUser", ReplyAction="http://tempuri.org/ICmgrService/IsValidUserResponse")]
    System.IAsyncResult BeginIsValidUser(string TenancyRef, string Password, string configname, System.AsyncCallback callback, object asyncState);
    
    CmgrWcfService.ParticipantValidation EndIsValidUser(System.IAsyncResult result);
    
    [System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="http://tempuri.org/ICmgrService/UpdateProfile", ReplyAction="http://tempuri.org/ICmgrService/UpdateProfileResponse")]
    System.IAsyncResult BeginUpdateProfile(CmgrWcfService.ParticipantField[] fields, System.Guid id, bool isStaff, System.AsyncCallback callback, object asyncState);
    
    bool EndUpdateProfile(System.IAsyncResult result);
    
    [System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="http://tempuri.org/ICmgrService/LogoutParticipant", ReplyAction="http://tempuri.org/ICmgrService/LogoutParticipantResponse")]
    System.IAsyncResult BeginLogoutParticipant(System.Guid participantId, System.AsyncCallback callback, object asyncState);
    
    bool EndLogoutParticipant(System.IAsyncResult result);
    
    [System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="http://tempuri.org/ICmgrService/GetServiceParticipant", ReplyAction="http://tempuri.org/ICmgrService/GetServiceParticipantResponse")]
    System.IAsyncResult BeginGetServiceParticipant(System.Guid id, System.AsyncCallback callback, object asyncState);
    
    CmgrWcfService.ParticipantField[] EndGetServiceParticipant(System.IAsyncResult result);
    
    [System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="http://tempuri.org/ICmgrService/GetUnreadMessageCount", ReplyAction="http://tempuri.org/ICmgrService/GetUnreadMessageCountResponse")]
    System.IAsyncResult BeginGetUnreadMessageCount(System.Guid participantId, System.AsyncCallback callback, object asyncState);
    
    int EndGetUnreadMessageCount(System.IAsyncResult result);
    
    [System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="http://tempuri.org/ICmgrService/GetMessages", ReplyAction="http://tempuri.org/ICmgrService/GetMessagesResponse")]
    System.IAsyncResult BeginGetMessages(System.Guid participantId, System.AsyncCallback callback, object asyncState);
    
    CmgrWcfService.SmartPhoneMessage[] EndGetMessages(System.IAsyncResult result);
    
    [System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="http://tempuri.org/ICmgrService/GetUnReadMessages", ReplyAction="http://tempuri.org/ICmgrService/GetUnReadMessagesResponse")]
    System.IAsyncResult BeginGetUnReadMessages(System.Guid participantId, System.AsyncCallback callback, object asyncState);
    
    CmgrWcfService.SmartPhoneMessage[] EndGetUnReadMessages(System.IAsyncResult result);
    
    [System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="http://tempuri.org/ICmgrService/GetMessage", ReplyAction="http://tempuri.org/ICmgrService/GetMessageResponse")]
    System.IAsyncResult BeginGetMessage(System.Guid participantId, System.Guid MessageId, System.AsyncCallback callback, object asyncState);
    
    CmgrWcfService.SmartPhoneMessageExtended EndGetMessage(System.IAsyncResult result);
    
    [System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="http://tempuri.org/ICmgrService/TriggerWorkflow", ReplyAction="http://tempuri.org/ICmgrService/TriggerWorkflowResponse")]
    System.IAsyncResult BeginTriggerWorkflow(System.Guid participantId, CmgrWcfService.WorkflowType type, CmgrWcfService.DictionaryValue[] parameters, System.AsyncCallback callback, object asyncState);
    
    bool EndTriggerWorkflow(System.IAsyncResult result);
    
    [System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="http://tempuri.org/ICmgrService/CheckIfDeviceRegistered", ReplyAction="http://tempuri.org/ICmgrService/CheckIfDeviceRegisteredResponse")]
    System.IAsyncResult BeginCheckIfDeviceRegistered(System.Guid participantId, string device_id, System.AsyncCallback callback, object asyncState);
    
    bool EndCheckIfDeviceRegistered(System.IAsyncResult result);
    
    [System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="http://tempuri.org/ICmgrService/RegisterDevice", ReplyAction="http://tempuri.org/ICmgrService/RegisterDeviceResponse")]
    System.IAsyncResult BeginRegisterDevice(System.Guid participantId, string device_registration, string device_id, string provider, System.AsyncCallback callback, object asyncState);
    
    bool EndRegisterDevice(System.IAsyncResult result);
    
    [System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="http://tempuri.org/ICmgrService/UnRegisterDevice", ReplyAction="http://tempuri.org/ICmgrService/UnRegisterDeviceResponse")]
    System.IAsyncResult BeginUnRegisterDevice(System.Guid participantId, string device_registration, string device_id, string provider, System.AsyncCallback callback, object asyncState);
    
    bool EndUnRegisterDevice(System.IAsyncResult result);
    
    [System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="http://tempuri.org/ICmgrService/GetBalance", ReplyAction="http://tempuri.org/ICmgrService/GetBalanceResponse")]
    System.IAsyncResult BeginGetBalance(System.Guid participantId, string fieldname, System.AsyncCallback callback, object asyncState);
    
    decimal EndGetBalance(System.IAsyncResult result);
    
    [System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="http://tempuri.org/ICmgrService/DownloadDocument", ReplyAction="http://tempuri.org/ICmgrService/DownloadDocumentResponse")]
    System.IAsyncResult BeginDownloadDocument(System.Guid id, System.AsyncCallback callback, object asyncState);
    
    CmgrWcfService.Document EndDownloadDocument(System.IAsyncResult result);
    
    [System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="http://tempuri.org/ICmgrService/GetDocumentWithoutData", ReplyAction="http://tempuri.org/ICmgrService/GetDocumentWithoutDataResponse")]
    System.IAsyncResult BeginGetDocumentWithoutData(System.Guid participantId, System.AsyncCallback callback, object asyncState);
    
    CmgrWcfService.Document[] EndGetDocumentWithoutData(System.IAsyncResult result);
    
    [System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="http://tempuri.org/ICmgrService/GetTransactions", ReplyAction="http://tempuri.org/ICmgrService/GetTransactionsResponse")]
    System.IAsyncResult BeginGetTransactions(System.Guid participantId, System.AsyncCallback callback, object asyncState);
    
    CmgrWcfService.Transaction[] EndGetTransactions(System.IAsyncResult result);
    
    [System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="http://tempuri.org/ICmgrService/GetRepairs", ReplyAction="http://tempuri.org/ICmgrService/GetRepairsResponse")]
    System.IAsyncResult BeginGetRepairs(System.Guid participantId, System.AsyncCallback callback, object asyncState);
    
    CmgrWcfService.Repair[] EndGetRepairs(System.IAsyncResult result);
    
    [System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="http://tempuri.org/ICmgrService/SetMessageFromResponse", ReplyAction="http://tempuri.org/ICmgrService/SetMessageFromResponseResponse")]
    System.IAsyncResult BeginSetMessageFromResponse(System.Guid participantId, System.Guid MessageId, string Response, System.AsyncCallback callback, object asyncState);
    
    bool EndSetMessageFromResponse(System.IAsyncResult result);
    
    [System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="http://tempuri.org/ICmgrService/GetParticipantsAsStaff", ReplyAction="http://tempuri.org/ICmgrService/GetParticipantsAsStaffResponse")]
    System.IAsyncResult BeginGetParticipantsAsStaff(System.AsyncCallback callback, object asyncState);
    
    CmgrWcfService.SmallParticipant[] EndGetParticipantsAsStaff(System.IAsyncResult result);
    
    [System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="http://tempuri.org/ICmgrService/GetHouseholdParticipants", ReplyAction="http://tempuri.org/ICmgrService/GetHouseholdParticipantsResponse")]
    System.IAsyncResult BeginGetHouseholdParticipants(string fieldname, string querystring, System.Guid participantid, System.AsyncCallback callback, object asyncState);
    
    CmgrWcfService.HouseHoldParticipant[] EndGetHouseholdParticipants(System.IAsyncResult result);
    
    [System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="http://tempuri.org/ICmgrService/GetConfigurationNames", ReplyAction="http://tempuri.org/ICmgrService/GetConfigurationNamesResponse")]
    System.IAsyncResult BeginGetConfigurationNames(System.AsyncCallback callback, object asyncState);
    
    string[] EndGetConfigurationNames(System.IAsyncResult result);
    
    [System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="http://tempuri.org/ICmgrService/AddContactLog", ReplyAction="http://tempuri.org/ICmgrService/AddContactLogResponse")]
    System.IAsyncResult BeginAddContactLog(Ixvirio.Cmgr.Logging.ContactLogEntry log, System.Guid id, System.AsyncCallback callback, object asyncState);
    
    void EndAddContactLog(System.IAsyncResult result);
    
    [System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="http://tempuri.org/ICmgrService/GetAllContactLogEntries", ReplyAction="http://tempuri.org/ICmgrService/GetAllContactLogEntriesResponse")]
    System.IAsyncResult BeginGetAllContactLogEntries(System.Guid id, System.AsyncCallback callback, object asyncState);
    
    Ixvirio.Cmgr.Logging.ContactLogEntry[] EndGetAllContactLogEntries(System.IAsyncResult result);
}
