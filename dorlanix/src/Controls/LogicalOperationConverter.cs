/*
 * Multi-value WPF converter that compares the first two bound values as doubles, using the
 * operation named by the converter parameter; it converts one way only.
 */
using System;
using System.Windows.Data;
using System.Windows.Controls;

namespace dorlanix.Controls {
    class LogicalOperationConverter : IMultiValueConverter {
      public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture) {
          try {
              // Unknown operations and any failure, such as a null parameter, fewer than two
              // values or a non-numeric value, yield false.
              switch (parameter.ToString()) {
                  case "GreaterThan":
                      return System.Convert.ToDouble(values[0]) > System.Convert.ToDouble(values[1]);

                  case "Equals":
                      return System.Convert.ToDouble(values[0]) == System.Convert.ToDouble(values[1]) ;

              }
              return false;
          } catch (Exception) {
              return false;
          }
      }

      public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture) {
          throw new NotImplementedException();
      }
  }
}
