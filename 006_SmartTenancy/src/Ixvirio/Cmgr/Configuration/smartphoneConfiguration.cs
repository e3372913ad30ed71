namespace Ixvirio.Cmgr.Configuration {
    using System.Runtime.Serialization;
    using System;
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="SmartphoneConfiguration", Namespace="http://schemas.datacontract.org/2004/07/Ixvirio.Cmgr.Configuration")]
    public class SmartphoneConfiguration {
        
        private ContactMenuItem contactMenuItemField;
        
        private DocumentsMenuItem documentsMenuItemField;
        
        private string forgotpasswordurlField;
        
        private string imageField;
        
        private MainMenuItem mainMenuItemField;
        
        private MessagesMenuItem messagesMenuItemField;
        
        private NewsMenuItem newsMenuItemField;
        
        private ProfileMenuItem profileMenuItemField;
        
        private string referenceField;
        
        private string registerurlField;
        
        private RentsMenuItem rentsMenuItemField;
        
        private RepairMenuItem repairMenuItemField;
        
        private string[] staffParticipantTypesField;
        
        private System.Guid staffmessageField;
        
        private string[] standardParticipantTypesField;
        
        private UsefulLinksMenuItem usefulMenuItemField;
        
        private string userContextField;
        
        [System.Runtime.Serialization.DataMemberAttribute(IsRequired=true)]
        public ContactMenuItem contactMenuItem {
            get {
                return this.contactMenuItemField;
            }
            set {
                this.contactMenuItemField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(IsRequired=true)]
        public DocumentsMenuItem documentsMenuItem {
            get {
                return this.documentsMenuItemField;
            }
            set {
                this.documentsMenuItemField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(IsRequired=true)]
        public string forgotpasswordurl {
            get {
                return this.forgotpasswordurlField;
            }
            set {
                this.forgotpasswordurlField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(IsRequired=true)]
        public string image {
            get {
                return this.imageField;
            }
            set {
                this.imageField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(IsRequired=true)]
        public MainMenuItem mainMenuItem {
            get {
                return this.mainMenuItemField;
            }
            set {
                this.mainMenuItemField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(IsRequired=true)]
        public MessagesMenuItem messagesMenuItem {
            get {
                return this.messagesMenuItemField;
            }
            set {
                this.messagesMenuItemField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(IsRequired=true)]
        public NewsMenuItem newsMenuItem {
            get {
                return this.newsMenuItemField;
            }
            set {
                this.newsMenuItemField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(IsRequired=true)]
        public ProfileMenuItem profileMenuItem {
            get {
                return this.profileMenuItemField;
            }
            set {
                this.profileMenuItemField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(IsRequired=true)]
        public string reference {
            get {
                return this.referenceField;
            }
            set {
                this.referenceField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(IsRequired=true)]
        public string registerurl {
            get {
                return this.registerurlField;
            }
            set {
                this.registerurlField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(IsRequired=true)]
        public RentsMenuItem rentsMenuItem {
            get {
                return this.rentsMenuItemField;
            }
            set {
                this.rentsMenuItemField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(IsRequired=true)]
        public RepairMenuItem repairMenuItem {
            get {
                return this.repairMenuItemField;
            }
            set {
                this.repairMenuItemField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(IsRequired=true)]
        public string[] staffParticipantTypes {
            get {
                return this.staffParticipantTypesField;
            }
            set {
                this.staffParticipantTypesField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(IsRequired=true)]
        public System.Guid staffmessage {
            get {
                return this.staffmessageField;
            }
            set {
                this.staffmessageField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(IsRequired=true)]
        public string[] standardParticipantTypes {
            get {
                return this.standardParticipantTypesField;
            }
            set {
                this.standardParticipantTypesField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(IsRequired=true)]
        public UsefulLinksMenuItem usefulMenuItem {
            get {
                return this.usefulMenuItemField;
            }
            set {
                this.usefulMenuItemField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(IsRequired=true)]
        public string userContext {
            get {
                return this.userContextField;
            }
            set {
                this.userContextField = value;
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="ContactMenuItem", Namespace="http://schemas.datacontract.org/2004/07/Ixvirio.Cmgr.Configuration")]
    public class ContactMenuItem : BaseMenuItem {
        
        private string addressField;
        
        private ContactUsLink[] contactEmailTypesField;
        
        private System.Guid contactUsWorkflowField;
        
        private string customContactInformationField;
        
        private bool getTenantLocationField;
        
        [System.Runtime.Serialization.DataMemberAttribute(IsRequired=true)]
        public string address {
            get {
                return this.addressField;
            }
            set {
                this.addressField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(IsRequired=true)]
        public ContactUsLink[] contactEmailTypes {
            get {
                return this.contactEmailTypesField;
            }
            set {
                this.contactEmailTypesField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(IsRequired=true)]
        public System.Guid contactUsWorkflow {
            get {
                return this.contactUsWorkflowField;
            }
            set {
                this.contactUsWorkflowField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(IsRequired=true)]
        public string customContactInformation {
            get {
                return this.customContactInformationField;
            }
            set {
                this.customContactInformationField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(IsRequired=true)]
        public bool getTenantLocation {
            get {
                return this.getTenantLocationField;
            }
            set {
                this.getTenantLocationField = value;
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="DocumentsMenuItem", Namespace="http://schemas.datacontract.org/2004/07/Ixvirio.Cmgr.Configuration")]
    public class DocumentsMenuItem : BaseMenuItem {
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="MainMenuItem", Namespace="http://schemas.datacontract.org/2004/07/Ixvirio.Cmgr.Configuration")]
    public class MainMenuItem : BaseMenuItem {
        
        private bool alertEnableField;
        
        private string alertTextField;
        
        private string alertTitleField;
        
        private System.Guid alertWorkflowField;
        
        [System.Runtime.Serialization.DataMemberAttribute(IsRequired=true)]
        public bool alertEnable {
            get {
                return this.alertEnableField;
            }
            set {
                this.alertEnableField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(IsRequired=true)]
        public string alertText {
            get {
                return this.alertTextField;
            }
            set {
                this.alertTextField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(IsRequired=true)]
        public string alertTitle {
            get {
                return this.alertTitleField;
            }
            set {
                this.alertTitleField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(IsRequired=true)]
        public System.Guid alertWorkflow {
            get {
                return this.alertWorkflowField;
            }
            set {
                this.alertWorkflowField = value;
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="MessagesMenuItem", Namespace="http://schemas.datacontract.org/2004/07/Ixvirio.Cmgr.Configuration")]
    public class MessagesMenuItem : BaseMenuItem {
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="NewsMenuItem", Namespace="http://schemas.datacontract.org/2004/07/Ixvirio.Cmgr.Configuration")]
    public class NewsMenuItem : BaseMenuItem {
        
        private string fbappidField;
        
        private bool fbenableField;
        
        private bool fblightdarkField;
        
        private string fbpageField;
        
        private News[] newsfeedsField;
        
        private string twitterappidField;
        
        private bool twitterenableField;
        
        private bool twitterlightdarkField;
        
        private string twitterpageField;
        
        [System.Runtime.Serialization.DataMemberAttribute(IsRequired=true)]
        public string fbappid {
            get {
                return this.fbappidField;
            }
            set {
                this.fbappidField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(IsRequired=true)]
        public bool fbenable {
            get {
                return this.fbenableField;
            }
            set {
                this.fbenableField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(IsRequired=true)]
        public bool fblightdark {
            get {
                return this.fblightdarkField;
            }
            set {
                this.fblightdarkField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(IsRequired=true)]
        public string fbpage {
            get {
                return this.fbpageField;
            }
            set {
                this.fbpageField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(IsRequired=true)]
        public News[] newsfeeds {
            get {
                return this.newsfeedsField;
            }
            set {
                this.newsfeedsField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(IsRequired=true)]
        public string twitterappid {
            get {
                return this.twitterappidField;
            }
            set {
                this.twitterappidField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(IsRequired=true)]
        public bool twitterenable {
            get {
                return this.twitterenableField;
            }
            set {
                this.twitterenableField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(IsRequired=true)]
        public bool twitterlightdark {
            get {
                return this.twitterlightdarkField;
            }
            set {
                this.twitterlightdarkField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(IsRequired=true)]
        public string twitterpage {
            get {
                return this.twitterpageField;
            }
            set {
                this.twitterpageField = value;
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="ProfileMenuItem", Namespace="http://schemas.datacontract.org/2004/07/Ixvirio.Cmgr.Configuration")]
    public class ProfileMenuItem : BaseMenuItem {
        
        private System.Guid contactlogworkflowField;
        
        private string householdMembersFieldField;
        
        private bool profileChangeModeField;
        
        private ProfileField[] profileFieldsField;
        
        private System.Guid updateProfileWorkflowField;
        
        [System.Runtime.Serialization.DataMemberAttribute(IsRequired=true)]
        public System.Guid contactlogworkflow {
            get {
                return this.contactlogworkflowField;
            }
            set {
                this.contactlogworkflowField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(IsRequired=true)]
        public string householdMembersField {
            get {
                return this.householdMembersFieldField;
            }
            set {
                this.householdMembersFieldField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(IsRequired=true)]
        public bool profileChangeMode {
            get {
                return this.profileChangeModeField;
            }
            set {
                this.profileChangeModeField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(IsRequired=true)]
        public ProfileField[] profileFields {
            get {
                return this.profileFieldsField;
            }
            set {
                this.profileFieldsField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(IsRequired=true)]
        public System.Guid updateProfileWorkflow {
            get {
                return this.updateProfileWorkflowField;
            }
            set {
                this.updateProfileWorkflowField = value;
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="RentsMenuItem", Namespace="http://schemas.datacontract.org/2004/07/Ixvirio.Cmgr.Configuration")]
    public class RentsMenuItem : BaseMenuItem {
        
        private bool addprefixField;
        
        private RentsAffix[] affixesField;
        
        private string balanceFieldField;
        
        private bool calculateBalanceField;
        
        private string directDebitBtnTextField;
        
        private System.Guid directDebitFormDocumentField;
        
        private string downloadCSVButtonCaptionField;
        
        private string downloadDocumentButtonCaptionField;
        
        private System.Guid downloadDocumentIDField;
        
        private string downloadPDFButtonCaptionField;
        
        private string downloadSpreadsheetBtnTextField;
        
        private string downloadStatementBtnTextField;
        
        private string downloadTableBtnTextField;
        
        private string downloadXLSButtonCaptionField;
        
        private string paymentParticipantFieldField;
        
        private string paymentUrlPrefixField;
        
        private string paymenturlField;
        
        private string plaintextField;
        
        private ReportsField[] reportfieldsField;
        
        private string reportshtmlField;
        
        private string reportsrtfField;
        
        private string tenancyreferencefieldField;
        
        [System.Runtime.Serialization.DataMemberAttribute(IsRequired=true)]
        public bool addprefix {
            get {
                return this.addprefixField;
            }
            set {
                this.addprefixField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(IsRequired=true)]
        public RentsAffix[] affixes {
            get {
                return this.affixesField;
            }
            set {
                this.affixesField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(IsRequired=true)]
        public string balanceField {
            get {
                return this.balanceFieldField;
            }
            set {
                this.balanceFieldField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(IsRequired=true)]
        public bool calculateBalance {
            get {
                return this.calculateBalanceField;
            }
            set {
                this.calculateBalanceField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(IsRequired=true)]
        public string directDebitBtnText {
            get {
                return this.directDebitBtnTextField;
            }
            set {
                this.directDebitBtnTextField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(IsRequired=true)]
        public System.Guid directDebitFormDocument {
            get {
                return this.directDebitFormDocumentField;
            }
            set {
                this.directDebitFormDocumentField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(IsRequired=true)]
        public string downloadCSVButtonCaption {
            get {
                return this.downloadCSVButtonCaptionField;
            }
            set {
                this.downloadCSVButtonCaptionField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(IsRequired=true)]
        public string downloadDocumentButtonCaption {
            get {
                return this.downloadDocumentButtonCaptionField;
            }
            set {
                this.downloadDocumentButtonCaptionField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(IsRequired=true)]
        public System.Guid downloadDocumentID {
            get {
                return this.downloadDocumentIDField;
            }
            set {
                this.downloadDocumentIDField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(IsRequired=true)]
        public string downloadPDFButtonCaption {
            get {
                return this.downloadPDFButtonCaptionField;
            }
            set {
                this.downloadPDFButtonCaptionField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(IsRequired=true)]
        public string downloadSpreadsheetBtnText {
            get {
                return this.downloadSpreadsheetBtnTextField;
            }
            set {
                this.downloadSpreadsheetBtnTextField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(IsRequired=true)]
        public string downloadStatementBtnText {
            get {
                return this.downloadStatementBtnTextField;
            }
            set {
                this.downloadStatementBtnTextField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(IsRequired=true)]
        public string downloadTableBtnText {
            get {
                return this.downloadTableBtnTextField;
            }
            set {
                this.downloadTableBtnTextField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(IsRequired=true)]
        public string downloadXLSButtonCaption {
            get {
                return this.downloadXLSButtonCaptionField;
            }
            set {
                this.downloadXLSButtonCaptionField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(IsRequired=true)]
        public string paymentParticipantField {
            get {
                return this.paymentParticipantFieldField;
            }
            set {
                this.paymentParticipantFieldField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(IsRequired=true)]
        public string paymentUrlPrefix {
            get {
                return this.paymentUrlPrefixField;
            }
            set {
                this.paymentUrlPrefixField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(IsRequired=true)]
        public string paymenturl {
            get {
                return this.paymenturlField;
            }
            set {
                this.paymenturlField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(IsRequired=true)]
        public string plaintext {
            get {
                return this.plaintextField;
            }
            set {
                this.plaintextField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(IsRequired=true)]
        public ReportsField[] reportfields {
            get {
                return this.reportfieldsField;
            }
            set {
                this.reportfieldsField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(IsRequired=true)]
        public string reportshtml {
            get {
                return this.reportshtmlField;
            }
            set {
                this.reportshtmlField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(IsRequired=true)]
        public string reportsrtf {
            get {
                return this.reportsrtfField;
            }
            set {
                this.reportsrtfField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(IsRequired=true)]
        public string tenancyreferencefield {
            get {
                return this.tenancyreferencefieldField;
            }
            set {
                this.tenancyreferencefieldField = value;
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="RepairMenuItem", Namespace="http://schemas.datacontract.org/2004/07/Ixvirio.Cmgr.Configuration")]
    public class RepairMenuItem : BaseMenuItem {
        
        private string customTextField;
        
        private string[] jobtypesField;
        
        private string quickMessageTextField;
        
        private RepairsLocation[] repairLocationsField;
        
        private RepairStartDate[] repairTimesField;
        
        private System.Guid repairsWorkflowField;
        
        [System.Runtime.Serialization.DataMemberAttribute(IsRequired=true)]
        public string customText {
            get {
                return this.customTextField;
            }
            set {
                this.customTextField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(IsRequired=true)]
        public string[] jobtypes {
            get {
                return this.jobtypesField;
            }
            set {
                this.jobtypesField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(IsRequired=true)]
        public string quickMessageText {
            get {
                return this.quickMessageTextField;
            }
            set {
                this.quickMessageTextField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(IsRequired=true)]
        public RepairsLocation[] repairLocations {
            get {
                return this.repairLocationsField;
            }
            set {
                this.repairLocationsField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(IsRequired=true)]
        public RepairStartDate[] repairTimes {
            get {
                return this.repairTimesField;
            }
            set {
                this.repairTimesField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(IsRequired=true)]
        public System.Guid repairsWorkflow {
            get {
                return this.repairsWorkflowField;
            }
            set {
                this.repairsWorkflowField = value;
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="UsefulLinksMenuItem", Namespace="http://schemas.datacontract.org/2004/07/Ixvirio.Cmgr.Configuration")]
    public class UsefulLinksMenuItem : BaseMenuItem {
        
        private string customInformationField;
        
        private URLLink[] linksField;
        
        [System.Runtime.Serialization.DataMemberAttribute(IsRequired=true)]
        public string customInformation {
            get {
                return this.customInformationField;
            }
            set {
                this.customInformationField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(IsRequired=true)]
        public URLLink[] links {
            get {
                return this.linksField;
            }
            set {
                this.linksField = value;
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="BaseMenuItem", Namespace="http://schemas.datacontract.org/2004/07/Ixvirio.Cmgr.Configuration")]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(MainMenuItem))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(MessagesMenuItem))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(DocumentsMenuItem))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(ContactMenuItem))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(UsefulLinksMenuItem))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(RepairMenuItem))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(RentsMenuItem))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(ProfileMenuItem))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(NewsMenuItem))]
    public class BaseMenuItem {
        
        private string aboutField;
        
        private string captionField;
        
        private string descriptionField;
        
        private bool hiddenField;
        
        private string menuImageField;
        
        private int positionField;
        
        [System.Runtime.Serialization.DataMemberAttribute(IsRequired=true)]
        public string about {
            get {
                return this.aboutField;
            }
            set {
                this.aboutField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(IsRequired=true)]
        public string caption {
            get {
                return this.captionField;
            }
            set {
                this.captionField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(IsRequired=true)]
        public string description {
            get {
                return this.descriptionField;
            }
            set {
                this.descriptionField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(IsRequired=true)]
        public bool hidden {
            get {
                return this.hiddenField;
            }
            set {
                this.hiddenField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(IsRequired=true)]
        public string menuImage {
            get {
                return this.menuImageField;
            }
            set {
                this.menuImageField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(IsRequired=true)]
        public int position {
            get {
                return this.positionField;
            }
            set {
                this.positionField = value;
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="ContactUsLink", Namespace="http://schemas.datacontract.org/2004/07/Ixvirio.Cmgr.Configuration")]
    public class ContactUsLink {
        
        private string displayNameField;
        
        private string emailAddressField;
        
        [System.Runtime.Serialization.DataMemberAttribute(IsRequired=true)]
        public string displayName {
            get {
                return this.displayNameField;
            }
            set {
                this.displayNameField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(IsRequired=true)]
        public string emailAddress {
            get {
                return this.emailAddressField;
            }
            set {
                this.emailAddressField = value;
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="News", Namespace="http://schemas.datacontract.org/2004/07/Ixvirio.Cmgr.Configuration")]
    public class News {
        
        private string colourField;
        
        private schemas.ixvirio.co.uk._2010._01.cmgr.participants.ParticipantQueryContainer queryField;
        
        private string titleField;
        
        private string urlField;
        
        [System.Runtime.Serialization.DataMemberAttribute(IsRequired=true)]
        public string colour {
            get {
                return this.colourField;
            }
            set {
                this.colourField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(IsRequired=true)]
        public schemas.ixvirio.co.uk._2010._01.cmgr.participants.ParticipantQueryContainer query {
            get {
                return this.queryField;
            }
            set {
                this.queryField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(IsRequired=true)]
        public string title {
            get {
                return this.titleField;
            }
            set {
                this.titleField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(IsRequired=true)]
        public string url {
            get {
                return this.urlField;
            }
            set {
                this.urlField = value;
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="ProfileField", Namespace="http://schemas.datacontract.org/2004/07/Ixvirio.Cmgr.Configuration")]
    public class ProfileField {
        
        private string displayNameField;
        
        private bool enabledField;
        
        private string fieldNameField;
        
        private int positionField;
        
        private bool requiredField;
        
        private bool visibleField;
        
        [System.Runtime.Serialization.DataMemberAttribute(IsRequired=true)]
        public string displayName {
            get {
                return this.displayNameField;
            }
            set {
                this.displayNameField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(IsRequired=true)]
        public bool enabled {
            get {
                return this.enabledField;
            }
            set {
                this.enabledField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(IsRequired=true)]
        public string fieldName {
            get {
                return this.fieldNameField;
            }
            set {
                this.fieldNameField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(IsRequired=true)]
        public int position {
            get {
                return this.positionField;
            }
            set {
                this.positionField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(IsRequired=true)]
        public bool @required {
            get {
                return this.requiredField;
            }
            set {
                this.requiredField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(IsRequired=true)]
        public bool visible {
            get {
                return this.visibleField;
            }
            set {
                this.visibleField = value;
            }
        }
    }
}
