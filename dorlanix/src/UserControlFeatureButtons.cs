/*
 * Lays out feature buttons in up to three vertical columns and keeps them in step with feature
 * lists. Initialize must run first: it stores the column count, row limits, the first feature
 * index and whether rows grow to fit, then pads the columns with empty buttons. A "full" list
 * rebuilds every column in column-major order, filling column one to maxRows before starting
 * column two. A "partial" list only refreshes matching buttons that already exist. Lookups scan
 * the three columns in order and return the first match.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Effects;
using System.Windows.Media.Animation;
using System.Windows.Automation;
using System.Windows.Resources;
using System.Windows.Threading;
using Galdevia.UCA.SparkManager;
using dorlanix.Config;
using dorlanix.Log;

namespace dorlanix
{
    public partial class UserControlFeatureButtons : UserControl
    {
        /// <summary>
        /// Number of columns in use, 1 to 3. It is -1 until Initialize runs, and that value makes
        /// every column check fail.
        /// </summary>
        private int columns = -1;
        /// <summary>
        /// Fewest buttons each used column holds; FillDefaultFeatures pads a column with empty
        /// buttons up to this count.
        /// </summary>
        private int minRows = -1;
        /// <summary>
        /// Most buttons per column when a full list is laid out, so a full list shows at most
        /// columns times maxRows features.
        /// </summary>
        private int maxRows = -1;
        private int startIndex = 0;
        /// <summary>
        /// When true, a full list resets maxRows and minRows so that every shown feature fits.
        /// </summary>
        private bool bExtendible = false;

        public UserControlFeatureButtons()
        {
            InitializeComponent();
        }

        public void Initialize(int columns, int minRows, int maxRows, int startIndex, bool bExtendible)
        {
            this.columns = columns;
            this.minRows = minRows;
            this.maxRows = maxRows;
            this.startIndex = startIndex;
            this.bExtendible = bExtendible;
            if (this.columns > 2)
            {
                this.StackPanelButtonsColumnThree.Margin = new Thickness(8, 0, 0, 0);
            }
            this.FillDefaultFeatures();
        }

        /// <summary>
        /// Divides and rounds up, giving the number of rows needed; columns must be positive
        /// because it is the divisor. For 7 features and 3 columns, 7 / 3 is 2, and 2 times 3 is 6,
        /// which is below 7, so the result is 3.
        /// </summary>
        private int GenerateRowSize(int features)
        {
            int r;

            r = features / this.columns;
            while ((r * this.columns) < features)
            {
                r++;
            }
            return r;
        }

        /// <summary>
        /// Pads each used column with empty buttons until it holds minRows; a column already that
        /// long is left alone. Every button after the first in a column gets a top margin of 3.
        /// </summary>
        private void FillDefaultFeatures()
        {
            while ((this.columns > 0) && (this.StackPanelButtonsColumnOne.Children.Count < this.minRows))
            {
                UserControlFeatureButton ufb = new UserControlFeatureButton();
                if (this.StackPanelButtonsColumnOne.Children.Count > 0)
                {
                    ufb.Margin = new Thickness(0, 3, 0, 0);
                }
                this.StackPanelButtonsColumnOne.Children.Add(ufb);
            }

            while ((this.columns > 1) && (this.StackPanelButtonsColumnTwo.Children.Count < this.minRows))
            {
                UserControlFeatureButton ufb = new UserControlFeatureButton();
                if (this.StackPanelButtonsColumnTwo.Children.Count > 0)
                {
                    ufb.Margin = new Thickness(0, 3, 0, 0);
                }
                this.StackPanelButtonsColumnTwo.Children.Add(ufb);
            }

            while ((this.columns > 2) && (this.StackPanelButtonsColumnThree.Children.Count < this.minRows))
            {
                UserControlFeatureButton ufb = new UserControlFeatureButton();
                if (this.StackPanelButtonsColumnThree.Children.Count > 0)
                {
                    ufb.Margin = new Thickness(0, 3, 0, 0);
                }
                this.StackPanelButtonsColumnThree.Children.Add(ufb);
            }
        }

        /// <summary>
        /// Removes all buttons, then refills each used column with minRows empty buttons, so the
        /// grid keeps its minimum size.
        /// </summary>
        public void ClearFeatureButtons()
        {
            if (this.StackPanelButtonsColumnOne.Children.Count > 0)
            {
                this.StackPanelButtonsColumnOne.Children.Clear();
            }
            if (this.StackPanelButtonsColumnTwo.Children.Count > 0)
            {
                this.StackPanelButtonsColumnTwo.Children.Clear();
            }
            if (this.StackPanelButtonsColumnThree.Children.Count > 0)
            {
                this.StackPanelButtonsColumnThree.Children.Clear();
            }
            this.FillDefaultFeatures();
        }

        /// <summary>
        /// Every child of the panel must be a UserControlFeatureButton, or the foreach cast throws.
        /// Returns the first button whose fnu equals the argument, or null.
        /// </summary>
        UserControlFeatureButton GetFeatureButton(string fnu, StackPanel stackPanel)
        {
            foreach (UserControlFeatureButton ufb in stackPanel.Children)
            {
                if (ufb.GetFnu() == fnu)
                {
                    return ufb;
                }
            }
            return null;
        }

        /// <summary>
        /// Searches column one, then two, then three, so when the same fnu appears in several
        /// columns the match from the earliest column is returned.
        /// </summary>
        public UserControlFeatureButton GetFeatureButton(string fnu)
        {
            UserControlFeatureButton ufb = null;
            ufb = GetFeatureButton(fnu, this.StackPanelButtonsColumnOne);
            if (ufb == null)
            {
                ufb = GetFeatureButton(fnu, this.StackPanelButtonsColumnTwo);
                if (ufb == null)
                {
                    ufb = GetFeatureButton(fnu, this.StackPanelButtonsColumnThree);
                }
            }
            return ufb;
        }

        /// <summary>
        /// Scans the columns in order and returns the first team button that holds call info for
        /// the given call id, or null if none does.
        /// </summary>
        public UserControlFeatureButton GetTeamButtonByCallId(string callId)
        {
            foreach (UserControlFeatureButton ufb in this.StackPanelButtonsColumnOne.Children)
            {
                if (ufb.GetFnu().Equals("team") && (ufb.GetCallInfo(callId) != null))
                {
                    return ufb;
                }
            }
            foreach (UserControlFeatureButton ufb in this.StackPanelButtonsColumnTwo.Children)
            {
                if (ufb.GetFnu().Equals("team") && (ufb.GetCallInfo(callId) != null))
                {
                    return ufb;
                }
            }
            foreach (UserControlFeatureButton ufb in this.StackPanelButtonsColumnThree.Children)
            {
                if (ufb.GetFnu().Equals("team") && (ufb.GetCallInfo(callId) != null))
                {
                    return ufb;
                }
            }
            return null;
        }

        /// <summary>
        /// Updates at most one button in this panel. When the feature names a location, the
        /// button's location must match too. Without a location, busy-indicator and
        /// enhanced-call-forwarding features are skipped, and any other feature updates the first
        /// button with the same fnu.
        /// </summary>
        void UpdateFeatureButton(ASTFeature feature, StackPanel stackPanel)
        {
            foreach (UserControlFeatureButton ufb in stackPanel.Children)
            {
                if (feature.fnu == ufb.GetFnu())
                {
                    if (feature.locationSpecified)
                    {
                        if (feature.location == ufb.GetLocation())
                        {
                            ufb.UpdateData(feature);
                            break;
                        }
                    }
                    else
                    {
                        if ((!feature.fnu.Equals("busy-indicator")) &&
                            (!feature.fnu.Equals("enhanced-call-forwarding")))
                        {
                            ufb.UpdateData(feature);
                            break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Applies the personalized label first, then visits all three columns, so up to three
        /// buttons, one per column, can be updated.
        /// </summary>
        public void UpdateFeatureButton(ASTFeature feature)
        {
            AdminConfig.FeatureLabels.ApplyPersonalizedLabel(feature);
            UpdateFeatureButton(feature, this.StackPanelButtonsColumnOne);
            UpdateFeatureButton(feature, this.StackPanelButtonsColumnTwo);
            UpdateFeatureButton(feature, this.StackPanelButtonsColumnThree);
        }

        /// <summary>
        /// A list that is null, has no features, or has a state other than "full" or "partial"
        /// changes nothing.
        /// </summary>
        public void UpdateFeatureButtons(ASTFeatureList list)
        {
            if (list == null)
            {
                return;
            }

            if (list.feature != null)
            {
                ASTFeature[] features = list.feature;
                AdminConfig.FeatureLabels.ApplyPersonalizedLabels(features);
                if (list.state == "full")
                {
                    this.StackPanelButtonsColumnOne.Children.Clear();
                    this.StackPanelButtonsColumnTwo.Children.Clear();
                    this.StackPanelButtonsColumnThree.Children.Clear();

                    // For example, with 10 features, startIndex 2 and 3 columns, 8 features are
                    // shown and maxRows becomes 3. Columns one and two get 3 buttons each and
                    // column three gets 2.
                    if (bExtendible)
                    {
                        this.maxRows = GenerateRowSize(features.Length - this.startIndex);
                        this.minRows = this.maxRows;
                    }

                    // Each feature goes to the first used column that still has room under
                    // maxRows; once every column is full, the remaining features are not shown.
                    for (int i = this.startIndex; i < features.Length; i++)
                    {
                        if ((this.columns > 0) && (this.StackPanelButtonsColumnOne.Children.Count < this.maxRows))
                        {
                            UserControlFeatureButton ufb = new UserControlFeatureButton();
                            ufb.UpdateData(features[i]);
                            if (this.StackPanelButtonsColumnOne.Children.Count > 0)
                            {
                                ufb.Margin = new Thickness(0, 3, 0, 0);
                            }
                            this.StackPanelButtonsColumnOne.Children.Add(ufb);
                        }
                        else if ((this.columns > 1) && (this.StackPanelButtonsColumnTwo.Children.Count < this.maxRows))
                        {
                            UserControlFeatureButton ufb = new UserControlFeatureButton();
                            ufb.UpdateData(features[i]);
                            if (this.StackPanelButtonsColumnTwo.Children.Count > 0)
                            {
                                ufb.Margin = new Thickness(0, 3, 0, 0);
                            }
                            this.StackPanelButtonsColumnTwo.Children.Add(ufb);
                        }
                        else if ((this.columns > 2) && (this.StackPanelButtonsColumnThree.Children.Count < this.maxRows))
                        {
                            UserControlFeatureButton ufb = new UserControlFeatureButton();
                            ufb.UpdateData(features[i]);
                            if (this.StackPanelButtonsColumnThree.Children.Count > 0)
                            {
                                ufb.Margin = new Thickness(0, 3, 0, 0);
                            }
                            this.StackPanelButtonsColumnThree.Children.Add(ufb);
                        }
                    }

                    // Pads any column left short, such as the third column in the example above,
                    // with empty buttons up to minRows.
                    this.FillDefaultFeatures();
                    return;
                }

                if (list.state == "partial")
                {
                    // Partial updates never add or remove buttons; a feature with no matching
                    // button is ignored.
                    for (int i = 0; i < features.Length; i++)
                    {
                        UpdateFeatureButton(features[i]);
                    }
                }
            }
        }
    }

}
