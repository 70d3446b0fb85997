namespace dorlanix
{
	using System;
	using System.Windows;
	using System.Windows.Controls;
    using CommonServiceLocator;
    using Galdevia.UCA.SparkManager;

	/// <summary>
    /// Interaction logic for specifying a call pickup extended group or call forward number.
	/// </summary>
	public partial class WindowSpecifyFeatureAttribute : Window
	{
        private ASTFeature featureData;

        public WindowSpecifyFeatureAttribute(ASTFeature featureData, string defaultText)
        {
            this.InitializeComponent();
            this.featureData = featureData;

            // Only the call-pickup-extended feature asks for a group. Every other feature,
            // including call forward, asks for an extension.
            if (featureData.fnu == "call-pickup-extended")
            {
                this.TextBlockLabel.Text = this.FindResource("String_LabelEnterGroup").ToString();
            }
            else
            {
                this.TextBlockLabel.Text = this.FindResource("String_LabelEnterExtension").ToString();
            }

            this.TextBox.Text = defaultText;
            this.TextBox.Focus();
        }

        private void ButtonOk_Click(object sender, RoutedEventArgs e)
        {
            // The feature is invoked before Close, so an exception from the request leaves the
            // window open.
            this.InvokeComplexFeature(this.TextBox.Text);

            // The window is opened with ShowDialog, where DialogResult is null until set here.
            this.DialogResult = true;

            Close();
        }

        private void ButtonCancel_Click(object sender, RoutedEventArgs e)
        {
            if (DialogResult.HasValue)
            {
                this.DialogResult = false;
            }

            Close();
        }

        /// <summary>
        /// Invoke the requested complex feature with the given data
        /// </summary>
        /// <param name="data">complex feature data</param>
        private void InvokeComplexFeature(string data)
        {
            // Empty input or a feature with no required attributes sends nothing, yet the OK path
            // still closes the window.
            if (data == null)
            {
                return;
            }

            if (data == "")
            {
                return;
            }

            if (featureData.requiredAttributeList == null)
            {
                return;
            }

            // set the required attributes with the given data
            ASTFeatureAttribute[] attributes = new ASTFeatureAttribute[featureData.requiredAttributeList.Length];

            for (int i = 0; i < featureData.requiredAttributeList.Length; i++)
            {
                ASTFeatureAttribute attribute = new ASTFeatureAttribute();
                attribute.name = featureData.requiredAttributeList[i];

                // The galdevia-cm-action attribute is always set to "on". Every other required
                // attribute receives the text the user entered.
                if (attribute.name == "galdevia-cm-action")
                {
                    attribute.value = "on";
                }
                else
                {
                    attribute.value = data;
                }

                attributes[i] = attribute;
            }
            
            // This replaces the feature's whole attribute list before the request is sent, so any
            // previous values are lost.
            featureData.attributeList = attributes;

            // send the invocation request
            SendInvocationRequest();
        }

        /// <summary>
        /// Requests the SPARK invoke the specified feature.
        /// </summary>
        private void SendInvocationRequest()
        {
            ServiceLocator.Current.GetInstance<IEngine>().RequestFeatureInvocation(featureData);
        }

        /// <summary>
        /// Activates the owner window when this window closes.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            Utility.ActivateOwner(this);
        }

        private void Window_ContentRendered(object sender, EventArgs e)
        {
            WindowUtility.AdjustContentSize(this);
            WindowUtility.ValidateWindowPosition(this);
        }
	}
}
