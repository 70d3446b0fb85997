/*
 * Shows one telephony feature as a button with a green LED and keeps it in step with feature data
 * pushed into UpdateData. UpdateData stores the feature object, picks the button text, drives
 * call-pickup and team-call notifications, and then sets the LED to steady, flashing or hidden
 * from the feature's state. A click is routed by feature name: team show-screen buttons build a
 * fixed attribute array and may open a pickup window, busy-indicator buttons dial the first
 * attribute value, and the rest go through InvokeFeature, which toggles the state, gathers
 * required attributes and hands the feature to the engine. Two static lists, shared by every
 * instance, record team-button calls whose toast is delayed and calls whose alert is active. A
 * per-instance one-shot timer adds the delayed toast on the UI thread. The click paths read
 * featureData without a null check, so UpdateData must first run with a non-null feature; until
 * then the button stays disabled.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Timers;

using Galdevia.UCA.SparkManager;

using dorlanix.Log;
using dorlanix.Config;
using dorlanix.Info;
using dorlanix.ViewModel;


namespace dorlanix
{
    /// <summary>
    /// Interaction logic for UserControlFeatureButton.xaml
    /// </summary>
    public partial class UserControlFeatureButton : UserControl
    {
        #region members

        // Timeout passed to the SAC override confirmation dialog.
        private const int overrideTimer = 9000;

        /// <summary>
        /// Stores the data of the visual button.
        /// </summary>
        private ASTFeature featureData;


        /// <summary>
        /// Timer for delayed team button toast alert.
        /// </summary>
        private System.Timers.Timer teamButtonToastTimer;

        /// <summary>
        /// Stores the team-button call that had the delayed ringer in effect.
        /// </summary>
        static List<string> delayedTeamButtonCalls = new List<string>();

        /// <summary>
        /// Stores the team-button calls whose alert is active.
        /// </summary>
        static List<string> activeTeamButtonCalls = new List<string>();

        #endregion


        /// <summary>
        /// Initializes a new instance of the <see cref="UserControlFeatureButton"/> class.
        /// </summary>
        public UserControlFeatureButton()
        {
            // Builds the XAML-defined children, including FeatureButton, which the next lines and
            // every later method rely on.
            InitializeComponent();

            // Indicate that the feature is not ready.
            FeatureButton.IsEnabled = false;
            // The dimmed, disabled look lasts until UpdateData receives a non-null feature, which
            // sets opacity back to 1 and enables the button.
            this.Opacity = .7;

            // The timer is created with no interval and no Elapsed handler; UpdateData sets both
            // before RestartTeamButtonToastTimer starts it.
            teamButtonToastTimer = new System.Timers.Timer();
        }
        

        /// <summary>
        /// Gets the call info corresponding to the given call id. This checks both call appearance buttons and feature buttons that are
        /// in the call view.
        /// </summary>
        /// <param name="callId">Call identifier.</param>
        /// <returns>The call info for call identified by <paramref name="callId"/>. Null if there is no match in the mapping.</returns>
        public FeatureCallInfo GetCallInfo(string callId)
        {
            
            // Linear scan of the stored call list, where the first entry whose call_id equals
            // callId wins; with no data yet, a null list or an empty list the method falls through
            // to null.
            if ((featureData != null) && (featureData.callInfoList != null) && featureData.callInfoList.Length > 0)
            {
                foreach (FeatureCallInfo callInfo in featureData.callInfoList)
                {
                    if (callInfo.call_id.Equals(callId))
                    {
                        return callInfo;
                    }
                }
            }
            return null;
        }
        

        /// <summary>
        /// Updates the visual element with its data.
        /// </summary>
        /// <param name="feature">Feature containing the new information.</param>
        public void UpdateData(ASTFeature feature)
        {
            // A null update is ignored, so the previously stored feature, label and LED stay as
            // they were.
            if (feature == null)
            {
                return;
            }

            // The caller's object is kept by reference, so featureData and feature are the same
            // object below; writes to feature.state or feature.callInfoList change the stored data
            // and what the LED step at the end reads.
            this.featureData = feature;

            // Indicate that the feature is ready.
            FeatureButton.IsEnabled = true;
            this.Opacity = 1;
            
            // team button: holds back the LED flash while the ringer delay is in effect
            bool delayFlash = false;

            
            // An empty feature name is forwarded to both view models just like the forwarding and
            // team features, and both view models get the data whichever of the three names
            // matched.
            if ((featureData.fnu == "enhanced-call-forwarding") || (featureData.fnu == "team") || (featureData.fnu == string.Empty))
            {
                // Call Forwarding & Team
                WindowEnhancedCallForwardViewModel.UpdateFeatureData(featureData);
                WindowTeamPickupViewModel.UpdateFeatureData(featureData);

            } // call pickup
            else if ((featureData.fnu == "call-pickup") || (featureData.fnu == "call-pkup"))
            {
                // Only the "alerting" and "off" states act on call pickup here; any other state
                // goes on to the label and LED steps only.
                if (featureData.state == "alerting")
                {
                    // When the "enhanced" attribute is "display" and the server sent no call list,
                    // a one-entry list is built from the caller and called attributes, with
                    // missing ones set to empty strings, so the check below finds a call to show.
                    string enhanced = GetAttributeValue("enhanced"); 
                    if ((enhanced != null) && (enhanced == "display"))
                    {
                        if ((featureData.callInfoList == null) || (featureData.callInfoList.Length == 0))
                        {
                            //create a callInfo
                            FeatureCallInfo callInfo = new FeatureCallInfo();
                            callInfo.calling_name = GetAttributeValue("calling_name") ?? string.Empty;
                            callInfo.calling_num = GetAttributeValue("calling_num") ?? string.Empty;
                            callInfo.called_name = GetAttributeValue("called_name") ?? string.Empty;
                            callInfo.called_num = GetAttributeValue("called_num") ?? string.Empty;
                            featureData.callInfoList = new FeatureCallInfo[] { callInfo };
                        }
                    }

                    // Both pickup spellings reach this point, but only "call-pickup" gets a
                    // quick-tray appearance; "call-pkup" can only get the toast.
                    if ((featureData.callInfoList != null) && (featureData.callInfoList.Length > 0))
                    {
                        if (featureData.fnu == "call-pickup")
                        {
                            // Only add Call Pickup on the Quick Tray.
                            WindowLaunchPad.GetInstance().CreateCallPickupAppearance(featureData);
                        }

                        // The popup setting gates only the toast, not the tray appearance added
                        // just above.
                        if (WindowLaunchPad.SparkConfig.EnablePopupAlerts)
                        {
                            WindowLaunchPad.ToastWindowsManager.AddCallPickupNotification(featureData);
                        }
                    }
                }
                else if (featureData.state == "off")
                {
                    // On "off" the tray appearance is removed only for "call-pickup", while the
                    // pickup toast is removed for both spellings without checking the popup
                    // setting.
                    if (featureData.fnu == "call-pickup")
                    {
                        WindowLaunchPad.GetInstance().RemoveCallPickupAppearance();
                    }
                    WindowLaunchPad.ToastWindowsManager.RemoveCallPickupNotification(); 
                }
            }

            // team button
            if ((featureData.fnu == "team") && (featureData.type == "show-screen"))
            {


                // A non-empty team label replaces the content, except in login mode 2, where it is
                // written only if the current content is empty, so a label set earlier is kept.
                if (featureData.label != string.Empty)
                {
                    if ((Configuration.Instance.LoginMode != 2) || (string.IsNullOrEmpty(FeatureButton.Content.ToString())))
                        FeatureButton.Content = featureData.label;
                }
                else
                {
                    // With no label the text comes from a resource format filled with the team
                    // address.
                    string format = Utility.GetResourceString("String_ButtonFeatureTeam");
                    FeatureButton.Content = string.Format(format, featureData.address);
                }
                
                
                // A slow or fast ring turns the state into "flash", which the LED step at the end
                // honours unless delayFlash is set below.
                if ((featureData.ringState == RingingState.TYPE.SLOW) || (featureData.ringState == RingingState.TYPE.FAST))
                {
                    feature.state = "flash";
                    WindowTeamPickupViewModel.GetInstance();

                    

                    // Unlike call pickup, a team call gets the synthesized single-entry call list
                    // whenever no list came, whatever the "enhanced" attribute says.
                    if ((featureData.callInfoList == null) || (featureData.callInfoList.Length == 0))
                    {
                        //create a callInfo
                        FeatureCallInfo callInfo = new FeatureCallInfo();
                        callInfo.calling_name = GetAttributeValue("calling_name") ?? string.Empty;
                        callInfo.calling_num = GetAttributeValue("calling_num") ?? string.Empty;
                        callInfo.called_name = GetAttributeValue("called_name") ?? string.Empty;
                        callInfo.called_num = GetAttributeValue("called_num") ?? string.Empty;
                        featureData.callInfoList = new FeatureCallInfo[] { callInfo };
                    }

                    // After the step above the list is non-empty, so in effect this branch only
                    // requires a SIP endpoint.
                    if ((featureData.callInfoList != null) && (featureData.callInfoList.Length > 0) && EndpointManager.UsingSIP)
                    {
                        if (WindowLaunchPad.SparkConfig.EnablePopupAlerts)
                        {
                           
                            // Ringer mode comes from the launch pad's ringer list matched on
                            // address and button location, defaulting to ON when there is no
                            // match.
                            RingerMode.TYPE ringerMode = this.GetFeatureRingerMode(featureData);
                            bool parseResult = false;
                            int delayDuration = -1;
                            string delayedRinger = GetAttributeValue("delayedRinger");
                            // TryParse sets delayDuration to 0 on failure, so the -1 start value
                            // never survives; for example "5" gives true and 5, while a missing or
                            // non-numeric attribute gives false and 0.
                            parseResult = Int32.TryParse(delayedRinger, out delayDuration);

                            if (ringerMode == RingerMode.TYPE.DELAY)
                            {
                                // In DELAY mode the flash is held back for a positive or
                                // unparsable delay. It is let through again if any call in the
                                // delayed list is also in the active list, meaning its timer
                                // already fired; for example delayed [A] and active [A] give a
                                // flashing LED. A parsed delay of 0 or less leaves delayFlash
                                // false.
                                if ((delayDuration > 0) || (!parseResult))
                                {
                                    // Hold back the LED flash while the ringer delay is in effect.
                                    delayFlash = true;

                                    // Calls whose delay has already expired flash again.
                                    foreach (String callId in delayedTeamButtonCalls)
                                    {
                                        if (activeTeamButtonCalls.Contains(callId))
                                        {
                                            delayFlash = false;
                                        }
                                    }
                                }
                                // Only a parsed, positive delay schedules toasts; the debug lines
                                // dump the delayed list before it changes.
                                if (parseResult && delayDuration > 0)
                                {
                                    DorlaNixLogger.LoggerInstance.LogDebug("delayedTeamButtonCalls:");
                                    foreach (String callId in delayedTeamButtonCalls)
                                    {
                                        DorlaNixLogger.LoggerInstance.LogDebug("{0}", callId);
                                    }
                                    foreach (FeatureCallInfo callInfo in featureData.callInfoList)
                                    {
                                        // A call alerting with "yes" that is not yet delayed is
                                        // recorded once, and the timer interval becomes the delay
                                        // in milliseconds, e.g. "5" gives 5000. Restarting the
                                        // timer for each new call means any earlier pending call
                                        // fires together with the newest one.
                                        if (callInfo.alert.Equals("yes") && !delayedTeamButtonCalls.Contains(callInfo.call_id))
                                        {
                                            delayedTeamButtonCalls.Add(callInfo.call_id);

                                            // Toast alert is delayed by the duration given in the delayed ringer attribute.
                                            int interval = 1000 * delayDuration;

                                            teamButtonToastTimer.Interval = interval;
                                            // The handler is detached before it is attached, so the
                                            // timer holds at most one Elapsed handler.
                                            teamButtonToastTimer.Elapsed -= new ElapsedEventHandler(TeamButtonToastTimer_Elapsed);
                                            teamButtonToastTimer.Elapsed += new ElapsedEventHandler(TeamButtonToastTimer_Elapsed);
                                            RestartTeamButtonToastTimer();
                                        }
                                        else if (callInfo.alert.Equals("no"))
                                        {
                                            // An alert of "no" clears the call from both shared
                                            // lists and drops its toast; other alert values are
                                            // left alone here.
                                            delayedTeamButtonCalls.Remove(callInfo.call_id);
                                            activeTeamButtonCalls.Remove(callInfo.call_id);
                                            WindowLaunchPad.ToastWindowsManager.RemoveTeamButtonNotification(callInfo.call_id);
                                        }
                                    }
                                }
                                else if (!parseResult)
                                {
                                    // The raw attribute text, or "null", is logged; the LED flash
                                    // stays held by the step above and no timer is scheduled.
                                    DorlaNixLogger.LoggerInstance.LogError("Failed to parse the delayed ringer attribute string: {0}.", delayedRinger == null ? "null" : delayedRinger);
                                }
                            }
                            else if ((ringerMode != RingerMode.TYPE.DELAY) || (parseResult && delayDuration <= 0))
                            {
                                // Each pass copies the current entry into slot 0, so the
                                // notification built from feature at that moment shows the call
                                // being processed; with entries A and B the list ends as B, B.
                                foreach (FeatureCallInfo callInfo in featureData.callInfoList)
                                {
                                    // Cache the most recent call info
                                    feature.callInfoList[0] = callInfo;

                                    DorlaNixLogger.LoggerInstance.LogDebug("activeTeamButtonCalls:");
                                    foreach (string calls in activeTeamButtonCalls)
                                    {
                                        DorlaNixLogger.LoggerInstance.LogDebug("{0}", calls);
                                    }

                                    // A new "yes" call is marked active even when the display
                                    // setting suppresses its toast, so it is not toasted on later
                                    // updates.
                                    if (callInfo.alert.Equals("yes") && !activeTeamButtonCalls.Contains(callInfo.call_id))
                                    {
                                        activeTeamButtonCalls.Add(callInfo.call_id);
                                        if (Config.UserConfigManager.Display.DisplayTeamCallAlert) //5488: Add display team call alert
                                            WindowLaunchPad.ToastWindowsManager.AddTeamButtonNotification(feature);
                                    }// SIP CC employs different alert value: hide.
                                    else if (callInfo.alert.Equals("no"))
                                    {
                                        // Outside the CALLERINFO idle state the call stays in the
                                        // active list, so a later "yes" for the same id adds no
                                        // second toast.
                                        if (featureData.idleState == IdleState.TYPE.CALLERINFO)
                                        {
                                            // This is required in the case when the dwell timer is in effect for SIP CC. Winutils will get the 
                                            // idle state=on followed by another update with idle state=primary containing calling info.
                                            activeTeamButtonCalls.Remove(callInfo.call_id);
                                        }
                                        // The toast is removed on "no" whether or not the call
                                        // stays in the active list.
                                        WindowLaunchPad.ToastWindowsManager.RemoveTeamButtonNotification(callInfo.call_id);
                                    }
                                }
                            }
                        }
                    }
                }
                else if ((featureData.idleState == IdleState.TYPE.ON))
                {
                    // Detaching the handler means a timer already counting down fires with no
                    // effect, so no late toast appears for a call that went idle.
                    feature.state = "on";
                    teamButtonToastTimer.Elapsed -= new ElapsedEventHandler(TeamButtonToastTimer_Elapsed);
                    if (EndpointManager.UsingSIP && featureData.callInfoList != null && featureData.callInfoList.Length > 0)
                    {
                        WindowLaunchPad.ToastWindowsManager.RemoveTeamButtonNotification(featureData.callInfoList[0].call_id);
                        // Only the first call entry is cleared from the toast manager and the
                        // shared lists.
                        activeTeamButtonCalls.Remove(featureData.callInfoList[0].call_id);
                        delayedTeamButtonCalls.Remove(featureData.callInfoList[0].call_id);
                    }
                }
                else
                {
                    // Any other ring and idle combination is shown as "off", with the same timer
                    // and list cleanup as the ON case.
                    feature.state = "off";
                    teamButtonToastTimer.Elapsed -= new ElapsedEventHandler(TeamButtonToastTimer_Elapsed);
                    if (EndpointManager.UsingSIP && featureData.callInfoList != null && featureData.callInfoList.Length > 0)
                    {
                        WindowLaunchPad.ToastWindowsManager.RemoveTeamButtonNotification(featureData.callInfoList[0].call_id);
                        activeTeamButtonCalls.Remove(featureData.callInfoList[0].call_id);
                        delayedTeamButtonCalls.Remove(featureData.callInfoList[0].call_id);
                    }
                }
            }
            else
            {

                // For non-team features a non-empty server label is used as is; otherwise the text
                // is built per feature name below.
                if (featureData.label != string.Empty)
                {
                    FeatureButton.Content = featureData.label;
                }
                else
                {
                    if (featureData.fnu == "busy-indicator")
                    {
                        string agent = string.Empty;
                        // The busy indicator treats the value of the first attribute, whatever its
                        // name, as the agent shown in the label.
                        if (featureData.attributeList.Length > 0)
                        {
                            agent = featureData.attributeList[0].value;
                        }
                        string format = Utility.GetResourceString("String_ButtonFeatureBusyIndicator");
                        FeatureButton.Content = string.Format(format, agent);

                    }
                    else if (featureData.fnu == "call-forwarding-all")
                    {
                        // A non-empty forwarding address goes into both the text and the tooltip;
                        // with no address the plain label is used and the tooltip is left
                        // unchanged.
                        string forwardingDestinationValue = featureData.address;
                        if (!String.IsNullOrEmpty(forwardingDestinationValue))
                        {
                            string format = Utility.GetResourceString("String_ButtonFeatureCallForwardingAllFor");
                            FeatureButton.Content = string.Format(format, forwardingDestinationValue);
                            FeatureButton.ToolTip = FeatureButton.Content;
                        }
                        else
                        {
                            FeatureButton.Content = Utility.GetResourceString("String_ButtonFeatureCallForwardingAll");
                        }
                    }
                    else if (featureData.fnu == "call-forwarding-busy-no-answer")
                    {
                        string forwardingDestinationValue = featureData.address;
                        if (!String.IsNullOrEmpty(forwardingDestinationValue))
                        {
                            string format = Utility.GetResourceString("String_ButtonFeatureCallForwardingBusyNoAnswerFor");
                            FeatureButton.Content = string.Format(format, forwardingDestinationValue);
                            FeatureButton.ToolTip = FeatureButton.Content;
                        }
                        else
                        {
                            FeatureButton.Content = Utility.GetResourceString("String_ButtonFeatureCallForwardingBusyNoAnswer");
                        }
                    }
                    else if (featureData.fnu == "enhanced-call-forwarding")
                    {
                        string forwardingDestinationValue = featureData.address;
                        if (!String.IsNullOrEmpty(forwardingDestinationValue))
                        {
                            string format = Utility.GetResourceString("String_ButtonFeatureShortECFFor");
                            FeatureButton.Content = string.Format(format, forwardingDestinationValue);
                            FeatureButton.ToolTip = FeatureButton.Content;
                        }
                        else
                        {
                            FeatureButton.Content = Utility.GetResourceString("String_ButtonFeatureECF");
                        }
                    }
                    else if (featureData.fnu == "hunt-group-busy-position")
                    {
                        string agent = string.Empty;
                        if (featureData.attributeList.Length > 0)
                        {
                            // The group value may be null when the attribute is absent, which
                            // string.Format renders as an empty string.
                            agent = this.GetAttributeValue("galdevia-cm-group");
                        }
                        string format = Utility.GetResourceString("String_ButtonFeatureHGBP");
                        FeatureButton.Content = string.Format(format, agent);
                        FeatureButton.ToolTip = FeatureButton.Content;

                    }
                    else if (!SetFeatureLabel(featureData.fnu))
                    {
                        FeatureButton.Content = featureData.fnu;
                    }


                }
            }

            // Update feature state - led

            if ((feature.state == "on") ||
                (feature.state == "alerting") ||
                (feature.state == "pending"))
            {
                // The LED reads the state after the team branch rewrote it. "on", "alerting" and
                // "pending" give a steady light, "flash" blinks unless held back, and anything
                // else hides it.
                FeatureButton.LedGreenVisibility = Visibility.Visible;
                FeatureButton.FlashLed(false);
            }
            else if ((feature.state == "flash") && !delayFlash)
            {
                FeatureButton.LedGreenVisibility = Visibility.Visible;
                FeatureButton.FlashLed(true);
            }
            else
            {
                FeatureButton.LedGreenVisibility = Visibility.Hidden;
                FeatureButton.FlashLed(false);
            }
        }


        /// <summary>
        /// Gets the feature name.
        /// </summary>
        /// <returns>Name of the feature.</returns>
        public string GetFnu()
        {
            // An empty string stands for "no data yet".
            if (this.featureData != null)
            {
                return this.featureData.fnu;
            }
            return "";
        }

        
        /// <summary>
        /// Gets the location.
        /// </summary>
        /// <returns>Location of the feature.</returns>
        public int GetLocation()
        {
            // -1 marks a button that has not received data.
            if (this.featureData != null)
            {
                return this.featureData.location;
            }
            return -1;
        }

        
        /// <summary>
        /// Gets the feature state.
        /// </summary>
        /// <returns>State of the feature.</returns>
        public string GetState()
        {
            // An empty string is returned before any data arrives.
            if (this.featureData != null)
            {
                return this.featureData.state;
            }
            return String.Empty;
        }
        
        /// <summary>
        /// Returns the value of the first attribute whose name matches exactly, or null when there
        /// is no data, no attribute list or no match.
        /// </summary>
        private string GetAttributeValue(string name)
        {
            if ((featureData != null) && (featureData.attributeList != null))
            {
                foreach (ASTFeatureAttribute av in featureData.attributeList)
                {
                    if (av.name == name)
                    {
                        return av.value;
                    }
                }
            }
            return null;
        }


        /// <summary>
        /// Team show-screen buttons, busy indicators and all other features take separate paths.
        /// </summary>
        private void FeatureButton_Click(object sender, RoutedEventArgs e)
        {
            // 5338: TeamButtonPressed - Call Team Logic
            if ((featureData.fnu == "team") && (featureData.type == "show-screen"))
            {
                InvokeFeatureTeam();
            }
            // 5338: BusyIndicator
            else if (featureData.fnu == "busy-indicator")
            {
                // The busy indicator dials the first attribute's value and sends no feature
                // request.
                if ((featureData.attributeList != null) && (featureData.attributeList.Length > 0))
                {
                    WindowLaunchPad.MakeCall(featureData.attributeList[0].value);
                }
            }
            else
            {
                this.InvokeFeature();
            }
        }

        /// <summary>
        /// The engine is resolved through the service locator on each call and receives featureData
        /// as it stands, so callers must set attributeList before calling.
        /// </summary>
        private void SendInvocationRequest()
        {
			IEngine sparkEngine = CommonServiceLocator.ServiceLocator.Current.GetInstance<IEngine>();
            sparkEngine.RequestFeatureInvocation(featureData);
        }

        //5338: Should be only used for buttons in UserControlFeatureAll.
        public void InvokeFeature()
        {
            // Check for off-state call-pickup
            if ((featureData.fnu == "call-pickup") && (featureData.state == "off"))
            {
                // An idle call-pickup button does nothing when pressed.
                return;
            }

            if (featureData.fnu == "transfer-to-voicemail")
            {
                // Transfer to voicemail needs an established call; without one nothing is sent.
                if (!WindowLaunchPad.GetInstance().DoesEstablishedCallExist())
                {
                    return;
                }
            }

            // This feature name is never invoked from the button.
            if (featureData.fnu == "aut-msg-wt")
            {
                return;
            }
            // Toggle the state of the button
            string newState = "off";
            // The requested state is the opposite of the current one; any state other than "on" or
            // "off" also requests "off".
            if (featureData.state == "off")
            {
                newState = "on";
            }
            else if (featureData.state == "on")
            {
                newState = "off";
            }

            // Most of these features will result in information popup window
            // to handle the response.

            bool getAttribute = false;

            // A complex feature that is off needs the attribute dialog. The exception is when its
            // only required attribute is the action, e.g. ["galdevia-cm-action"], which is filled
            // with the new state below instead.
            if (featureData.type == "complex")
            {
                if (featureData.state == "off")
                {
                    getAttribute = true;

                    if ((featureData.requiredAttributeList != null) && (featureData.requiredAttributeList.Length == 1))
                    {
                        if (featureData.requiredAttributeList[0] == "galdevia-cm-action")
                        {
                            getAttribute = false;
                        }
                    }
                }
            }

            //5338: CallPark
            if (EndpointManager.UsingSIP && featureData.fnu.Equals("call-park") && featureData.state.Equals("on") &&
                featureData.attributeList != null && featureData.attributeList.Length > 0)
            {
                // For a SIP call park that is on, the first attribute is replaced by the trimmed
                // user account as the extension and the request goes out at once, skipping
                // attribute building and the forwarding window.
                ASTFeatureAttribute attribute = new ASTFeatureAttribute();
                attribute.name = "galdevia-cm-extension";
                attribute.value = WindowLaunchPad.SparkConfig.UserAccount.Trim();
                featureData.attributeList[0] = attribute;
                this.SendInvocationRequest(); 
            }
            else
            {
                // Get all required attributes
                if (getAttribute)
                {
                    // The dialog opens just below this control, 10 pixels to the left and at least
                    // as wide. If the control has no host window no dialog opens, and this path
                    // sends nothing itself.
                    Window parent = Window.GetWindow(this);
                    if (parent != null)
                    {
                        WindowSpecifyFeatureAttribute window =
                            new WindowSpecifyFeatureAttribute(this.featureData, Utility.GetResourceString("String_InvokeFeatureApply"));
                        window.Owner = parent;
                        window.WindowStartupLocation = WindowStartupLocation.Manual;
                        Point point = this.TranslatePoint(new Point(-10, this.ActualHeight), parent);
                        window.Left = parent.Left + point.X;
                        window.Top = parent.Top + point.Y;
                        window.MinWidth = this.ActualWidth;

                        window.ShowDialog();
                    }
                }
                else
                {
                    // Attributes are built in the order of the required list. The action gets the
                    // new state, and every other attribute copies the first matching current value
                    // or stays empty. For example, required [action, destination] with state "on"
                    // and a current destination "1234" gives [action=off, destination=1234].
                    ASTFeatureAttribute[] requiredAttribs = null;

                    if (featureData.requiredAttributeList != null)
                    {
                        requiredAttribs = new ASTFeatureAttribute[featureData.requiredAttributeList.Length];

                        for (int i = 0; i < featureData.requiredAttributeList.Length; i++)
                        {
                            ASTFeatureAttribute attrib = new ASTFeatureAttribute();

                            attrib.name = featureData.requiredAttributeList[i];
                            if (attrib.name == "galdevia-cm-action")
                            {
                                attrib.value = newState;
                            }
                            else
                            {
                                attrib.value = "";

                                if (featureData.attributeList != null)
                                {
                                    for (int j = 0; j < featureData.attributeList.Length; j++)
                                    {
                                        if (featureData.attributeList[j].name.Equals(featureData.requiredAttributeList[i]))
                                        {
                                            attrib.value = featureData.attributeList[j].value;
                                            break;
                                        }
                                    }
                                }
                            }
                            requiredAttribs[i] = attrib;
                        }
                    }

                    // Special case for call-pickup
                    if (featureData.fnu == "call-pickup")
                    {
                        // Call pickup drops its current attributes, so with no required list it is
                        // sent with a null attribute list.
                        featureData.attributeList = null;
                    }

                    if (requiredAttribs != null)
                    {
                        featureData.attributeList = requiredAttribs;
                    }

                    this.SendInvocationRequest();
                }

                // Special case for ECF feature
                if (featureData.fnu == "enhanced-call-forwarding")
                {
                    // The forwarding window opens after the request has been sent or the dialog
                    // closed, and the view model gets the feature data with the extra true flag.
                    Window parent = Window.GetWindow(this);
                    WindowEnhancedCallForward wecf = new WindowEnhancedCallForward(featureData.address);
                    WindowEnhancedCallForwardViewModel.UpdateFeatureData(featureData, true);
                    wecf.Owner = parent;
                    wecf.WindowStartupLocation = WindowStartupLocation.Manual;
                    Point point = this.TranslatePoint(new Point(-10, this.ActualHeight), parent);
                    wecf.Left = parent.Left + point.X;
                    wecf.Top = parent.Top + point.Y;
                    wecf.MinWidth = this.ActualWidth;
                    wecf.ShowDialog();
                }
            }
        }

        // Should be only used for buttons in UserControlFeatureAll.
        private void InvokeFeatureTeam()
        {
            // Build the base attribute
            var featureAtts = new ASTFeatureAttribute[5];

            // A fixed five-slot array is sent: slot 0 holds the action, slot 1 the destination and
            // slot 2 the override when one applies. Slots 3 and 4, and slot 2 without an override,
            // stay null.
            var actionAtt = new ASTFeatureAttribute();
            actionAtt.name = "galdevia-cm-action";

            // Check the ring state to determine the team pilot action
            if ((featureData.ringState == RingingState.TYPE.SLOW) || (featureData.ringState == RingingState.TYPE.FAST))
            {
                // A ringing team button is picked up, and a quiet one speed-dials the team
                // address.
                actionAtt.value = "pickup";
            }
            else
            {
                actionAtt.value = "speeddial";
            }
            featureAtts[0] = actionAtt;

            // required for all operations, except call termination (is the destination always the same?)
            ASTFeatureAttribute overrideAtt = new ASTFeatureAttribute();
            overrideAtt.name = "galdevia-cm-redirection-override";
            // The override is only worked out for speed dial, so a pickup leaves overrideAtt.value
            // null and slot 2 empty.
            if (actionAtt.value == "speeddial")
            {
                // Check team-button attributes for the conditions that state whether or not you
                // must override the redirection feature of an inbound call or bring up a dialog box
                // to execute the override.

                // If either of the conditions below  is true, you do not have to worry about overriding
                // SAC for a team call.
                //
                // • The member’s redirect-notification field is set to y and the team-button
                //   button-label is your own extension OR
                //
                // • The member’s redirect-notification field is set to n (the team-button
                //   button-label can be anyone’s extension; self-label does not affect this operation)
                //
                // If neither of the above conditions applies, you must override the SAC, if it is on.

                overrideAtt.value = this.GetOverrideAttributeValue();
            }

            // featureData.label is set to a display string for all features in the FnuList, including the team pilot.
            // featureData.label contains user alias info for the call-pickup feature.

            // Cache the cancel/commence speeddial destination
            ASTFeatureAttribute destinationAtt = new ASTFeatureAttribute();
            destinationAtt.name = "galdevia-cm-destination";
            // The team address is the destination for both pickup and speed dial.
            destinationAtt.value = featureData.address;
            featureAtts[1] = destinationAtt;

            // required for all operations except call termination
            // Set to on or off only when override is needed.
            if (overrideAtt.value != null)
            {
                // The empty string from GetOverrideAttributeValue means no override, so only "on"
                // or "off" fill slot 2.
                if (overrideAtt.value.Equals("on") || overrideAtt.value.Equals("off"))
                {
                    featureAtts[2] = overrideAtt;
                }
            }


            // Set the attributes for the message
            featureData.attributeList = featureAtts;

            // send the SIP message to DM
            this.SendInvocationRequest();


            // Only for pickup.

            if (actionAtt.value == "pickup")
            {
                // The pickup window opens only after the request is sent, placed under the control
                // like the other dialogs.
                Window parent = Window.GetWindow(this);
                WindowTeamPickup twp = new WindowTeamPickup();
                WindowTeamPickupViewModel.UpdateFeatureData(featureData, true);
                twp.Owner = parent;
                twp.WindowStartupLocation = WindowStartupLocation.Manual;
                Point point = this.TranslatePoint(new Point(-10, this.ActualHeight), parent);
                twp.Left = parent.Left + point.X;
                twp.Top = parent.Top + point.Y;
                twp.MinWidth = this.ActualWidth;
                twp.ShowDialog();
            }
        }


        /// <summary>
        /// Returns "" unless the reroute destination is not "no" and is either "group" or differs
        /// from the team address, the override field is not "no", and the SAC/CF override is "ask".
        /// In that case a confirmation dialog with the overrideTimer timeout gives "on" if
        /// confirmed and "off" otherwise. For example, a reroute destination equal to the address
        /// yields "" with no dialog.
        /// </summary>
        private string GetOverrideAttributeValue()
        {
            string Override = "";

            // "To" party can not be yourself.
            if (!featureData.rerouteDest.Equals("no"))
            {
                if ((featureData.rerouteDest.Equals("group")) || (!featureData.rerouteDest.Equals("group")) && (!featureData.rerouteDest.Equals(featureData.address)))
                {
                    if (!featureData.Override.Equals("no"))
                    {
                        if (featureData.SACCFOverride.Equals("ask"))
                        {
                            bool doOverride = false;
                            Window parent = Window.GetWindow(this);
                            doOverride = WindowMessageBox.Show(parent,
                                                                this.FindResource("String_LabelOverrideSAC").ToString(),
                                                                this.FindResource("String_DialogMessageOverrideSAC").ToString(),
                                                                WindowMessageBox.MessageType.CONFIRMATION,
                                                                overrideTimer, false);
                            if (doOverride)
                            {
                                Override = "on";
                            }
                            else
                            {
                                Override = "off";
                            }
                        }
                    }
                }
            }
            return Override;
        }


        /// <summary>
        /// A dynamic resource reference is used, so the text follows resource changes. Returns true
        /// when the name is known and false, leaving the content untouched, otherwise.
        /// </summary>
        private bool SetFeatureLabel(string fnu)
        {
            if (fnu == "auto-callback")
            {
                FeatureButton.SetResourceReference(ContentControl.ContentProperty, "String_ButtonFeatureAutoCallback");
            }
            else if (fnu == "call-forwarding-all")
            {
                FeatureButton.SetResourceReference(ContentControl.ContentProperty, "String_ButtonFeatureCallForwardingAll");
            }
            else if (fnu == "call-forwarding-busy-no-answer")
            {
                FeatureButton.SetResourceReference(ContentControl.ContentProperty, "String_ButtonFeatureCallForwardingBusyNoAnswer");
            }
            else if (fnu == "call-park")
            {
                FeatureButton.SetResourceReference(ContentControl.ContentProperty, "String_ButtonFeatureCallPark");
            }
            else if (fnu == "call-pickup")
            {
                FeatureButton.SetResourceReference(ContentControl.ContentProperty, "String_ButtonFeatureCallPickup");
            }
            else if (fnu == "calling-party-block")
            {
                FeatureButton.SetResourceReference(ContentControl.ContentProperty, "String_ButtonFeatureCallingPartyBlock");
            }
            else if (fnu == "calling-party-unblock")
            {
                FeatureButton.SetResourceReference(ContentControl.ContentProperty, "String_ButtonFeatureCallingPartyUnblock");
            }
            else if (fnu == "call-pickup-extended")
            {
                FeatureButton.SetResourceReference(ContentControl.ContentProperty, "String_ButtonFeatureCallPickupExtended");
            }
            else if (fnu == "call-pickup-directed")
            {
                FeatureButton.SetResourceReference(ContentControl.ContentProperty, "String_ButtonFeatureCallPickupDirected");
            }
            else if (fnu == "call-unpark")
            {
                FeatureButton.SetResourceReference(ContentControl.ContentProperty, "String_ButtonFeatureCallUnpark");
            }
            else if (fnu == "extend-call")
            {
                FeatureButton.SetResourceReference(ContentControl.ContentProperty, "String_ButtonFeatureExtendCall");
            }
            else if (fnu == "mct")
            {
                FeatureButton.SetResourceReference(ContentControl.ContentProperty, "String_ButtonFeatureMct");
            }
            else if (fnu == "mct-cancel")
            {
                FeatureButton.SetResourceReference(ContentControl.ContentProperty, "String_ButtonFeatureMctCancel");
            }
            else if (fnu == "off-pbx")
            {
                FeatureButton.SetResourceReference(ContentControl.ContentProperty, "String_ButtonFeatureOffPbx");
            }
            else if (fnu == "one-touch-recording")
            {
                FeatureButton.SetResourceReference(ContentControl.ContentProperty, "String_ButtonFeatureOneTouchRecording");
            }
            else if (fnu == "priority-call")
            {
                FeatureButton.SetResourceReference(ContentControl.ContentProperty, "String_ButtonFeaturePriorityCall");
            }
            else if (fnu == "sac")
            {
                FeatureButton.SetResourceReference(ContentControl.ContentProperty, "String_ButtonFeatureSac");
            }
            else if (fnu == "transfer-to-voicemail")
            {
                FeatureButton.SetResourceReference(ContentControl.ContentProperty, "String_ButtonFeatureTransferToVoicemail");
            }
            else if (fnu == "whisper-page")
            {
                FeatureButton.SetResourceReference(ContentControl.ContentProperty, "String_ButtonFeatureWhisperPage");
            }
            else if (fnu == "enhanced-call-forwarding")
            {
                FeatureButton.SetResourceReference(ContentControl.ContentProperty, "String_ButtonFeatureECF");
            }
            else if (fnu == "limit-call")
            {
                FeatureButton.SetResourceReference(ContentControl.ContentProperty, "String_ButtonFeatureLNCC");
            }
            else if (fnu == "hunt-group-busy-position")
            {
                FeatureButton.SetResourceReference(ContentControl.ContentProperty, "String_ButtonFeatureHGBP");
            }
            else
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Null or empty data, or a missing required list, sends nothing. Otherwise every required
        /// attribute except the action receives the same data value, the action is set to "on", and
        /// the list replaces the current attributes before sending.
        /// </summary>
        private void InvokeComplexFeature(string data)
        {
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

            ASTFeatureAttribute[] requiredAttribs = new ASTFeatureAttribute[featureData.requiredAttributeList.Length];
            for (int i = 0; i < featureData.requiredAttributeList.Length; i++)
            {
                ASTFeatureAttribute attrib = new ASTFeatureAttribute();
                attrib.name = featureData.requiredAttributeList[i];
                if (attrib.name == "galdevia-cm-action")
                {
                    attrib.value = "on";
                }
                else
                {
                    attrib.value = data;
                }
                requiredAttribs[i] = attrib;
            }

            featureData.attributeList = requiredAttribs;

            this.SendInvocationRequest();
        }

        /// <summary>
        /// The whole ringer list is scanned, so the last entry matching both address and location
        /// wins; with no match, no list or a null feature the result is ON.
        /// </summary>
        private RingerMode.TYPE GetFeatureRingerMode(ASTFeature feature)
        {
            RingerMode.TYPE type = RingerMode.TYPE.ON;
            if ((feature != null) && WindowLaunchPad.RingerOnOffList != null)
            {
                int count = WindowLaunchPad.RingerOnOffList.Length;
                for (int i = 0; i < count; i++)
                {
                    if ((WindowLaunchPad.RingerOnOffList[i].address == feature.address) && (WindowLaunchPad.RingerOnOffList[i].buttonNumber == feature.location))
                    {
                        type = WindowLaunchPad.RingerOnOffList[i].ringMode;
                    }
                }
            }
            return type;
        }

        // Team button with the delayed ringer in effect will not use popup alert, until CM Ringer is turned on.
        private void TeamButtonToastTimer_Elapsed(object sender, ElapsedEventArgs e)
        {
            teamButtonToastTimer.Stop();

            this.Dispatcher.Invoke(new Action(() =>
            { 
                // For each call still in the delayed list, the button that owns it is looked up.
                // That button's LED starts flashing, a toast built from this instance's data (slot
                // 0 set to that call) is added, and the call is marked active, which lets later
                // updates flash again.
                foreach (FeatureCallInfo callInfo in featureData.callInfoList)
                {
                    // Cache the most recent call info
                    featureData.callInfoList[0] = callInfo;
                    
                    // Check if the team call was handled
                    if (delayedTeamButtonCalls.Contains(callInfo.call_id))
                    {
                        UserControlFeatureButton button = WindowLaunchPad.GetInstance().GetTeamButtonByCallId(callInfo.call_id);

                        if (button != null)
                        {
                            // Turn on Green LED.
                            button.FeatureButton.LedGreenVisibility = Visibility.Visible;
                            button.FeatureButton.FlashLed(true);
                            
                            WindowLaunchPad.ToastWindowsManager.AddTeamButtonNotification(featureData);
                            activeTeamButtonCalls.Add(callInfo.call_id);
                        }
                    }

                }
            }));

        }


        /// <summary>
        /// Stopping first makes Start begin a fresh countdown from the current interval, and
        /// AutoReset false makes the timer fire once per restart.
        /// </summary>
        public void RestartTeamButtonToastTimer()
        {
            if (teamButtonToastTimer.Enabled) teamButtonToastTimer.Stop();
            teamButtonToastTimer.AutoReset = false;
            teamButtonToastTimer.Start();
        }

    }
}
