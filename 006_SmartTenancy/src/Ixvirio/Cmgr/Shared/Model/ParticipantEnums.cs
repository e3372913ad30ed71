/*
 * Enums shared with the service. Contract names such as Participant.Genders differ from the C#
 * names, but the service matches on the contract names and the member names, so both must stay as
 * written. The numeric values are fixed.
 */
namespace Ixvirio.Cmgr.Shared.Model {
    using System.Runtime.Serialization;
    
    
    [DataContract(Name="Participant.Genders", Namespace="http://schemas.datacontract.org/2004/07/Ixvirio.Cmgr.Shared.Model")]
    public enum ParticipantGenders : int {
        [EnumMember] Unknown = 0,
        [EnumMember] Male = 1,
        [EnumMember] Female = 2,
    }
    
    [DataContract(Name="ParticipantQueryContainer.ConditionalMode", Namespace="http://schemas.datacontract.org/2004/07/Ixvirio.Cmgr.Shared.Model")]
    public enum ParticipantQueryContainerConditionalMode : int {
        [EnumMember] And = 0,
        [EnumMember] Or = 1,
    }
    
    // The push service a device is registered with.
    [DataContract(Name="Provider", Namespace="http://schemas.datacontract.org/2004/07/Ixvirio.Cmgr.Shared.Model")]
    public enum Provider : int {
        [EnumMember] GCM = 0,
        [EnumMember] APNS = 1,
        [EnumMember] WNS = 2,
    }
}
