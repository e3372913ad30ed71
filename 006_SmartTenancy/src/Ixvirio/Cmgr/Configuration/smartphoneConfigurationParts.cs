/*
 * Parts of the smartphone configuration: named links, repair locations broken into categories and
 * subcategories that each name a job type, and per-job-type weeks of repair slots. Every member is
 * IsRequired, so DataContractSerializer throws a SerializationException when a received element
 * lacks any of them, although an element present with a null value still passes. The lowercase
 * property names are the wire names and must stay as written.
 */
namespace Ixvirio.Cmgr.Configuration {
    using System.Runtime.Serialization;
    using System;
    
    
    [DataContract(Name="URLLink", Namespace="http://schemas.datacontract.org/2004/07/Ixvirio.Cmgr.Configuration")]
    public class URLLink {
        [DataMember(IsRequired=true)] public string displayName { get; set; }
        [DataMember(IsRequired=true)] public string url { get; set; }
    }
    
    [DataContract(Name="RepairsLocation", Namespace="http://schemas.datacontract.org/2004/07/Ixvirio.Cmgr.Configuration")]
    public class RepairsLocation {
        /// <summary>
        /// Repairs are arranged in three levels: a location holds categories, and each category
        /// holds its subcategories.
        /// </summary>
        [DataMember(IsRequired=true)] public RepairsCategoryField[] categories { get; set; }
        [DataMember(IsRequired=true)] public string location { get; set; }
    }
    
    [DataContract(Name="RepairsCategoryField", Namespace="http://schemas.datacontract.org/2004/07/Ixvirio.Cmgr.Configuration")]
    public class RepairsCategoryField {
        [DataMember(IsRequired=true)] public string category { get; set; }
        [DataMember(IsRequired=true)] public RepairsSubCategoryField[] subcategorys { get; set; }
    }
    
    [DataContract(Name="RepairsSubCategoryField", Namespace="http://schemas.datacontract.org/2004/07/Ixvirio.Cmgr.Configuration")]
    public class RepairsSubCategoryField {
        /// <summary>
        /// Each leaf pairs a subcategory label with a job type.
        /// </summary>
        [DataMember(IsRequired=true)] public string jobtype { get; set; }
        [DataMember(IsRequired=true)] public string subcategory { get; set; }
    }
    
    // One week of repair slots for a job type, starting on weekCommencing (a Monday).
    [DataContract(Name="RepairStartDate", Namespace="http://schemas.datacontract.org/2004/07/Ixvirio.Cmgr.Configuration")]
    public class RepairStartDate {
        /// <summary>
        /// DataContractSerializer writes members alphabetically by default, so the days appear in
        /// alphabetical order rather than week order. Reordering these declarations changes nothing
        /// on the wire.
        /// </summary>
        [DataMember(IsRequired=true)] public RepairDay friday { get; set; }
        [DataMember(IsRequired=true)] public string jobType { get; set; }
        [DataMember(IsRequired=true)] public RepairDay monday { get; set; }
        [DataMember(IsRequired=true)] public RepairDay saturday { get; set; }
        [DataMember(IsRequired=true)] public RepairDay sunday { get; set; }
        [DataMember(IsRequired=true)] public RepairDay thursday { get; set; }
        [DataMember(IsRequired=true)] public RepairDay tuesday { get; set; }
        [DataMember(IsRequired=true)] public RepairDay wednesday { get; set; }
        [DataMember(IsRequired=true)] public DateTime weekCommencing { get; set; }
    }
    
    [DataContract(Name="RepairDay", Namespace="http://schemas.datacontract.org/2004/07/Ixvirio.Cmgr.Configuration")]
    public class RepairDay {
        [DataMember(IsRequired=true)] public RepairTime[] times { get; set; }
    }
    
    // Only the time of day of start and end is shown.
    [DataContract(Name="RepairTime", Namespace="http://schemas.datacontract.org/2004/07/Ixvirio.Cmgr.Configuration")]
    public class RepairTime {
        [DataMember(IsRequired=true)] public DateTime end { get; set; }
        [DataMember(IsRequired=true)] public DateTime start { get; set; }
    }
    
    /// <summary>
    /// This contract has no members, so an element of this type carries no values, only its
    /// presence.
    /// </summary>
    [DataContract(Name="RentsAffix", Namespace="http://schemas.datacontract.org/2004/07/Ixvirio.Cmgr.Configuration")]
    public class RentsAffix {
    }
    
    [DataContract(Name="ReportsField", Namespace="http://schemas.datacontract.org/2004/07/Ixvirio.Cmgr.Configuration")]
    public class ReportsField {
    }
}
