namespace dorlanix.Config {
    using System.Xml.Serialization;

    [System.Xml.Serialization.XmlTypeAttribute(Namespace = @"http://xml.vendor.example/endpointAPI")]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.1")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public partial class InstantMessagingData {
        private bool enableLocalArchivalField;
        private bool enableServerArchivalField;
        private string archivalServerAddressField;
        private string currentFontNameField;
        private string currentFontStyleField;
        private string currentFontWeightField;
        private int currentFontSizeField;
        private string currentFontColorField;
        private string currentFontColorValueField;
        private bool enableNumberParsingField;
        private bool enableLinkParsingField;
        private bool enableUserIdleTimerField;
        private int userIdleTimeoutField;
        private int archivalDurationField;
        private int maxTypeTimeField;

        public InstantMessagingData() {
            this.currentFontNameField = "Arial";
            this.currentFontStyleField = "Normal";
            this.currentFontWeightField = "Normal";
            this.currentFontSizeField = 12;
            this.currentFontColorField = "Black";
            this.currentFontColorValueField = "#FF000000";
            this.enableNumberParsingField = true;
            this.enableLinkParsingField = true;
            this.enableUserIdleTimerField = true;
            this.userIdleTimeoutField = 10;
            this.archivalDurationField = 30;
            this.maxTypeTimeField = 10;
        }
        
        public bool EnableLocalArchival {
            get {
                return this.enableLocalArchivalField;
            }
            set {
                this.enableLocalArchivalField = value;
            }
        }
        
        public bool EnableServerArchival {
            get {
                return this.enableServerArchivalField;
            }
            set {
                this.enableServerArchivalField = value;
            }
        }

        public string ArchivalServerAddress {
            get {
                return this.archivalServerAddressField;
            }
            set {
                this.archivalServerAddressField = value;
            }
        }
        
        public string CurrentFontName {
            get {
                return this.currentFontNameField;
            }
            set {
                this.currentFontNameField = value;
            }
        }
        
        public string CurrentFontStyle {
            get {
                return this.currentFontStyleField;
            }
            set {
                this.currentFontStyleField = value;
            }
        }
        
        public string CurrentFontWeight {
            get {
                return this.currentFontWeightField;
            }
            set {
                this.currentFontWeightField = value;
            }
        }
        
        public int CurrentFontSize {
            get {
                return this.currentFontSizeField;
            }
            set {
                this.currentFontSizeField = value;
            }
        }
        
        public string CurrentFontColor {
            get {
                return this.currentFontColorField;
            }
            set {
                this.currentFontColorField = value;
            }
        }
        
        public string CurrentFontColorValue {
            get {
                return this.currentFontColorValueField;
            }
            set {
                this.currentFontColorValueField = value;
            }
        }
        
        public bool EnableNumberParsing {
            get {
                return this.enableNumberParsingField;
            }
            set {
                this.enableNumberParsingField = value;
            }
        }
        
        public bool EnableLinkParsing {
            get {
                return this.enableLinkParsingField;
            }
            set {
                this.enableLinkParsingField = value;
            }
        }
        
        public bool EnableUserIdleTimer {
            get {
                return this.enableUserIdleTimerField;
            }
            set {
                this.enableUserIdleTimerField = value;
            }
        }
        
        public int UserIdleTimeout {
            get {
                return this.userIdleTimeoutField;
            }
            set {
                this.userIdleTimeoutField = value;
            }
        }
        
        public int ArchivalDuration {
            get {
                return this.archivalDurationField;
            }
            set {
                this.archivalDurationField = value;
            }
        }
        
        public int MaxTypeTime {
            get {
                return this.maxTypeTimeField;
            }
            set {
                this.maxTypeTimeField = value;
            }
        }
    }
}
