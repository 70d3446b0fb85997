namespace dorlanix.Config {
    using System.Xml.Serialization;

    [System.Xml.Serialization.XmlTypeAttribute(Namespace = @"http://xml.vendor.example/endpointAPI")]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.1")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public partial class DiagnosticsData {
        private bool enableDiagnosticLoggingField;
        private string selectedDiagnosticLoggingIssueField;
        private string logLevelField;
        private string selectedCategoriesField;
        private int logFileSizeField;
        private string aPILogLevelField;
        private string aPISelectedCategoriesField;
        private string aVCLogLevelField;
        private string aVCSelectedCategoriesField;

        public DiagnosticsData() {
            this.enableDiagnosticLoggingField = false;
            this.selectedDiagnosticLoggingIssueField = "";
            this.logLevelField = "ERROR";
            this.selectedCategoriesField = "";
            this.logFileSizeField = 2;
            this.aPILogLevelField = "ERROR";
            this.aPISelectedCategoriesField = "";
            this.aVCLogLevelField = "ERROR";
            this.aVCSelectedCategoriesField = "";
        }
        
        public bool EnableDiagnosticLogging {
            get {
                return this.enableDiagnosticLoggingField;
            }
            set {
                this.enableDiagnosticLoggingField = value;
            }
        }
        
        public string SelectedDiagnosticLoggingIssue {
            get {
                return this.selectedDiagnosticLoggingIssueField;
            }
            set {
                this.selectedDiagnosticLoggingIssueField = value;
            }
        }
        
        public string LogLevel {
            get {
                return this.logLevelField;
            }
            set {
                this.logLevelField = value;
            }
        }
        
        public string SelectedCategories {
            get {
                return this.selectedCategoriesField;
            }
            set {
                this.selectedCategoriesField = value;
            }
        }
        
        public int LogFileSize {
            get {
                return this.logFileSizeField;
            }
            set {
                this.logFileSizeField = value;
            }
        }
        
        public string APILogLevel {
            get {
                return this.aPILogLevelField;
            }
            set {
                this.aPILogLevelField = value;
            }
        }
        
        public string APISelectedCategories {
            get {
                return this.aPISelectedCategoriesField;
            }
            set {
                this.aPISelectedCategoriesField = value;
            }
        }
        
        public string AVCLogLevel {
            get {
                return this.aVCLogLevelField;
            }
            set {
                this.aVCLogLevelField = value;
            }
        }
        
        public string AVCSelectedCategories {
            get {
                return this.aVCSelectedCategoriesField;
            }
            set {
                this.aVCSelectedCategoriesField = value;
            }
        }
    }
}
