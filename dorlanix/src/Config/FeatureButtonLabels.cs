using System;
using System.Xml.Serialization;

namespace dorlanix.Config
{
	#pragma warning disable 1591
	[System.Serializable()]
	[System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.1")]
	[System.Diagnostics.DebuggerStepThroughAttribute()]
	[System.ComponentModel.DesignerCategoryAttribute("code")]
	[System.Xml.Serialization.XmlTypeAttribute(Namespace="http://xml.galdevia.com/endpointAPI")]
	[System.Xml.Serialization.XmlRootAttribute(Namespace="http://xml.galdevia.com/endpointAPI", IsNullable=true)]
	public class FeatureButtonLabels {
		
		private FeatureLabel[] featureLabelsField;
		
		
		public FeatureLabel[] FeatureLabels {
			get {
				return this.featureLabelsField;
			}
			set {
				this.featureLabelsField = value;
			}
		}
	}
	
	
	[System.Serializable()]
	[System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.1")]
	[System.Diagnostics.DebuggerStepThroughAttribute()]
	[System.ComponentModel.DesignerCategoryAttribute("code")]
	[System.Xml.Serialization.XmlTypeAttribute(Namespace="http://xml.galdevia.com/endpointAPI")]
	public class FeatureLabel {
		
		private string languageField;
		
		private Button[] featureLabelsForLanguageField;
		
		
		public string Language {
			get {
				return this.languageField;
			}
			set {
				this.languageField = value;
			}
		}
		
		
		public Button[] FeatureLabelsForLanguage {
			get {
				return this.featureLabelsForLanguageField;
			}
			set {
				this.featureLabelsForLanguageField = value;
			}
		}
	}
	
	
	[System.Serializable()]
	[System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.1")]
	[System.Diagnostics.DebuggerStepThroughAttribute()]
	[System.ComponentModel.DesignerCategoryAttribute("code")]
	[System.Xml.Serialization.XmlTypeAttribute(Namespace="http://xml.galdevia.com/endpointAPI")]
	public class Button {
		
		private string fnuField;
		
		private string labelField;
		
		
		public string Fnu {
			get {
				return this.fnuField;
			}
			set {
				this.fnuField = value;
			}
		}
		
		
		public string Label {
			get {
				return this.labelField;
			}
			set {
				this.labelField = value;
			}
		}
	}
	#pragma warning restore 1591
}
