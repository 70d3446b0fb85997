namespace dorlanix.Config {
    using System.Xml.Serialization;

    [System.Xml.Serialization.XmlTypeAttribute(Namespace = @"http://xml.vendor.example/endpointAPI")]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.1")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public partial class ConferencingData {
        private double floatLocation_xField;
        private double floatLocation_yField;
        private string dockPositionField;
        private bool visibleField;
        private double participantsListSize_widthField;
        private double participantsListSize_heightField;

        public ConferencingData() {
            this.floatLocation_xField = -1234D;
            this.floatLocation_yField = -1234D;
            this.dockPositionField = "FLOAT";
            this.visibleField = false;
            this.participantsListSize_widthField = 0D;
            this.participantsListSize_heightField = 300D;
        }

        public double FloatLocation_x {
            get {
                return this.floatLocation_xField;
            }
            set {
                this.floatLocation_xField = value;
            }
        }
        
        public double FloatLocation_y {
            get {
                return this.floatLocation_yField;
            }
            set {
                this.floatLocation_yField = value;
            }
        }
        
        public string DockPosition {
            get {
                return this.dockPositionField;
            }
            set {
                this.dockPositionField = value;
            }
        }
        
        public bool Visible {
            get {
                return this.visibleField;
            }
            set {
                this.visibleField = value;
            }
        }
        
        public double ParticipantsListSize_width {
            get {
                return this.participantsListSize_widthField;
            }
            set {
                this.participantsListSize_widthField = value;
            }
        }
        
        public double ParticipantsListSize_height {
            get {
                return this.participantsListSize_heightField;
            }
            set {
                this.participantsListSize_heightField = value;
            }
        }
    }
}
