/*
 * Hosts the dial pad and two panels of feature buttons: a main panel and an expanded panel that
 * can be shown or hidden. Feature lists arrive through UpdateFeatureButtons, which first
 * reconciles their positions against featureList, a cache of the features seen since the last
 * clear, and then passes the same list to both panels. Lookups search the main panel before the
 * expanded one. Keyboard input is turned into number pad presses, and a shared shift flag chooses
 * pound or asterisk for 3 and 8. The expanded panel's size and visibility and the docking state
 * are restored on load and saved on unload.
 */
#region Using Directives

using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Galdevia.UCA.SparkManager;
using Button = Galdevia.UCA.SparkManager.Button;

#endregion

namespace dorlanix
{
    /// <summary>
    /// User control hosting the dial pad and the feature buttons.
    /// </summary>
    public partial class UserControlDialpad : UserControl
    {
        #region Private Members

        /// <summary>
        /// Supplied by the host; used to read this control's dock content on unload, to float the
        /// control and to drag it.
        /// </summary>
        private Docking.DockManager dockManager = null;

        /// <summary>
        /// Cache of features reconciled by CheckPositions, holding the same objects as the incoming
        /// lists; it stays null until the first update, and ClearFeatureButtons empties it.
        /// </summary>
        private List<ASTFeature> featureList;

        #endregion

        #region Constructor

        public UserControlDialpad(Docking.DockManager dockManager)
        {
            // Required by designer.
            this.InitializeComponent();
            this.dockManager = dockManager;
            // The two panels are set up with different Initialize arguments; from here on, every
            // update, clear and lookup goes to both of them.
            this.FeatureButtons.Initialize(2, 8, 8, 0, false);
            this.FeatureButtonsExpanded.Initialize(3, -1, -1, 16, true);
        }

        #endregion

        #region Event Handlers
        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            // Restore expanded features size and visibility from last run.
            this.Resizer.Height = Config.UserConfigManager.Dialpad.ExpandedFeaturesSize_height;
            // Assigning the property calls ShowExpandedFeatures, so the panel visibility and the
            // chevron style are set together. Only the height is read back here, although Unloaded
            // also saves the width.
            this.AreExpandedFeaturesShown = Config.UserConfigManager.Dialpad.ExpandedFeaturesVisible;
        }

        private void UserControl_Unloaded(object sender, RoutedEventArgs e)
        {
            // Save window size and position for next run.
            Config.UserConfigManager.Dialpad.ExpandedFeaturesSize_height = this.Resizer.Height;
            Config.UserConfigManager.Dialpad.ExpandedFeaturesSize_width = this.Resizer.Width;
            Config.UserConfigManager.Dialpad.ExpandedFeaturesVisible = this.AreExpandedFeaturesShown;

            // Visibility, float location and dock position come from the dock manager's content
            // for this control, not from the control itself.
            Docking.DockContent content = this.dockManager.GetContent(this);
            Config.UserConfigManager.Dialpad.Visible = content.IsShown;
            Config.UserConfigManager.Dialpad.FloatLocation_x = content.FloatLocation.X;
            Config.UserConfigManager.Dialpad.FloatLocation_y = content.FloatLocation.Y;
            Config.UserConfigManager.DialpadDockPosition = content.Position;
        }
        #endregion

        #region Public Functions
        // Gets the UserControlFeatureButton control by callId.
        public UserControlFeatureButton GetTeamButtonByCallId(string callId)
        {
            // The main panel is searched first and the expanded panel only when the main one finds
            // nothing; null comes back when neither has the call.
            UserControlFeatureButton featureControl = null;
            featureControl = this.FeatureButtons.GetTeamButtonByCallId(callId);
            if (featureControl == null)
            {
                featureControl = this.FeatureButtonsExpanded.GetTeamButtonByCallId(callId);
            }

            return featureControl;
        }


        // Update the specified feature button.
        public void UpdateFeatureButton(ASTFeature feature)
        {
            this.FeatureButtons.UpdateFeatureButton(feature);
            this.FeatureButtonsExpanded.UpdateFeatureButton(feature);
        }
        #endregion

        #region Private Functions
        /// <summary>
        /// Gives every incoming feature a place relative to the cached featureList and sorts
        /// list.feature by it. Features with no saved match are appended to featureList. Features
        /// at location -1 get temporary locations above the highest known one, which puts them at
        /// the end of the sort in their incoming order; those temporary values are then reset to
        /// -1.
        /// </summary>
        private void CheckPositions(ASTFeatureList list)
        {
            // Compile a list of features based on locations in redundant lists. 
            if (featureList == null || featureList.Count == 0)
            {
                // ToList copies the array but keeps the same feature objects, so location changes
                // made below also show in featureList.
                featureList = list.feature.ToList();
            }
            
            // Add missing features to featureList        
            int index;
            foreach (ASTFeature feature in list.feature)
            {
                index = FindSavedFeature(feature);
                // Only features with no saved match are appended; right after a fresh seed every
                // feature matches itself or an earlier entry, so nothing is added twice.
                if (index == -1)
                    featureList.Add(feature);
            }

            // Set new location for newly added features
            int maxLocation = featureList.Count == 0 ? -1 : featureList.Max(f => f.location);
            int nextLocation;
            nextLocation = maxLocation + 1;
            foreach (ASTFeature feature in list.feature)
            {
                if (feature.location == -1)
                {
                    feature.location = nextLocation;
                    nextLocation++;
                }
            }

            // reorder based on newly added features.
            list.feature = list.feature.OrderBy(f => f.location).ToArray();

            // Zero out any locations outside of what have been defined.
            foreach (ASTFeature feature in list.feature)
            {
                // Before the temporary numbering every location was at most maxLocation, so only
                // the temporary values exceed it; this returns just those features to -1 after
                // they have been placed last.
                if (feature.location > maxLocation)
                    feature.location = -1;
            }
        }

        /// <summary>
        /// Checks the featureList if this feature has already been specified based on 
        /// fnu, location, and attributes (depending on feature)
        /// </summary>
        /// <param name="updatedFeature"></param>
        /// <returns>Returns the index if a match is found.  Otherwise -1.</returns>
        private int FindSavedFeature(ASTFeature updatedFeature)
        {
            // Returns the index of the first saved feature that matches, checked in featureList
            // order. A feature with featureSource 2 matches on location and address alone.
            // Otherwise fnu and location must be equal, and when both attribute lists are present
            // they must agree name by name and value by value in the same order. Certain fnu
            // values need the extra checks below, and a failed extra check moves on to the next
            // saved entry.
            bool match;
            for (int i = 0; i < featureList.Count(); i++)
            {
                ASTFeature savedFeature = featureList[i];

                if (updatedFeature.featureSource == 2 &&  //galdevia directory 
                    savedFeature.location == updatedFeature.location &&
                    savedFeature.address == updatedFeature.address)
                {                  
                        return i;
                }

                //loc, fnu, attributes
                if (savedFeature.fnu == updatedFeature.fnu  &&
                    savedFeature.location == updatedFeature.location)
                {
                    match = true;
                    // Attributes for most features for the same match...
                    if (savedFeature.attributeList != null && updatedFeature.attributeList != null)
                    {
                        // If either attribute list is null the comparison is skipped and the
                        // feature stays a candidate; unequal counts reject it.
                        int attributes = savedFeature.attributeList.Count();
                        if (attributes == updatedFeature.attributeList.Count())
                        {
                            for (int j = 0; j < attributes; j++)
                            {
                                if (savedFeature.attributeList[j].name == updatedFeature.attributeList[j].name)
                                {
                                    if (savedFeature.attributeList[j].value != updatedFeature.attributeList[j].value)
                                    {
                                        match = false;
                                        break;

                                    }
                                }
                                else
                                {
                                    match = false;
                                    break;
                                }
                            }
                        }
                        else
                        {
                            match = false;
                        }
                        if (!match)
                        {
                            continue;
                        }
                    }
                    // Intercom features also need the same group and dial code attributes; a
                    // missing attribute reads as an empty string, so two features that both lack
                    // it still match.
                    if (updatedFeature.fnu == "auto-intercom" || updatedFeature.fnu == "auto-icom")
                    {
                        string savedGroup = GetAttributeValue(savedFeature, "galdevia-cm-group");
                        string updatedGroup = GetAttributeValue(updatedFeature, "galdevia-cm-group");
                        string savedDialcode = GetAttributeValue(savedFeature, "galdevia-cm-dial-code");
                        string updatedDialcode = GetAttributeValue(updatedFeature, "galdevia-cm-dial-code");
                        if (savedGroup == updatedGroup && savedDialcode == updatedDialcode)
                        {
                            return i;
                        }
                    }
                    else if (updatedFeature.fnu == "call-forwarding-all" ||
                             updatedFeature.fnu == "call-forwarding-busy-no-answer" ||
                             updatedFeature.fnu == "sac")
                    {
                        // An empty updated address accepts any saved address; otherwise the two
                        // addresses must be equal, so a null address matches only a saved null.
                        if (updatedFeature.address !="")
                        {
                            if (updatedFeature.address == savedFeature.address)
                            {
                                return i;
                            }                            
                        }
                        else
                        {
                            return i;
                        }
                               
                    }
                    else if (updatedFeature.fnu == "dial-intercom" ||
                             updatedFeature.fnu == "dial-icom" ||
                             updatedFeature.fnu == "hunt-group-busy-position")
                    {                        
                        // These features match only within the same group attribute.
                        string savedGroup = GetAttributeValue(savedFeature,"galdevia-cm-group");
                        string updatedGroup = GetAttributeValue(updatedFeature, "galdevia-cm-group");
                        if (savedGroup == updatedGroup)
                        {
                            return i;
                        }

                    }
                    else
                    {
                        // Any other fnu matches on fnu, location and attributes alone.
                        return i;
                    }
                }
            }

            return -1;
        }

        private string GetAttributeValue(ASTFeature feature,string name)
        {
            // Returns an empty string for a null feature, a null attribute list or a missing name;
            // when names repeat, the first one wins.
            if (feature == null || feature.attributeList == null) return string.Empty;
            ASTFeatureAttribute attribute = feature.attributeList.FirstOrDefault(a => a.name == name);
            if (attribute != null)
            {
                return attribute.value;
            }

            return string.Empty;
        }

        public void UpdateFeatureButtons(ASTFeatureList list)
        {
            // Positions are reconciled before either panel sees the list, so both panels get the
            // same order; a null list or null feature array skips that step but is still passed to
            // both panels.
            if (list != null && list.feature != null)
            {
                CheckPositions(list);
            }
            this.FeatureButtons.UpdateFeatureButtons(list);
            this.FeatureButtonsExpanded.UpdateFeatureButtons(list);
            if (list != null && list.state == "full" && list.feature != null)
            {
                // For a list whose state is full, 17 or more features show the expand button and
                // leave the panel as it was, while 16 or fewer hide the panel, save that choice
                // and collapse the button. Lists in any other state change none of this.
                if (list.feature.Length > 16)
                {
                    this.ButtonExpand.Visibility = Visibility.Visible;
                }
                else
                {
                    this.AreExpandedFeaturesShown = false;
                    Config.UserConfigManager.Dialpad.ExpandedFeaturesVisible = this.AreExpandedFeaturesShown;
                    this.ButtonExpand.Visibility = Visibility.Collapsed;
                    this.ShowExpandedFeatures(this.AreExpandedFeaturesShown);
                }
            }
        }

        // Gets the SAC topmost feature button.
        public UserControlFeatureButton GetSACFeatureButton()
        {
            // Lookup order is sac, then send-calls in the main panel, then the same two names in
            // the expanded panel; null if none exists.
            UserControlFeatureButton featureControl = null;
            featureControl = this.FeatureButtons.GetFeatureButton("sac");
            if (featureControl == null)
            {
                featureControl = this.FeatureButtons.GetFeatureButton("send-calls");
            }
            if (featureControl == null)
            {
                featureControl = this.FeatureButtonsExpanded.GetFeatureButton("sac");
            }
            if (featureControl == null)
            {
                featureControl = this.FeatureButtonsExpanded.GetFeatureButton("send-calls");
            }

            return featureControl;
        }

        //clears tbe feature buttons and empties featureList
        public void ClearFeatureButtons()
        {
            // Emptying featureList makes the next CheckPositions reseed it from the incoming list
            // instead of merging into it.
            this.FeatureButtons.ClearFeatureButtons();
            this.FeatureButtonsExpanded.ClearFeatureButtons();
            if (!(featureList == null))
                featureList.Clear();
        }

        private void ButtonHelp_Click(object sender, RoutedEventArgs e)
        {
            Help.Content.Open(Help.ID.Window_Dialpad);
        }

        private void ButtonExpand_Click(object sender, RoutedEventArgs e)
        {
            this.ShowExpandedFeatures(!this.AreExpandedFeaturesShown);
        }
        #endregion

        #region Private Functions
        /// <summary>
        /// The style is set by resource reference, so the chevron is looked up by resource key and
        /// follows later changes to that resource.
        /// </summary>
        private void ShowExpandedFeatures(bool show)
        {
            if (!show)
            {
                this.StackPanelFeaturesExpanded.Visibility = Visibility.Collapsed;
                this.ButtonExpand.SetResourceReference(System.Windows.FrameworkElement.StyleProperty, "ButtonChevronOpenStyle");
            }
            else
            {
                this.StackPanelFeaturesExpanded.Visibility = Visibility.Visible;
                this.ButtonExpand.SetResourceReference(System.Windows.FrameworkElement.StyleProperty, "ButtonChevronCloseStyle"); 
            }
        }

        private bool AreExpandedFeaturesShown 
        {
            // The expanded panel's visibility is the only stored state; the setter just delegates
            // to ShowExpandedFeatures.
            get { return (this.StackPanelFeaturesExpanded.Visibility == Visibility.Visible) ? true : false; }
            set { this.ShowExpandedFeatures(value); }
        }

        private void MenuItemClose_Click(object sender, RoutedEventArgs e)
        {
            // The close menu item and the close button both hide the dialpad through the launch
            // pad, and do nothing when no launch pad instance exists.
            if (WindowLaunchPad.GetInstance() != null)
            {
                WindowLaunchPad.GetInstance().ShowDialpadWindow(false);
            }
        }

        private void ButtonUndock_Click(object sender, RoutedEventArgs e)
        {
            this.dockManager.Dock(this, Docking.DockPosition.FLOAT);
        }

        private void ButtonClose_Click(object sender, RoutedEventArgs e)
        {
            if (WindowLaunchPad.GetInstance() != null)
            {
                WindowLaunchPad.GetInstance().ShowDialpadWindow(false);
            }
        }

        /// <summary>
        /// F1 opens the same help page as the help button. Digit keys on the main row and on the
        /// numeric keypad press the matching pad button, with shift turning 3 into pound and 8 into
        /// asterisk. The shift flag is shared through WindowLaunchPad and kept current by the shift
        /// cases here and in KeyUp. Keys not listed are left unhandled.
        /// </summary>
        private void UserControl_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.F1)
            {
                Help.Content.Open(Help.ID.Window_Dialpad);
                e.Handled = true;
                return;
            }

            switch (e.Key)
            {
                // Handle DTMF input.
                #region Numberpad
                case Key.D0:
                case Key.NumPad0:
                    this.Numberpad.PressButton(Button.TYPE.NUM_0);
                    e.Handled = true;
                    break;

                case Key.D1:
                case Key.NumPad1:
                    this.Numberpad.PressButton(Button.TYPE.NUM_1);
                    e.Handled = true;
                    break;

                case Key.D2:
                case Key.NumPad2:
                    this.Numberpad.PressButton(Button.TYPE.NUM_2);
                    e.Handled = true;
                    break;

                case Key.D3:
                case Key.NumPad3:
                    if (WindowLaunchPad.ShiftKeyIsDown)
                    {
                        this.Numberpad.PressButton(Button.TYPE.NUM_POUND);
                    }
                    else
                    {
                        this.Numberpad.PressButton(Button.TYPE.NUM_3);
                    }
                    e.Handled = true;
                    break;

                case Key.D4:
                case Key.NumPad4:
                    this.Numberpad.PressButton(Button.TYPE.NUM_4);
                    e.Handled = true;
                    break;

                case Key.D5:
                case Key.NumPad5:
                    this.Numberpad.PressButton(Button.TYPE.NUM_5);
                    e.Handled = true;
                    break;

                case Key.D6:
                case Key.NumPad6:
                    this.Numberpad.PressButton(Button.TYPE.NUM_6);
                    e.Handled = true;
                    break;

                case Key.D7:
                case Key.NumPad7:
                    this.Numberpad.PressButton(Button.TYPE.NUM_7);
                    e.Handled = true;
                    break;

                case Key.D8:
                case Key.NumPad8:
                    if (WindowLaunchPad.ShiftKeyIsDown)
                    {
                        this.Numberpad.PressButton(Button.TYPE.NUM_ASTERISK);
                    }
                    else
                    {
                        this.Numberpad.PressButton(Button.TYPE.NUM_8);
                    }
                    e.Handled = true;
                    break;

                case Key.D9:
                case Key.NumPad9:
                    this.Numberpad.PressButton(Button.TYPE.NUM_9);
                    e.Handled = true;
                    break;

                // Multiply gives asterisk without needing shift.
                case Key.Multiply:
                    this.Numberpad.PressButton(Button.TYPE.NUM_ASTERISK);
                    e.Handled = true;
                    break;
                #endregion

                case Key.LeftShift:
                case Key.RightShift:
                    WindowLaunchPad.ShiftKeyIsDown = e.IsDown;
                    e.Handled = true;
                    break;
            }
        }

        /// <summary>
        /// Clears the shared shift flag on release, since IsDown is false then, and marks every
        /// key-up as handled, not only shift.
        /// </summary>
        private void UserControl_KeyUp(object sender, KeyEventArgs e)
        {
            switch (e.Key)
            {
                case Key.LeftShift:
                case Key.RightShift:
                    WindowLaunchPad.ShiftKeyIsDown = e.IsDown;
                    break;
            }
            e.Handled = true;
        }

        /// <summary>
        /// Focus is taken first so the key handlers above receive input; the click point is
        /// converted to screen coordinates before it is passed to the dock manager's Drag.
        /// </summary>
        private void UserControl_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // bring the focus to this content
            if (!this.IsKeyboardFocused && !this.IsKeyboardFocusWithin)
            {
                this.Focus();
            }

            this.dockManager.Drag(this, this.PointToScreen(e.GetPosition(this)));
        }
        #endregion
    }
}
