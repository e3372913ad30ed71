namespace Ixvirio.Cmgr.Shared.Model {
    using System.Runtime.Serialization;
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="Participant.Device", Namespace="http://schemas.datacontract.org/2004/07/Ixvirio.Cmgr.Shared.Model")]
    public class ParticipantDevice {
        
        private string deviceidField;
        
        private string deviceregistrationidField;
        
        private Provider providerField;
        
        private string usernameField;
        
        [System.Runtime.Serialization.DataMemberAttribute(IsRequired=true)]
        public string deviceid {
            get {
                return this.deviceidField;
            }
            set {
                this.deviceidField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(IsRequired=true)]
        public string deviceregistrationid {
            get {
                return this.deviceregistrationidField;
            }
            set {
                this.deviceregistrationidField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(IsRequired=true)]
        public Provider provider {
            get {
                return this.providerField;
            }
            set {
                this.providerField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(IsRequired=true)]
        public string username {
            get {
                return this.usernameField;
            }
            set {
                this.usernameField = value;
            }
        }
    }
}
