/*
 * Data contracts exchanged with the CMGR service, plus a helper that turns profile values into
 * text and back. DataContractSerializer matches each type and member by its contract name,
 * namespace and property name, so these must stay exactly as written. A renamed property maps to a
 * different element, and its value is then silently left at the default. Types from the Ixvirio
 * namespaces are nested inside these contracts.
 */
namespace CmgrWcfService {
    using System.IO;
    using System.Runtime.Serialization;
    using System.Xml.Serialization;
    using System;
    
    
    [DataContract(Name="SmartConfiguration", Namespace="http://schemas.datacontract.org/2004/07/CmgrWcfService")]
    public class SmartConfiguration {
        [DataMember] public Ixvirio.Cmgr.Configuration.SmartphoneConfiguration Configuration { get; set; }
        [DataMember] public string[] Disabilities { get; set; }
        [DataMember] public string[] Ethnicities { get; set; }
        [DataMember] public string[] Languages { get; set; }
        [DataMember] public string[] ParticipantTypes { get; set; }
        /// <summary>
        /// Each entry carries only a name and a type, never a value.
        /// </summary>
        [DataMember] public PropertyField[] UserDefinedFields { get; set; }
    }
    
    [DataContract(Name="ParticipantValidation", Namespace="http://schemas.datacontract.org/2004/07/CmgrWcfService")]
    public class ParticipantValidation {
        [DataMember] public Guid Id { get; set; }
        [DataMember] public bool IsStaff { get; set; }
        // null: unknown user or wrong password; false: the user may not use this configuration.
        [DataMember] public bool? IsValidParticipant { get; set; }
    }
    
    // Value holds the XmlSerializer form of a value (SerialisationHelper); Type is its type's short name.
    [DataContract(Name="ParticipantField", Namespace="http://schemas.datacontract.org/2004/07/CmgrWcfService")]
    public class ParticipantField {
        [DataMember] public string Name { get; set; }
        [DataMember] public string Type { get; set; }
        [DataMember] public string Value { get; set; }
    }
    
    [DataContract(Name="PropertyField", Namespace="http://schemas.datacontract.org/2004/07/CmgrWcfService")]
    public class PropertyField {
        [DataMember] public string Name { get; set; }
        [DataMember] public string Type { get; set; }
    }
    
    [DataContract(Name="SmartPhoneMessageStatus", Namespace="http://schemas.datacontract.org/2004/07/CmgrWcfService")]
    public enum SmartPhoneMessageStatus : int {
        /// <summary>
        /// The numbers 0 and 1 are fixed. EnumMember writes the member names on the wire, so
        /// renaming a member changes the text that is sent.
        /// </summary>
        [EnumMember] SmartPhoneUnread = 0,
        [EnumMember] SmartPhoneRead = 1,
    }
    
    [DataContract(Name="SmartPhoneMessage", Namespace="http://schemas.datacontract.org/2004/07/CmgrWcfService")]
    public class SmartPhoneMessage {
        [DataMember] public Guid ID { get; set; }
        [DataMember] public DateTime MessageDate { get; set; }
        [DataMember] public SmartPhoneMessageStatus Status { get; set; }
    }
    
    // Responses is "Freeform" or colon-separated preset answers.
    [DataContract(Name="SmartPhoneMessageExtended", Namespace="http://schemas.datacontract.org/2004/07/CmgrWcfService")]
    public class SmartPhoneMessageExtended : SmartPhoneMessage {
        [DataMember] public string Body { get; set; }
        [DataMember] public string Responses { get; set; }
        [DataMember] public string Subject { get; set; }
    }
    
    /// <summary>
    /// WebService.TriggerWorkflowAsync takes an array of these as its parameters.
    /// </summary>
    [DataContract(Name="DictionaryValue", Namespace="http://schemas.datacontract.org/2004/07/CmgrWcfService")]
    public class DictionaryValue {
        [DataMember] public string Name { get; set; }
        [DataMember] public string Value { get; set; }
    }
    
    [DataContract(Name="Document", Namespace="http://schemas.datacontract.org/2004/07/CmgrWcfService")]
    public class Document {
        /// <summary>
        /// The bytes travel as base64 text in the XML, about four characters for every three bytes
        /// of data.
        /// </summary>
        [DataMember] public byte[] Data { get; set; }
        [DataMember] public string Extension { get; set; }
        [DataMember] public string Filename { get; set; }
        [DataMember] public Guid Id { get; set; }
    }
    
    [DataContract(Name="Transaction", Namespace="http://schemas.datacontract.org/2004/07/CmgrWcfService")]
    public class Transaction {
        /// <summary>
        /// The underscores are part of the wire member names, so they must be kept.
        /// </summary>
        [DataMember] public decimal Transaction_Amount { get; set; }
        [DataMember] public DateTime Transaction_Date { get; set; }
        [DataMember] public string Transaction_Type { get; set; }
    }
    
    [DataContract(Name="Repair", Namespace="http://schemas.datacontract.org/2004/07/CmgrWcfService")]
    public class Repair {
        [DataMember] public string Contractor { get; set; }
        [DataMember] public DateTime Date { get; set; }
        [DataMember] public string Description { get; set; }
        [DataMember] public string JobNumber { get; set; }
        [DataMember] public string Status { get; set; }
    }
    
    [DataContract(Name="HouseHoldParticipant", Namespace="http://schemas.datacontract.org/2004/07/CmgrWcfService")]
    public class HouseHoldParticipant {
        /// <summary>
        /// BirthDate is a non-nullable DateTime, so a missing birth date deserializes as
        /// DateTime.MinValue.
        /// </summary>
        [DataMember] public DateTime BirthDate { get; set; }
        [DataMember] public string FirstName { get; set; }
        [DataMember] public string Gender { get; set; }
        [DataMember] public string LastName { get; set; }
        [DataMember] public string Title { get; set; }
    }
    
    [DataContract(Name="SmallParticipant", Namespace="http://schemas.datacontract.org/2004/07/CmgrWcfService")]
    public class SmallParticipant {
        [DataMember] public string FirstName { get; set; }
        [DataMember] public Guid Id { get; set; }
        [DataMember] public string LastName { get; set; }
        [DataMember] public string TenancyReference { get; set; }
    }
    
    /// <summary>
    /// The text form of profile values on both sides of the service: XmlSerializer's document for
    /// the value. Null or empty text reads as the type's default.
    /// </summary>
    public static class SerialisationHelper {
        
        /// <summary>
        /// The serializer is built from the runtime type, so a null argument throws at GetType. The
        /// output is a whole XML document whose declaration names utf-16, the encoding that
        /// StringWriter reports.
        /// </summary>
        public static string XmlSerializeToString(object objectInstance) {
            var serializer = new XmlSerializer(objectInstance.GetType());
            using (var writer = new StringWriter()) {
                serializer.Serialize(writer, objectInstance);
                return writer.ToString();
            }
        }
        
        public static object XmlDeserializeFromString(string objectData, Type type) {
            // Example: null or "" with typeof(int) gives 0, with typeof(bool) gives false, and
            // with typeof(string) gives null.
            if (string.IsNullOrEmpty(objectData)) {
                return type.IsValueType ? Activator.CreateInstance(type) : null;
            }
            // A new XmlSerializer is built on every call. Text that is not valid XML for the given
            // type makes Deserialize throw InvalidOperationException.
            var serializer = new XmlSerializer(type);
            using (var reader = new StringReader(objectData)) {
                return serializer.Deserialize(reader);
            }
        }
    }
}
