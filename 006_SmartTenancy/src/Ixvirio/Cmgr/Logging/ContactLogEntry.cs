/*
 * One contact-log record as exchanged with the service: an id, when it was written and by whom, a
 * summary with a longer description, its source, and the user context.
 */
namespace Ixvirio.Cmgr.Logging {
    using System.Runtime.Serialization;
    using System;
    
    
    // Properties, not fields: the contact-log grid binds time, user_context, summary and author.
    [System.Runtime.Serialization.DataContractAttribute(Name="ContactLogEntry", Namespace="http://schemas.datacontract.org/2004/07/Ixvirio.Cmgr.Logging")]
    public class ContactLogEntry {
        [DataMember] public string author { get; set; }
        [DataMember] public string description { get; set; }
        [DataMember] public Guid id { get; set; }
        [DataMember] public ContentSource source { get; set; }
        [DataMember] public string summary { get; set; }
        [DataMember] public DateTime time { get; set; }
        [DataMember] public string user_context { get; set; }
    }
}
