/*
 * Slider subclass that only adds three int dependency properties, for a power value and its
 * bounds, so they can be set and bound from XAML.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;

using Galdevia.UCA.Logger;

namespace dorlanix.Controls {
  /// <summary>
  /// Volume control
  /// </summary>
  class VolumeControl : Slider{
    public int VolumePower
    {
      get { return (int)GetValue(VolumePowerProperty); }
      set { SetValue(VolumePowerProperty, value); }
    }

    public int MaxPower
    {
      get { return (int)GetValue(MaxPowerProperty); }
      set { SetValue(MaxPowerProperty, value); }
    }

    public int MinPower
    {
      get { return (int)GetValue(MinPowerProperty); }
      set { SetValue(MinPowerProperty, value); }
    }

    /// <summary>
    /// Registered without metadata, so each defaults to 0 and no callback runs when a value
    /// changes; they are separate from the slider's own Value, Minimum and Maximum.
    /// </summary>
    public static readonly DependencyProperty VolumePowerProperty = DependencyProperty.Register("VolumePower", typeof(int), typeof(VolumeControl));
    public static readonly DependencyProperty MaxPowerProperty = DependencyProperty.Register("MaxPower", typeof(int), typeof(VolumeControl));
    public static readonly DependencyProperty MinPowerProperty = DependencyProperty.Register("MinPower", typeof(int), typeof(VolumeControl));
  }
}
