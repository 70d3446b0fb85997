namespace dorlanix.Config{
    using System.Xml.Serialization;
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.1")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="http://xml.galdevia.com/endpointAPI")]
    [System.Xml.Serialization.XmlRootAttribute(Namespace="http://xml.galdevia.com/endpointAPI", IsNullable=false)]
    public class UserData {
        
        private ApplicationData applicationField;
        
        private DiagnosticsData diagnosticsField;
        
        private DisplayData displayField;
        
        private MessagingData messagingField;
        
        private FeatureData featuresField;
        
        private DialpadData dialpadField;
        
        private ConferencingData conferencingField;
        
        private AudioData audioField;
        
        private VideoData videoField;
        
        private InstantMessagingData instantMessagingField;
        
        private QualityOfServiceData qualityOfServiceField;
        
        private HotKeysData hotKeysField;
        SoundsRegistryKeysData registryKeysField;
        
        public ApplicationData Application {
            get {
                return this.applicationField;
            }
            set {
                this.applicationField = value;
            }
        }
        
        public DiagnosticsData Diagnostics {
            get {
                return this.diagnosticsField;
            }
            set {
                this.diagnosticsField = value;
            }
        }
        public DisplayData Display {
            get {
                return this.displayField;
            }
            set {
                this.displayField = value;
            }
        }
        
        public MessagingData Messaging {
            get {
                return this.messagingField;
            }
            set {
                this.messagingField = value;
            }
        }
        
        public FeatureData Features {
            get {
                return this.featuresField;
            }
            set {
                this.featuresField = value;
            }
        }
        
        public DialpadData Dialpad {
            get {
                return this.dialpadField;
            }
            set {
                this.dialpadField = value;
            }
        }
        
        public ConferencingData Conferencing {
            get {
                return this.conferencingField;
            }
            set {
                this.conferencingField = value;
            }
        }
        
        public AudioData Audio {
            get {
                return this.audioField;
            }
            set {
                this.audioField = value;
            }
        }
        
        public VideoData Video {
            get {
                return this.videoField;
            }
            set {
                this.videoField = value;
            }
        }
        
        public InstantMessagingData InstantMessaging {
            get {
                return this.instantMessagingField;
            }
            set {
                this.instantMessagingField = value;
            }
        }
        
        public QualityOfServiceData QualityOfService {
            get {
                return this.qualityOfServiceField;
            }
            set {
                this.qualityOfServiceField = value;
            }
        }
        
        public HotKeysData HotKeys
        {
            get
            {
                return this.hotKeysField;
            }
            set
            {
                this.hotKeysField = value;
            }
        }

        public SoundsRegistryKeysData SoundRegistryKeys
        {
            get
            {
                return this.registryKeysField;
            }
            set {
                this.registryKeysField = value;
            }
        }

        public UserData() {

        }
    }
}
