/*
 * Maps an AudioStatistics.QA_Status value to a localized label through application resources.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using System.Windows.Media.Effects;
using dorlanix.Info;

namespace dorlanix
{
	[ValueConversion(typeof(AudioStatistics.QA_Status), typeof(string))]
	public sealed class QualityToStringConverter : IValueConverter
	{
		#region IValueConverter Members

		public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
		{
            Application app = Application.Current;
            // Without a running Application there is no resource lookup, so an empty string is
            // returned.
            if (app == null) return "";

            switch ((AudioStatistics.QA_Status)value)
			{
				case AudioStatistics.QA_Status.CRITICAL:
					return app.FindResource("String_LabelCritical");
				case AudioStatistics.QA_Status.POOR:
					return app.FindResource("String_LabelPoor");
				case AudioStatistics.QA_Status.AVERAGE:
					return app.FindResource("String_LabelAverage");
				case AudioStatistics.QA_Status.GOOD:
					return app.FindResource("String_LabelGood");
				// Any status other than the four listed, including values outside the enum, is
				// shown as String_LabelUnknown.
				default:
					return app.FindResource("String_LabelUnknown");
			}
		}

		public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Reverse conversion is not offered, so a binding never writes back.
            return DependencyProperty.UnsetValue;
        }

		#endregion
	}
}
