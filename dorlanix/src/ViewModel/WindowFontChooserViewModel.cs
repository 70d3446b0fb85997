/*
 * View model for a font picker dialog that edits the instant-messaging font settings held in
 * UserConfigManager. The constructor first builds a fixed color palette. If instant-messaging
 * settings exist, it then seeds the family, color, size and typeface from them. Setting the family
 * rebuilds the list of style/weight pairs the view offers. Save writes the choices back and raises
 * the font-settings-updated event, while Cancel leaves the settings untouched.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows;
using System.Linq;
using dorlanix.Info;
using dorlanix.Config;

namespace dorlanix.ViewModel
{
    class WindowFontChooserViewModel : WindowViewModel
    {
        /// <summary>
        /// The default of 24 stays only when no instant-messaging settings exist.
        /// </summary>
        private double fontSize = 24;
        private FontFamily selectedFontFamily;

        private IList<ColorSelection> colorList = new List<ColorSelection>();
        private ColorSelection currentColor;

        private List<FontAttributes> styleList = new List<FontAttributes>();

        private RelayCommand saveCommand;
        private RelayCommand cancelCommand;

        private FontAttributes currentFontTypeFace;

        public System.Collections.Generic.ICollection<FontFamily> FontFamilies { get { return Fonts.SystemFontFamilies; } }

        public FontFamily SelectedFontFamily
        {
            get
            {
                return this.selectedFontFamily;
            }
            set
            {
                this.selectedFontFamily = value;
                OnPropertyChanged("SelectedFontFamily");

                // The value must be non-null, because ChangeStyleList reads its typefaces.
                this.ChangeStyleList();
            }
        }

        public void ChangeStyleList()
        {
            // Typefaces are sorted by style name, mapped to style/weight string pairs, then passed
            // through Distinct, which depends on how FontAttributes defines equality. For example,
            // Italic entries come before Normal ones.
            this.StyleList = this.selectedFontFamily.FamilyTypefaces.OrderBy(typeface => typeface.Style.ToString()).Select(typeface => new FontAttributes(typeface.Style.ToString(), typeface.Weight.ToString())).Distinct().ToList();
        }

        public List<FontAttributes> StyleList
        {
            get
            {
                // Returns null while no family is chosen, even if the field still holds a list.
                if (this.selectedFontFamily != null)
                {
                    return styleList;
                }
                else
                {
                    return null;
                }
            }
            set
            {
                this.styleList = value;
                OnPropertyChanged("StyleList");
            }
        }

        public double FontSize
        {
            get
            {
                return this.fontSize;
            }
            set
            {
                this.fontSize = value;
                OnPropertyChanged("FontSize");
            }
        }

        public ColorSelection CurrentColor
        {
            get
            {
                return this.currentColor;
            }
            set
            {
                this.currentColor = value;
                OnPropertyChanged("CurrentColor");
            }
        }

        public FontAttributes CurrentFontTypeFace
        {
            get
            {
                return this.currentFontTypeFace;
            }
            set
            {
                // Null assignments are ignored, so a view that clears its selection keeps the
                // previous typeface.
                if (value != null)
                {
                    this.currentFontTypeFace = value;
                    OnPropertyChanged("CurrentFontTypeFace");
                }
            }
        }

        public IList<ColorSelection> ColorList
        {
            get
            {
                return this.colorList;
            }
        }
        public ICommand SaveCommand
        {
            get
            {
                if (saveCommand == null)
                {
                    // Both commands can always execute; each is created on first access and reused
                    // after that.
                    saveCommand = new RelayCommand(param => { return true; }, param => this.Save());
                }
                return saveCommand;
            }
        }

        public ICommand CancelCommand
        {
            get
            {
                if (cancelCommand == null)
                {
                    cancelCommand = new RelayCommand(param => { return true; }, param => this.Cancel());
                }

                return cancelCommand;
            }
        }

        public WindowFontChooserViewModel()
        {
            InitializeColors();

            InstantMessagingData imData = UserConfigManager.InstantMessaging;
            if (imData != null)
            {
                this.SelectedFontFamily = new FontFamily(imData.CurrentFontName);

                ColorSelection color = FindColor(imData.CurrentFontColor);
                // A saved color name that isn't in the palette falls back to the first entry,
                // Black.
                if (color == null)
                {
                    color = this.colorList[0];
                }

                this.CurrentColor = color;

                this.FontSize = imData.CurrentFontSize;

                // The match uses the weight and style strings that Save stored. If nothing
                // matches, CurrentFontTypeFace stays null, and Save then leaves the stored style
                // and weight unchanged.
                foreach (FamilyTypeface typeface in this.selectedFontFamily.FamilyTypefaces)
                {
                    if (typeface.Weight.ToString().Equals(imData.CurrentFontWeight)
                        && typeface.Style.ToString().Equals(imData.CurrentFontStyle))
                    {
                        this.CurrentFontTypeFace = new FontAttributes(typeface.Style.ToString(), typeface.Weight.ToString());
                        break;
                    }
                }
            }
        }

        public void Save()
        {
            if (this.selectedFontFamily != null)
            {
                // Save writes to UserConfigManager.InstantMessaging directly, so that object must
                // exist when Save runs.
                UserConfigManager.InstantMessaging.CurrentFontName = this.selectedFontFamily.ToString();
            }
            if (this.CurrentColor != null)
            {
                UserConfigManager.InstantMessaging.CurrentFontColor = this.CurrentColor.Name;
                UserConfigManager.InstantMessaging.CurrentFontColorValue = this.CurrentColor.Color.ToString();
            }
            // The cast truncates the size, so 12.7 is saved as 12.
            UserConfigManager.InstantMessaging.CurrentFontSize = (int)this.FontSize;

            if (this.CurrentFontTypeFace != null)
            {
                UserConfigManager.InstantMessaging.CurrentFontStyle = this.CurrentFontTypeFace.Style;
                UserConfigManager.InstantMessaging.CurrentFontWeight = this.CurrentFontTypeFace.Weight;
            }
            // Raised after all fields are written, so listeners see the complete new settings.
            UserConfigManager.RaiseFontSettingsUpdatedEvent();
        }


        /// <summary>
        /// Nothing to undo, because edits live only in this view model until Save copies them out.
        /// </summary>
        public void Cancel()
        {
        }

        private void InitializeColors()
        {
            AddColor(Colors.Black, Brushes.Black);
            AddColor(Colors.Red, Brushes.Red);
            AddColor(Colors.Blue, Brushes.Blue);
            AddColor(Colors.Green, Brushes.Green);
            AddColor(Colors.Gray, Brushes.Gray);
            AddColor(Colors.Pink, Brushes.Pink);
            AddColor(Colors.Purple, Brushes.Purple);
            AddColor(Colors.Azure, Brushes.Azure);
            AddColor(Colors.Beige, Brushes.Beige);
            AddColor(Colors.Cyan, Brushes.Cyan);
            AddColor(Colors.Turquoise, Brushes.Turquoise);
            AddColor(Colors.Violet, Brushes.Violet);
            AddColor(Colors.Magenta, Brushes.Magenta);
            AddColor(Colors.Maroon, Brushes.Maroon);
        }

        private void AddColor(Color color, SolidColorBrush brush)
        {
            // Names use the color's invariant-culture ToString, the #AARRGGBB form: Colors.Black
            // becomes "#FF000000". FindColor matches saved names against these strings.
            string colorName = color.ToString(CultureInfo.InvariantCulture);
            colorList.Add(new ColorSelection(colorName, color, brush));
        }

        private ColorSelection FindColor(string name)
        {
            foreach (ColorSelection color in colorList)
            {
                // This is an exact, case-sensitive comparison, and the first matching entry is
                // returned.
                if (color != null && color.Name.Equals(name))
                {
                    return color;
                }
            }
            return null;
        }
    }
}
