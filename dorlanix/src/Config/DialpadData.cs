namespace dorlanix.Config {
    using System.Xml.Serialization;

    [System.Xml.Serialization.XmlTypeAttribute(Namespace = @"http://xml.vendor.example/endpointAPI")]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.1")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public partial class DialpadData {
        private double floatLocation_xField;
        private double floatLocation_yField;
        private string dockPositionField;
        private bool visibleField;
        private double expandedFeaturesSize_widthField;
        private double expandedFeaturesSize_heightField;
        private bool expandedFeaturesVisibleField;

        public DialpadData() {
            this.floatLocation_xField = -1234D;
            this.floatLocation_yField = -1234D;
            this.dockPositionField = "BOTTOM";
            this.visibleField = false;
            this.expandedFeaturesSize_widthField = 469D;
            this.expandedFeaturesSize_heightField = 103D;
            this.expandedFeaturesVisibleField = false;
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
        
        public double ExpandedFeaturesSize_width {
            get {
                return this.expandedFeaturesSize_widthField;
            }
            set {
                this.expandedFeaturesSize_widthField = value;
            }
        }
        
        public double ExpandedFeaturesSize_height {
            get {
                return this.expandedFeaturesSize_heightField;
            }
            set {
                this.expandedFeaturesSize_heightField = value;
            }
        }
        
        public bool ExpandedFeaturesVisible {
            get {
                return this.expandedFeaturesVisibleField;
            }
            set {
                this.expandedFeaturesVisibleField = value;
            }
        }
    }
}
