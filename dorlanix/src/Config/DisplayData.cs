namespace dorlanix.Config {
    using System.Xml.Serialization;

    [System.Xml.Serialization.XmlTypeAttribute(Namespace = @"http://xml.vendor.example/endpointAPI")]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.1")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public partial class DisplayData {
        private bool displayCallAlertsField;
        private bool lineDisplayVisibleField;
        private bool panelPhoneVisibleField;
        private Position mainWindowPositionField;
        private bool showBalloonTipField;
        private double inboxHeightField;
        private double inboxWidthField;
        private InboxDisplayMode inboxDisplayModeField;
        private bool showCallLogEntryNameAndNumberField;
        private bool showCallLogEntryNameAndNumberFieldSpecified;
        private bool contactDisplayNameFormatFirstLastField;
        private bool contactDisplayNameFormatFirstLastFieldSpecified;
        private bool minimizeToTaskTrayField;
        private bool showLineDisplayInCallToastField;
        private bool displayTeamCallAlertField;

        public DisplayData() {
            this.displayCallAlertsField = true;
            this.lineDisplayVisibleField = false;
            this.panelPhoneVisibleField = false;
            this.showBalloonTipField = true;
            this.inboxHeightField = 195D;
            this.inboxWidthField = 480D;
            this.inboxDisplayModeField = InboxDisplayMode.None;
            this.minimizeToTaskTrayField = true;
            this.showLineDisplayInCallToastField = false;
            this.displayTeamCallAlertField = true;
        }
        
        public bool DisplayCallAlerts {
            get {
                return this.displayCallAlertsField;
            }
            set {
                this.displayCallAlertsField = value;
            }
        }
        
        public bool LineDisplayVisible {
            get {
                return this.lineDisplayVisibleField;
            }
            set {
                this.lineDisplayVisibleField = value;
            }
        }
        
        public bool PanelPhoneVisible {
            get {
                return this.panelPhoneVisibleField;
            }
            set {
                this.panelPhoneVisibleField = value;
            }
        }
        
        public Position MainWindowPosition {
            get {
                return this.mainWindowPositionField;
            }
            set {
                this.mainWindowPositionField = value;
            }
        }
        
        public bool ShowBalloonTip {
            get {
                return this.showBalloonTipField;
            }
            set {
                this.showBalloonTipField = value;
            }
        }
        
        public double InboxHeight {
            get {
                return this.inboxHeightField;
            }
            set {
                this.inboxHeightField = value;
            }
        }
        
        public double InboxWidth {
            get {
                return this.inboxWidthField;
            }
            set {
                this.inboxWidthField = value;
            }
        }
        
        public InboxDisplayMode InboxDisplayMode {
            get {
                return this.inboxDisplayModeField;
            }
            set {
                this.inboxDisplayModeField = value;
            }
        }

        public bool ShowCallLogEntryNameAndNumber {
            get {
                return this.showCallLogEntryNameAndNumberField;
            }
            set {
                this.showCallLogEntryNameAndNumberField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool ShowCallLogEntryNameAndNumberSpecified {
            get {
                return this.showCallLogEntryNameAndNumberFieldSpecified;
            }
            set {
                this.showCallLogEntryNameAndNumberFieldSpecified = value;
            }
        }

        public bool ContactDisplayNameFormatFirstLast {
            get {
                return this.contactDisplayNameFormatFirstLastField;
            }
            set {
                this.contactDisplayNameFormatFirstLastField = value;
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool ContactDisplayNameFormatFirstLastSpecified {
            get {
                return this.contactDisplayNameFormatFirstLastFieldSpecified;
            }
            set {
                this.contactDisplayNameFormatFirstLastFieldSpecified = value;
            }
        }
        
        public bool MinimizeToTaskTray {
            get {
                return this.minimizeToTaskTrayField;
            }
            set {
                this.minimizeToTaskTrayField = value;
            }
        }
        
        public bool ShowLineDisplayInCallToast {
            get {
                return this.showLineDisplayInCallToastField;
            }
            set {
                this.showLineDisplayInCallToastField = value;
            }
        }
        
        public bool DisplayTeamCallAlert {
            get {
                return this.displayTeamCallAlertField;
            }
            set {
                this.displayTeamCallAlertField = value;
            }
        }
    }
}
