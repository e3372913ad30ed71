namespace schemas.ixvirio.co.uk._2010._01.cmgr.participants {
    
    
        [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
        [System.Diagnostics.DebuggerStepThroughAttribute()]
        [System.Runtime.Serialization.DataContractAttribute(Name="ParticipantQueryContainer", Namespace="http://schemas.ixvirio.co.uk/2010/01/cmgr/participants")]
        public class ParticipantQueryContainer {
            private Ixvirio.Cmgr.Shared.Model.ParticipantQueryContainerConditionalMode ModeField;
        
            private ParticipantQueryRule[] QueriesField;
        
            [System.Runtime.Serialization.DataMemberAttribute()]
            public Ixvirio.Cmgr.Shared.Model.ParticipantQueryContainerConditionalMode Mode {
                get {
                    return this.ModeField;
                }
                set {
                    this.ModeField = value;
                }
            }

            [System.Runtime.Serialization.DataMemberAttribute()]
            public ParticipantQueryRule[] Queries {
                get {
                    return this.QueriesField;
                }
                set {
                    this.QueriesField = value;
                }
            }
        }
}
