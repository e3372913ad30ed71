namespace schemas.ixvirio.co.uk._2010._01.cmgr.participants {
    
    
        // No member is read by the app (News.query).
        [System.Runtime.Serialization.DataContractAttribute(Name="ParticipantQueryRule", Namespace="http://schemas.ixvirio.co.uk/2010/01/cmgr/participants")]
        public class ParticipantQueryRule {
        }
}
