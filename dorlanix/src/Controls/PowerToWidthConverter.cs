/*
 * Multi-value WPF converter that turns a power value, its minimum and maximum, and a track width
 * into a width that shrinks linearly as the power rises.
 */
using System;
using System.Windows.Data;

namespace dorlanix.Controls {
  class PowerToWidthConverter : IMultiValueConverter
  {
    public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
    {
        try
        {
          Double Power = System.Convert.ToDouble(values[0]);
          Double MinPower = System.Convert.ToDouble(values[1]);
          Double MaxPower = System.Convert.ToDouble(values[2]);
          Double TrackWidth = System.Convert.ToDouble(values[3]);

          // Example: power 25 in 0..100 on a 200-wide track gives 200 - 200/100*25 = 150; at
          // MaxPower the width is 0.
          Double thumbWidth = TrackWidth - (TrackWidth / (MaxPower - MinPower) * (Power - MinPower));

          return thumbWidth;
        }
        catch (Exception)
        {
          return 0;
        }
    }

    public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
    {
        throw new NotImplementedException();
    }
  }
}
