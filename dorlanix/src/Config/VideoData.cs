namespace dorlanix.Config {
    using System.Xml.Serialization;

    [System.Xml.Serialization.XmlTypeAttribute(Namespace = @"http://xml.vendor.example/endpointAPI")]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.1")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public partial class VideoData {
        private bool displayVideoOnLoginField;
        private bool windowAlwaysOnTopField;
        private bool showFullScreenWarningField;
        private bool stretchFullScreenVideoField;
        private Position windowPositionField;
        private bool disableScreenSaverOnVideoCallField;
        private bool enableMultiMonitorChangePollingField;
        private int multiMonitorChangePollingTickDurationField;

        public VideoData() {
            this.displayVideoOnLoginField = true;
            this.windowAlwaysOnTopField = false;
            this.showFullScreenWarningField = true;
            this.stretchFullScreenVideoField = false;
            this.disableScreenSaverOnVideoCallField = false;
            this.enableMultiMonitorChangePollingField = true;
            this.multiMonitorChangePollingTickDurationField = 10;
        }
        
        public bool DisplayVideoOnLogin {
            get {
                return this.displayVideoOnLoginField;
            }
            set {
                this.displayVideoOnLoginField = value;
            }
        }
        
        public bool WindowAlwaysOnTop {
            get {
                return this.windowAlwaysOnTopField;
            }
            set {
                this.windowAlwaysOnTopField = value;
            }
        }
        
        public bool ShowFullScreenWarning {
            get {
                return this.showFullScreenWarningField;
            }
            set {
                this.showFullScreenWarningField = value;
            }
        }
        
        public bool StretchFullScreenVideo {
            get {
                return this.stretchFullScreenVideoField;
            }
            set {
                this.stretchFullScreenVideoField = value;
            }
        }

        public Position WindowPosition {
            get {
                return this.windowPositionField;
            }
            set {
                this.windowPositionField = value;
            }
        }
        
        public bool DisableScreenSaverOnVideoCall {
            get {
                return this.disableScreenSaverOnVideoCallField;
            }
            set {
                this.disableScreenSaverOnVideoCallField = value;
            }
        }
        
        public bool EnableMultiMonitorChangePolling {
            get {
                return this.enableMultiMonitorChangePollingField;
            }
            set {
                this.enableMultiMonitorChangePollingField = value;
            }
        }
        
        public int MultiMonitorChangePollingTickDuration {
            get {
                return this.multiMonitorChangePollingTickDurationField;
            }
            set {
                this.multiMonitorChangePollingTickDurationField = value;
            }
        }
    }
}
