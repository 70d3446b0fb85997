/*
 * Backs the enhanced call forwarding window. It keeps a working copy of the feature's forwarding
 * attributes, exposes each dest/action pair as bindable properties, and writes changes back
 * through the engine one pair at a time. Feature snapshots arrive through the static
 * UpdateFeatureData and engine messages through OnMessageReceived; both do nothing until
 * GetInstance has created the shared instance. Apply compares the working copy with the last
 * snapshot, queues the changed pairs and sends the first. Each later pair is sent only after both
 * a matching feature update and the end of the request's session have arrived, in either order.
 * Errors, cancellation and completion clear InvocationInProgress and report through
 * InvocationEvent.
 */
using System;
using System.Collections.Generic;

using System.Windows;
using System.Windows.Input;

using CommonServiceLocator;

using Galdevia.UCA.SparkManager;

using dorlanix.Info;
using dorlanix.Log;

namespace dorlanix.ViewModel
{
    internal class WindowEnhancedCallForwardViewModel : ViewModelBase
    {
        public delegate void InvocationEventHandler(ReturnCode rc, string reason=""); 
        /// <summary>
        /// Raised with SUCCESS and no reason when a save finishes, finds nothing to change or is
        /// cancelled. On failure it carries an error code and a localized message.
        /// </summary>
        public event InvocationEventHandler InvocationEvent;

        /// <summary>
        /// Resolved from the service locator when the instance is built; it sends the INVOKE and
        /// CANCEL requests.
        /// </summary>
        private IEngine engine = ServiceLocator.Current.GetInstance<IEngine>();

        /// <summary>
        /// Maps a substring of a remote error reason to a string resource key. GetErrorMessage uses
        /// the resource of any key contained in the reason and falls back to String_ECFFailed.
        /// </summary>
        private static readonly Dictionary<string, string> reasonMap = new Dictionary<string, string>()
                                                                            {
                                                                                {"(denial 2258)",       "String_ECFFailed"},
                                                                                {"(denial 2261)",       "String_ECFRegCallFwdActive"},
                                                                                {"(denial 2262)",       "String_ECFRegCallFwdActive"},
                                                                                {"(denial 2268)",       "String_ECFInvalidNumber"},
                                                                                {"(denial 2271)",       "String_ECFFailed"},
                                                                                {"(denial 1605)",       "String_ECFThisNumber"},
                                                                                {"(no more call appearances)", "String_ECFMaxLimit"}
                                                                            };

        #region Attribute names
        /// <summary>
        /// UpdateFeatureData and the response handlers accept only features with this fnu.
        /// </summary>
        private const string AST_ENHANCED_CALL_FORWARDING = "enhanced-call-forwarding";

        /// <summary>
        /// Each forwarding kind has an external and an internal dest/action pair. Apply relies on
        /// the names ending in -dest and -action so it can rebuild one name from the other.
        /// </summary>
        private const string AST_GALDEVIA_CM_CFALL_EXT_DEST   = "galdevia-cm-cfall-external-dest";
        private const string AST_GALDEVIA_CM_CFALL_EXT_ACTION = "galdevia-cm-cfall-external-action";
        private const string AST_GALDEVIA_CM_CFALL_INT_DEST   = "galdevia-cm-cfall-internal-dest";
        private const string AST_GALDEVIA_CM_CFALL_INT_ACTION = "galdevia-cm-cfall-internal-action";

        private const string AST_GALDEVIA_CM_CFBUSY_EXT_DEST   = "galdevia-cm-cfbusy-external-dest";
        private const string AST_GALDEVIA_CM_CFBUSY_EXT_ACTION = "galdevia-cm-cfbusy-external-action";
        private const string AST_GALDEVIA_CM_CFBUSY_INT_DEST   = "galdevia-cm-cfbusy-internal-dest";
        private const string AST_GALDEVIA_CM_CFBUSY_INT_ACTION = "galdevia-cm-cfbusy-internal-action";

        private const string AST_GALDEVIA_CM_CFNR_EXT_DEST    = "galdevia-cm-cfnr-external-dest";
        private const string AST_GALDEVIA_CM_CFNR_EXT_ACTION  = "galdevia-cm-cfnr-external-action";
        private const string AST_GALDEVIA_CM_CFNR_INT_DEST    = "galdevia-cm-cfnr-internal-dest";
        private const string AST_GALDEVIA_CM_CFNR_INT_ACTION  = "galdevia-cm-cfnr-internal-action";

        /// <summary>
        /// Maps each attribute name to the property that exposes it, for PropertyChanged. It is
        /// also the whitelist: SetAttribute stores, and Apply considers, only the names listed
        /// here.
        /// </summary>
        private static readonly Dictionary<string, string> attribMap = new Dictionary<string,string>()
                                                                            {
                                                                                {AST_GALDEVIA_CM_CFALL_EXT_DEST,   "CFAllExternalDest"},
                                                                                {AST_GALDEVIA_CM_CFALL_EXT_ACTION, "CFAllExternalAction"},
                                                                                {AST_GALDEVIA_CM_CFALL_INT_DEST,   "CFAllInternalDest"},
                                                                                {AST_GALDEVIA_CM_CFALL_INT_ACTION, "CFAllInternalAction"},

                                                                                {AST_GALDEVIA_CM_CFBUSY_EXT_DEST,   "CFBusyExternalDest"},
                                                                                {AST_GALDEVIA_CM_CFBUSY_EXT_ACTION, "CFBusyExternalAction"},
                                                                                {AST_GALDEVIA_CM_CFBUSY_INT_DEST,   "CFBusyInternalDest"},
                                                                                {AST_GALDEVIA_CM_CFBUSY_INT_ACTION, "CFBusyInternalAction"},

                                                                                {AST_GALDEVIA_CM_CFNR_EXT_DEST,   "CFNRExternalDest"},
                                                                                {AST_GALDEVIA_CM_CFNR_EXT_ACTION, "CFNRExternalAction"},
                                                                                {AST_GALDEVIA_CM_CFNR_INT_DEST,   "CFNRInternalDest"},
                                                                                {AST_GALDEVIA_CM_CFNR_INT_ACTION, "CFNRInternalAction"}
                                                                            };
        #endregion

        /// <summary>
        /// Working copy of attribute values keyed by attribute name. It is filled from feature
        /// snapshots and edited through the properties, and Apply compares it against
        /// featureData.attributeList to find changes.
        /// </summary>
        private Dictionary<string, string> attributes = new Dictionary<string,string>();

        /// <summary>
        /// Clearing a destination (null, empty or whitespace) also switches its action off, so no
        /// pair is left enabled without a target. The other five dest properties follow the same
        /// rule.
        /// </summary>
        public string CFAllExternalDest
        {
            get { return GetAttribute(AST_GALDEVIA_CM_CFALL_EXT_DEST); }
            set { SetAttribute(AST_GALDEVIA_CM_CFALL_EXT_DEST, value);
                  if (string.IsNullOrWhiteSpace(value)) SetAttribute(AST_GALDEVIA_CM_CFALL_EXT_ACTION, "off"); }
        }
        /// <summary>
        /// Reads true only for the value on, in any case, because GetAttribute lowercases. A set is
        /// ignored while the matching dest is blank, so the action cannot be enabled before a
        /// destination exists. The other action properties follow the same pattern.
        /// </summary>
        public bool CFAllExternalAction
        {
            get { return GetAttribute(AST_GALDEVIA_CM_CFALL_EXT_ACTION) == "on"; }
            set { if (!string.IsNullOrWhiteSpace(GetAttribute(AST_GALDEVIA_CM_CFALL_EXT_DEST))) 
                  SetAttribute(AST_GALDEVIA_CM_CFALL_EXT_ACTION, (value) ? "on" : "off"); }
        }
        public string CFAllInternalDest
        {
            get { return GetAttribute(AST_GALDEVIA_CM_CFALL_INT_DEST); }
            set { SetAttribute(AST_GALDEVIA_CM_CFALL_INT_DEST, value);
                  if (string.IsNullOrWhiteSpace(value)) SetAttribute(AST_GALDEVIA_CM_CFALL_INT_ACTION, "off"); }
        }
        public bool CFAllInternalAction
        {
            get { return GetAttribute(AST_GALDEVIA_CM_CFALL_INT_ACTION) == "on"; }
            set { if (!string.IsNullOrWhiteSpace(GetAttribute(AST_GALDEVIA_CM_CFALL_INT_DEST)))
                  SetAttribute(AST_GALDEVIA_CM_CFALL_INT_ACTION, (value) ? "on" : "off"); }
        }

        public string CFBusyExternalDest
        {
            get { return GetAttribute(AST_GALDEVIA_CM_CFBUSY_EXT_DEST); }
            set { SetAttribute(AST_GALDEVIA_CM_CFBUSY_EXT_DEST, value);
                  if (string.IsNullOrWhiteSpace(value)) SetAttribute(AST_GALDEVIA_CM_CFBUSY_EXT_ACTION, "off"); }
        }
        public bool CFBusyExternalAction
        {
            get { return GetAttribute(AST_GALDEVIA_CM_CFBUSY_EXT_ACTION) == "on"; }
            set { if (!string.IsNullOrWhiteSpace(GetAttribute(AST_GALDEVIA_CM_CFBUSY_EXT_DEST))) 
                  SetAttribute(AST_GALDEVIA_CM_CFBUSY_EXT_ACTION, (value) ? "on" : "off"); }
        }
        public string CFBusyInternalDest
        {
            get { return GetAttribute(AST_GALDEVIA_CM_CFBUSY_INT_DEST); }
            set { SetAttribute(AST_GALDEVIA_CM_CFBUSY_INT_DEST, value);
                  if (string.IsNullOrWhiteSpace(value)) SetAttribute(AST_GALDEVIA_CM_CFBUSY_INT_ACTION, "off"); }
        }
        public bool CFBusyInternalAction
        {
            get { return GetAttribute(AST_GALDEVIA_CM_CFBUSY_INT_ACTION) == "on"; }
            set { if (!string.IsNullOrWhiteSpace(GetAttribute(AST_GALDEVIA_CM_CFBUSY_INT_DEST))) 
                  SetAttribute(AST_GALDEVIA_CM_CFBUSY_INT_ACTION, (value) ? "on" : "off"); }
        }

        public string CFNRExternalDest
        {
            get { return GetAttribute(AST_GALDEVIA_CM_CFNR_EXT_DEST); }
            set { SetAttribute(AST_GALDEVIA_CM_CFNR_EXT_DEST, value);
                  if (string.IsNullOrWhiteSpace(value)) SetAttribute(AST_GALDEVIA_CM_CFNR_EXT_ACTION, "off"); }
        }
        public bool CFNRExternalAction
        {
            get { return GetAttribute(AST_GALDEVIA_CM_CFNR_EXT_ACTION) == "on"; }
            set { if (!string.IsNullOrWhiteSpace(GetAttribute(AST_GALDEVIA_CM_CFNR_EXT_DEST))) 
                  SetAttribute(AST_GALDEVIA_CM_CFNR_EXT_ACTION, (value) ? "on" : "off"); }
        }
        public string CFNRInternalDest
        {
            get { return GetAttribute(AST_GALDEVIA_CM_CFNR_INT_DEST); }
            set { SetAttribute(AST_GALDEVIA_CM_CFNR_INT_DEST, value);
                  if (string.IsNullOrWhiteSpace(value)) SetAttribute(AST_GALDEVIA_CM_CFNR_INT_ACTION, "off"); }
        }
        public bool CFNRInternalAction
        {
            get { return GetAttribute(AST_GALDEVIA_CM_CFNR_INT_ACTION) == "on"; }
            set { if (!string.IsNullOrWhiteSpace(GetAttribute(AST_GALDEVIA_CM_CFNR_INT_DEST))) 
                  SetAttribute(AST_GALDEVIA_CM_CFNR_INT_ACTION, (value) ? "on" : "off"); }
        }

        /// <summary>
        /// Returns the stored value lowercased, so comparisons against on and off ignore case. A
        /// name that was never stored yields an empty string, which the properties treat as a blank
        /// dest and an action that is off.
        /// </summary>
        private string GetAttribute(string name)
        {
            if (attributes.ContainsKey(name))
                return attributes[name].ToLower();

            DorlaNixLogger.LoggerInstance.LogDebug("WindowEnhancedCallForwardViewModel: GetAttribute: unknown attribute: " + name);
            return "";
        }
        /// <summary>
        /// Stores a value only if it differs from the current one and its name is in attribMap;
        /// unknown names are logged and dropped. PropertyChanged is held back while a save is in
        /// progress, and the InvocationInProgress setter makes up for it afterwards.
        /// </summary>
        private void SetAttribute(string name, string value)
        {
            if (!attributes.ContainsKey(name) || attributes[name] != value)
            {
                if (attribMap.ContainsKey(name))
                {
                    attributes[name] = value;
                    if (!invocationInProgress)
                        OnPropertyChanged(attribMap[name]);
                }
                else DorlaNixLogger.LoggerInstance.LogError("WindowEnhancedCallForwardViewModel: SetAttribute: unknown attribute: " + name);
            }
        }

        private bool invocationInProgress = false;
        /// <summary>
        /// While true, Apply does nothing and incoming feature snapshots count toward completing
        /// the current request.
        /// </summary>
        public bool InvocationInProgress
        {
            get { return invocationInProgress; }
            set
            {
                // Going from true to false raises PropertyChanged for every mapped property,
                // because SetAttribute suppressed those notifications while snapshots arrived
                // during the save.
                if (invocationInProgress && !value)
                {
                    foreach (KeyValuePair<string,string> entry in attribMap)
                        OnPropertyChanged(entry.Value);
                }

                invocationInProgress = value;
                OnPropertyChanged("InvocationInProgress");
            }
        }

        /// <summary>
        /// featureDataUpdated and sessionEnded are the two conditions for completing the current
        /// request. Each handler sets its own flag and calls OnSaveRequestCompleted only if the
        /// other flag is already set, so the arrival order does not matter.
        /// </summary>
        private bool featureDataUpdated = false;
        private bool sessionEnded = false;
        /// <summary>
        /// Request id of the last INVOKE; ProcessFeatureActionResponse ignores responses carrying
        /// any other id.
        /// </summary>
        private int actionReqId;

        /// <summary>
        /// Id of the session seen while saving, with -1 meaning none. A session end is accepted
        /// only for the session recorded after the request.
        /// </summary>
        private int connectionId = -1;

        /// <summary>
        /// Last accepted feature snapshot. Apply and Cancel send their requests against it, and
        /// Apply reads its attribute list as the server's current values, so UpdateFeatureData must
        /// have been called before Apply.
        /// </summary>
        private Galdevia.UCA.SparkManager.ASTFeature featureData = null;
        /// <summary>
        /// Queue of dest/action pairs still to be written; the head is the pair currently being
        /// sent. The values were copied when Apply ran, so later snapshots that overwrite
        /// attributes do not change what gets sent.
        /// </summary>
        private List<Galdevia.UCA.SparkManager.ASTFeatureAttribute[]> changedAttributes = new List<ASTFeatureAttribute[]>();

        private string windowTitle;
        public string WindowTitle
        {
            get { return windowTitle; }
            set
            {
                windowTitle = value;
            }
        }

        #region Commands
        private static WindowEnhancedCallForwardViewModel instance = null;
        /// <summary>
        /// Creates the shared instance on first use. The static UpdateFeatureData,
        /// OnMessageReceived and IsInvocationInProgress work only on this instance and do nothing
        /// before it exists.
        /// </summary>
        public static WindowEnhancedCallForwardViewModel GetInstance()
        {
            if (instance == null) instance = new WindowEnhancedCallForwardViewModel();
            return instance;
        }

        private RelayCommand cancelCommand;
        private RelayCommand applyCommand;

        /// <summary>
        /// Both commands can always execute; Apply itself returns early while a save is running.
        /// </summary>
        public ICommand ApplyCommand
        {
            get
            {
                if (applyCommand == null)
                    applyCommand = new RelayCommand((param) => true,
                                                    (param) => Apply());
                return applyCommand;
            }
        }
        public ICommand CancelCommand
        {
            get
            {
                if (cancelCommand == null)
                    cancelCommand = new RelayCommand((param) => true,
                                                     (param) => Cancel());
                return cancelCommand;
            }
        }
        #endregion Commands

        public WindowEnhancedCallForwardViewModel() { }

        /// <summary>
        /// Accepts a snapshot only for enhanced call forwarding. Unless bForce is set, it also
        /// requires that no snapshot is held yet or that the held one has the same address; updates
        /// for other addresses are ignored.
        /// </summary>
        public static void UpdateFeatureData(ASTFeature feature, bool bForce = false)
        {
            if (instance == null) return;
            
            if (feature == null)
            {
                DorlaNixLogger.LoggerInstance.LogError("WindowEnhancedCallForwardViewModel: UpdateFeatureData: feature is null");
                return;
            }

            if (feature.fnu == AST_ENHANCED_CALL_FORWARDING)
            {
                if (bForce || instance.featureData == null || instance.featureData.address == feature.address)
                {
                    instance.featureData = feature;

                    // Each server value goes through SetAttribute and overwrites the working copy;
                    // unknown names are logged and skipped.
                    for (int fIdx = 0; fIdx < feature.attributeList.Length; fIdx++)
                        instance.SetAttribute(feature.attributeList[fIdx].name, feature.attributeList[fIdx].value);

                    // During a save, this snapshot counts as the server's answer to the current
                    // request.
                    if (instance.invocationInProgress)
                    {
                        instance.featureDataUpdated = true;
                        if (instance.sessionEnded)
                            instance.OnSaveRequestCompleted();
                    }
                }
            }
        }

        /// <summary>
        /// Dispatches engine messages by runtime type to the matching handler; other message types
        /// are ignored.
        /// </summary>
        public static void OnMessageReceived(object msg)
        {
            if (instance == null) return;

            if (msg is ASTFeatureInvocationResponse)
            {
                instance.ProcessFeatureInvocationResponse(msg as ASTFeatureInvocationResponse);
            }
            else if (msg is FeatureActionResponse)
            {
                instance.ProcessFeatureActionResponse(msg as FeatureActionResponse);
            }
            else if (msg is SessionCreatedEvent)
            {
                instance.ProcessSessionCreatedEvent(msg as SessionCreatedEvent);
            }
            else if (msg is SessionEndedEvent)
            {
                instance.ProcessSessionEndedEvent(msg as SessionEndedEvent);
            }
            else if (msg is FeatureActionRemoteErrorEvent)
            {
                instance.ProcessFeatureActionRemoteErrorEvent(msg as FeatureActionRemoteErrorEvent);
            }
        }

        public static bool IsInvocationInProgress()
        {
            if (instance == null) return false;
            return instance.invocationInProgress;
        }

        /// <summary>
        /// Only a CONFIGURATION_ERROR status for this feature, arriving during a save, ends the
        /// save. Other statuses are left to the session-end and snapshot path.
        /// </summary>
        private void ProcessFeatureInvocationResponse(ASTFeatureInvocationResponse msg)
        {
            if (msg.fnu == AST_ENHANCED_CALL_FORWARDING)
            {
                if (invocationInProgress)
                {
                    ReturnCode status = (ReturnCode)msg.statusCode;
                    if (status == ReturnCode.CONFIGURATION_ERROR)
                        ProcessLocalErrorEvent(status);
                }
            }
        }

        private void ProcessFeatureActionResponse(FeatureActionResponse msg)
        {
            // Only a BAD_PARAMETER status on the response to the current request ends the save.
            // This check does not look at invocationInProgress.
            if (actionReqId == msg.requestId)
            {
                ReturnCode status = (ReturnCode)msg.statusCode;
                if (status == ReturnCode.BAD_PARAMETER)
                    ProcessLocalErrorEvent(status);
            }
        }

        /// <summary>
        /// For the three listed codes, this ends the save and reports the failure. An empty reason
        /// matches no reasonMap key, so the message here is always the generic String_ECFFailed
        /// resource. Any other status is ignored.
        /// </summary>
        private void ProcessLocalErrorEvent(ReturnCode status)
        {
            switch (status)
            {
                case ReturnCode.GENERIC_ERROR:
                case ReturnCode.BAD_PARAMETER:
                case ReturnCode.CONFIGURATION_ERROR:
                    InvocationInProgress = false;
                    if (InvocationEvent != null)
                        InvocationEvent(status, GetErrorMessage(string.Empty));
                    break;
            }
        }

        private void ProcessSessionCreatedEvent(SessionCreatedEvent msg)
        {
            // Records the id only during a save, so sessions opened before Apply are not tracked.
            if (invocationInProgress && msg.connectionId > -1)
                connectionId = msg.connectionId;
        }

        private void ProcessSessionEndedEvent(SessionEndedEvent msg)
        {
            // Only the end of the recorded session counts. The id is reset, so a repeated end
            // event does not match again.
            if (invocationInProgress && msg.connectionId > -1 && msg.connectionId == connectionId)
            {
                connectionId = -1;
                sessionEnded = true;

                if (featureDataUpdated)
                    OnSaveRequestCompleted();
            }
        }

        private void ProcessFeatureActionRemoteErrorEvent(FeatureActionRemoteErrorEvent msg)
        {
            // Matches the error to this feature by fnu and by the address of the held snapshot.
            if (msg.feature.fnu == AST_ENHANCED_CALL_FORWARDING && msg.feature.address == featureData.address)
            {
                if (invocationInProgress)
                {
                    // Only 403 and 404 end the save. They are reported as GENERIC_ERROR with a
                    // message chosen from the remote reason; other codes leave the save running.
                    switch (msg.statusCode)
                    {
                        case 403:
                        case 404:
                            InvocationInProgress = false;
                            if (InvocationEvent != null)
                                InvocationEvent(ReturnCode.GENERIC_ERROR, GetErrorMessage(msg.reason));
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// Builds the queue of changed pairs and starts the first write. For example, if only
        /// galdevia-cm-cfbusy-internal-dest differs from the snapshot, one pair holding the
        /// cfbusy-internal dest and action is queued. If both attributes of that pair differ, the
        /// second is skipped through queuedPrefixes.
        /// </summary>
        private void Apply()
        {
            if (invocationInProgress) return;

            List<string> queuedPrefixes = new List<string>();

            changedAttributes.Clear();
            for (int iAttr = 0; iAttr < featureData.attributeList.Length; iAttr++)
            {
                string name = featureData.attributeList[iAttr].name;
                string value = featureData.attributeList[iAttr].value;

                if (!attribMap.ContainsKey(name))
                {
                    DorlaNixLogger.LoggerInstance.LogError("WindowEnhancedCallForwardViewModel: Apply: unknown attribute: " + name);
                    continue;
                }

                // Dots and case are ignored, so a value that differs only in those does not count
                // as changed.
                if (IsSameAttrValues(value, GetAttribute(name))) continue;

                // This cuts off the last "-segment" to get the group prefix. For example,
                // "galdevia-cm-cfall-external-dest" becomes "galdevia-cm-cfall-external". Dest and
                // action for that prefix are always sent together as a pair.
                string prefix = name.Remove(name.LastIndexOf("-"));
                string destName = prefix + "-dest";
                string actionName = prefix + "-action";

                if (queuedPrefixes.Contains(prefix)) continue;

                queuedPrefixes.Add(prefix);

                Galdevia.UCA.SparkManager.ASTFeatureAttribute[] attrs = new ASTFeatureAttribute[2];
                attrs[0] = new ASTFeatureAttribute();
                attrs[0].name = destName;
                attrs[0].value = GetAttribute(destName);
                attrs[1] = new ASTFeatureAttribute();
                attrs[1].name = actionName;
                attrs[1].value = GetAttribute(actionName);

                changedAttributes.Add(attrs);
            }

            // The flags are reset before sending, so only a snapshot and a session end that arrive
            // for this request can complete it. With nothing changed, Cancel ends the invocation
            // and reports SUCCESS.
            if (changedAttributes.Count > 0)
            {
                InvocationInProgress = true;
                featureDataUpdated = false;
                sessionEnded = false;
                actionReqId = engine.RequestFeatureAction(featureData, FeatureAction.TYPE.INVOKE, changedAttributes[0]);
            }
            else Cancel();
        }

        /// <summary>
        /// Runs once both a snapshot and the session end have arrived for the current request.
        /// </summary>
        private void OnSaveRequestCompleted()
        {
            if (!invocationInProgress) return;
            if (!featureDataUpdated || !sessionEnded) return;

            if (changedAttributes.Count > 0)
            {
                Galdevia.UCA.SparkManager.ASTFeatureAttribute destAttr = changedAttributes[0][0];
                Galdevia.UCA.SparkManager.ASTFeatureAttribute actionAttr = changedAttributes[0][1];

                // The head pair counts as written when the snapshot shows the sent action and also
                // the sent dest, unless the action sent was off, in which case the dest need not
                // match. The pair is then removed and the next one is sent with both flags reset.
                // If the snapshot does not match yet, the pair stays at the head and the check
                // repeats on the next snapshot, because sessionEnded stays true.
                if (IsSameAttrValues(actionAttr.value, GetAttribute(actionAttr.name)))
                {
                    if (IsSameAttrValues(destAttr.value, GetAttribute(destAttr.name)) || actionAttr.value == "off")
                    {
                        changedAttributes.RemoveAt(0);
                        if (changedAttributes.Count > 0)
                        {
                            featureDataUpdated = false;
                            sessionEnded = false;

                            actionReqId = engine.RequestFeatureAction(featureData, FeatureAction.TYPE.INVOKE, changedAttributes[0]);
                        }
                    }
                }
            }

            // An empty queue means every pair has been written; Cancel then ends the invocation
            // and reports SUCCESS.
            if (changedAttributes.Count == 0) Cancel();
        }

        /// <summary>
        /// When a snapshot is held, sends a CANCEL with the snapshot's attribute list. It then
        /// clears InvocationInProgress, which refreshes every bound property, and raises SUCCESS.
        /// It ends a user cancel as well as a completed or empty save.
        /// </summary>
        private void Cancel()
        {
        	if (featureData != null)
            	engine.RequestFeatureAction(featureData, FeatureAction.TYPE.CANCEL, featureData.attributeList);

            InvocationInProgress = false;
            if (InvocationEvent != null)
                InvocationEvent(ReturnCode.SUCCESS);
        }

        /// <summary>
        /// Starts from the generic failure resource and replaces it with the resource of any
        /// reasonMap key found in the reason; if several keys match, a later match overwrites an
        /// earlier one. Resources are looked up on the current WPF application.
        /// </summary>
        private string GetErrorMessage(string reason)
        {
            System.Windows.Application app = Application.Current;
            string msg = app.FindResource("String_ECFFailed").ToString();

            foreach (KeyValuePair<string, string> entry in reasonMap)
            {
                if (reason.Contains(entry.Key))
                    msg = app.FindResource(entry.Value).ToString();
            }
            return msg;
        }

        /// <summary>
        /// Compares two values ignoring dots and case; for example, 1.234 and 1234 are equal. Both
        /// arguments must be non-null, because Replace is called on them.
        /// </summary>
        private bool IsSameAttrValues(string value1, string value2)
        {
            string v1 = value1.Replace(".", "");
            string v2 = value2.Replace(".", "");
            return v1.ToLower() == v2.ToLower();
        }
    }
}
