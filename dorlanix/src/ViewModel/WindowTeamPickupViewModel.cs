/*
 * Turns team pickup feature data into a list of calls and sends the user's choice to the engine.
 * The view model is a lazily created singleton, and the static UpdateFeatureData and
 * OnMessageReceived do nothing until GetInstance has run. A team feature update rebuilds
 * CallInfoList. Selecting a call sends an APPLY request and remembers its id, and the matching
 * response ends the invocation. Success, an empty call list or an empty feature type all go
 * through Cancel, which sends PURGE and raises InvocationEvent with SUCCESS.
 */
using System.Windows;
using System.Windows.Input;
using System.Web;

using dorlanix.Log;
using dorlanix.Info;
using System.Collections.ObjectModel;

using Galdevia.UCA.SparkManager;
using CommonServiceLocator;

namespace dorlanix.ViewModel
{
    public class CallInfoLine
    {
        public CallInfoLine(FeatureCallInfo callInfo)
        {
            string name = string.Empty;
            // Builds "name number", or just the number when the name is empty. For example, "Ann"
            // and "100" give "Ann 100", and "" and "100" give "100".
            if (callInfo.calling_name != string.Empty)
            {
                name = callInfo.calling_name + " ";
            }

            DisplayName = name + callInfo.calling_num;
            CallId = callInfo.call_id;
        }
        public string DisplayName { get; set; }
        public string CallId { get; set; }
    }

    class WindowTeamPickupViewModel : ViewModelBase
    {
        private const string AST_TEAM = "team";
        /// <summary>
        /// Cancel raises this with SUCCESS and no reason; failed responses pass a localized reason.
        /// </summary>
        public delegate void InvocationEventHandler(ReturnCode rc, string reason = "");
        
        public event InvocationEventHandler InvocationEvent;

        private ObservableCollection<CallInfoLine> callInfoList;
        private bool invocationInProgress = false;
        /// <summary>
        /// Request id of the pending APPLY, reset to 0 once its response arrives.
        /// </summary>
        private int actionReqId;

        private ASTFeature featureData;
        private static WindowTeamPickupViewModel instance = null;

        private RelayCommand cancelCommand;
        private RelayCommand callSelectCommand;

        // Constructor
        public WindowTeamPickupViewModel()
        {
        }

        public ObservableCollection<CallInfoLine> CallInfoList
        {
            get { return callInfoList; }
            set
            {
                callInfoList = value;
                OnPropertyChanged("CallInfoList");
            }
        }

        public bool InvocationInProgress
        {
            get { return invocationInProgress; }
            set
            {
                invocationInProgress = value;
                OnPropertyChanged("InvocationInProgress");
            }
        }

        public static WindowTeamPickupViewModel GetInstance()
        {
            if (instance == null)
            {
                instance = new WindowTeamPickupViewModel();
            }
            return instance;
        }

        // update feature data received from Engine
        public static void UpdateFeatureData(ASTFeature feature, bool bForce = false)
        {
            // Updates that arrive before GetInstance are dropped.
            if (instance == null)
                return;

            if (feature == null)
            {
                DorlaNixLogger.LoggerInstance.LogError("WindowTeamPickupViewModel: UpdateFeatureData: feature is null");
                return;
            }

            if (feature.fnu == AST_TEAM) 
            {
                // displayed already, update
                if (bForce || instance.featureData == null || instance.featureData.address == feature.address)
                {
                    instance.featureData = feature;
                    instance.UpdateCallList();
                }
            }
            else if (feature.fnu == string.Empty)
            {
                // An empty feature type is handled as the feature ending, so the list is closed.
                instance.Cancel();
            }
        }

        // message processor
        public static void OnMessageReceived(object msg)
        {
            if (instance == null)
                return;
    
            // Other message types are ignored.
            if (msg is FeatureActionResponse)
            {
                instance.ProcessFeatureActionResponse(msg as FeatureActionResponse);
            }
        }

        private void ProcessFeatureActionResponse(FeatureActionResponse msg)
        {
            // Responses to other requests are skipped; Cancel discards the id of its PURGE
            // request, so PURGE responses never match.
            if (actionReqId == msg.requestId)
            {
                ReturnCode rc = (ReturnCode)msg.statusCode;
                if (rc == ReturnCode.SUCCESS)
                {
                    Cancel();
                }
                else
                {
                    string reason;
                    // Reaching the call limit gets its own message; every other failure code
                    // shares a generic one.
                    if (rc == ReturnCode.AST_MAXCALLS)
                    {
                        reason = Utility.GetResourceString("String_TeamErrorMaxLimit");
                    }
                    else
                    {
                        reason = Utility.GetResourceString("String_TeamFailed");
                    }
                    // No window may be listening any more, for one closed before the answer came.
                    if (InvocationEvent != null)
                        InvocationEvent(rc, reason);
                }
                // Reset after success or failure, so a repeat response is ignored and selection is
                // enabled again.
                actionReqId = 0;
                InvocationInProgress = false;
            }
        }

        private void UpdateCallList()
        {
            // A null or empty call list ends the pickup through Cancel.
            if (this.featureData.callInfoList != null && this.featureData.callInfoList.Length > 0)
            {
                int infoCnt = this.featureData.callInfoList.Length;

                ObservableCollection<CallInfoLine> list = new ObservableCollection<CallInfoLine>();
                for (int i = 0; i < infoCnt; i++)
                {
                    CallInfoLine info = new CallInfoLine(featureData.callInfoList[i]);
                    list.Add(info);
                }

                // Assigns a new collection so the property change notification fires.
                CallInfoList = list;
            }
            else // no call available
            {
                Cancel();
            }
        }

        private void OnCallSelected(string callId)
        {
            // Only one APPLY can be in flight; selections made meanwhile are dropped.
            if (InvocationInProgress)
            {
                return;
            }
            // Uses the stored feature data and its attributes, so UpdateFeatureData must have
            // supplied a feature first.
            actionReqId = engine.RequestFeatureAction(featureData, FeatureAction.TYPE.APPLY, featureData.attributeList, callId);
            InvocationInProgress = true;

        }

        private void Cancel()
        {
            if (featureData != null)
            {
                // PURGE is sent only when feature data exists, but the SUCCESS event below is
                // raised either way.
                engine.RequestFeatureAction(featureData, FeatureAction.TYPE.PURGE, featureData.attributeList, "");
            }

            if (this.InvocationEvent != null)
            {
                this.InvocationEvent(ReturnCode.SUCCESS);
            }
        }

        public ICommand CancelCommand
        {
            get
            {
                if (cancelCommand == null)
                {
                    // Always executable; there is no condition on running Cancel.
                    cancelCommand = new RelayCommand(param => true,
                                                   param => Cancel());
                }
                return cancelCommand;
            }
        }

        public ICommand CallSelectCommand
        {
            get
            {
                if (callSelectCommand == null)
                {
                    // The command parameter is cast to string and used as the call id.
                    callSelectCommand = new RelayCommand(param => true,
                                                   param => this.OnCallSelected((string)param));
                }
                return callSelectCommand;
            }
        }

        /// <summary>
        /// Field initializers run before the constructor body, so the engine is resolved as soon as
        /// an instance is created.
        /// </summary>
        private IEngine engine = ServiceLocator.Current.GetInstance<IEngine>();
    }
}
