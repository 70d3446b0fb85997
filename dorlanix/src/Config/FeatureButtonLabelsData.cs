using System;
using System.Collections.Generic;
using System.Globalization;

using Galdevia.UCA.SparkManager;

namespace dorlanix.Config
{
    /// <summary>
    /// The administrator's own labels for the feature buttons (featureButtonLabels.xml), in the
    /// language of the user interface.
    /// </summary>
    public class FeatureButtonLabelsData
    {
        /// <summary>
        /// Label by feature name (fnu).
        /// </summary>
        private readonly Dictionary<string, string> labels = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);

        /// <summary>
        /// Keeps the labels of the language that matches the user interface best: the full culture
        /// name, else its language alone.
        /// </summary>
        public void Load(FeatureButtonLabels featureLabels)
        {
            if (featureLabels == null || featureLabels.FeatureLabels == null)
            {
                return;
            }

            CultureInfo culture = CultureInfo.CurrentUICulture;
            FeatureLabel match = null;
            foreach (FeatureLabel language in featureLabels.FeatureLabels)
            {
                string name = (language.Language ?? string.Empty).Replace('_', '-');
                if (string.Equals(name, culture.Name, StringComparison.OrdinalIgnoreCase))
                {
                    match = language;
                    break;
                }
                if (match == null && string.Equals(name, culture.TwoLetterISOLanguageName, StringComparison.OrdinalIgnoreCase))
                {
                    match = language;
                }
            }

            if (match != null && match.FeatureLabelsForLanguage != null)
            {
                labels.Clear();
                foreach (Button button in match.FeatureLabelsForLanguage)
                {
                    if (!string.IsNullOrEmpty(button.Fnu) && !string.IsNullOrEmpty(button.Label))
                    {
                        labels[button.Fnu] = button.Label;
                    }
                }
            }
        }

        /// <summary>
        /// Gives the feature the administrator's label, if there is one for it.
        /// </summary>
        public void ApplyPersonalizedLabel(ASTFeature feature)
        {
            string label;
            if (feature != null && feature.fnu != null && labels.TryGetValue(feature.fnu, out label))
            {
                feature.label = label;
            }
        }

        public void ApplyPersonalizedLabels(ASTFeature[] features)
        {
            if (features != null)
            {
                foreach (ASTFeature feature in features)
                {
                    ApplyPersonalizedLabel(feature);
                }
            }
        }

        public string GetDebugString()
        {
            string str = string.Empty;
            str += String.Format("{0}\t{1}", Environment.NewLine, "FeatureButtonLabelsData");
            foreach (KeyValuePair<string, string> label in labels)
            {
                str += String.Format("{0}\t   {1}[{2}]", Environment.NewLine, label.Key, label.Value);
            }
            return str;
        }
    }
}
