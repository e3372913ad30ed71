namespace schemas.ixvirio.co.uk._2010._01.cmgr.participants {
    using System;
    using Ixvirio.Cmgr.Shared.Model;
    
    
        /// <summary>
        /// The participant record. The profile page offers a configured field by the name of one of
        /// these properties and picks its control by the property's type name.
        /// </summary>
        [System.Runtime.Serialization.DataContractAttribute(Name="Participant", Namespace="http://schemas.ixvirio.co.uk/2010/01/cmgr/participants")]
        public class Participant {
            public DateTime BirthDate { get; set; }
            public ParticipantCommunicationMethods CommunicationMethod { get; set; }
            public Disability Disability { get; set; }
            public string EmailAddress { get; set; }
            public Ethnicity Ethnicity { get; set; }
            public string FirstName { get; set; }
            public ParticipantGenders Gender { get; set; }
            public string HouseholdReference { get; set; }
            public Language Language { get; set; }
            public string LastName { get; set; }
            public string MobileNumber { get; set; }
            public ParticipantType ParticipantType { get; set; }
            public string PostalAddress { get; set; }
            public bool ReceiveNewsletter { get; set; }
            public string TenancyReference { get; set; }
            public ParticipantTitles Title { get; set; }
        }
        
        // Lookup values whose names the service lists (SmartConfiguration).
        public class ParticipantType { }
        public class Language { }
        public class Ethnicity { }
        public class Disability { }
}
