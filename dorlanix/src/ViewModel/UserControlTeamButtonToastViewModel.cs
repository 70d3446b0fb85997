/*
 * Backs the toast shown for a team-button call, exposing the caller and called-line details of the
 * first call info entry. The constructor passes the feature to UpdateFeatureData, which rejects a
 * null feature, a null call list or an empty call list. It then assigns Feature, whose setter
 * raises change notifications for the derived display properties. Those properties read
 * callInfoList[0] directly and rely on that validation. AnswerCall sends a pickup through the
 * engine, and a flag decides whether the follow-up action request is also sent.
 */
using System;
using System.Windows;
using Galdevia.UCA.SparkManager;
using CommonServiceLocator;
using dorlanix.Config;
using dorlanix.Log;

namespace dorlanix.ViewModel
{
    public class UserControlTeamButtonToastViewModel : ViewModelBase
    {
        private ASTFeature feature;

        /// <summary>
        /// Resolved from the service locator when the instance is created, so an IEngine must
        /// already be registered before this view model is constructed.
        /// </summary>
        private IEngine engine = ServiceLocator.Current.GetInstance<IEngine>();

        public ASTFeature Feature
        {
            get { return feature; }
            set
            {
                // The notifications below name the properties computed from the feature, so that
                // bound views re-read them after a new feature is set.
                feature = value;
                OnPropertyChanged("LineOwner");
                OnPropertyChanged("IsLineOwnerPresent");
                OnPropertyChanged("CallingName");
                OnPropertyChanged("IsCallingNamePresent");
                OnPropertyChanged("CallingNumber");
                OnPropertyChanged("IsCallingNumberPresent");
                OnPropertyChanged("CallingNameVisibility");
                OnPropertyChanged("CallingNumberVisibility");
                OnPropertyChanged("CallerInfoVisibility");
            }
        }

        public string LineOwner
        {
            get
            {
                // A null called name or number becomes empty before trimming. With name "Sales "
                // and number "4100" the combined text is "Sales 4100".
                string calledName = feature.callInfoList[0].called_name ?? string.Empty;
                string calledNum = feature.callInfoList[0].called_num ?? string.Empty;
                string combined = calledName.Trim() + " " + calledNum.Trim();

                // If both parts are empty, combined is a single space that trims to "", and the
                // result is the label followed by one space. IsLineOwnerPresent tests for exactly
                // that string.
                return string.Format("{0} {1}", Utility.GetResourceString("String_LabelCallFor"), combined.Trim());
            }
        }

        public bool IsLineOwnerPresent
        {
            get
            {
                return !LineOwner.Equals(Utility.GetResourceString("String_LabelCallFor") + " ");
            }
        }

        public string CallingName
        {
            get
            {
                string val = feature.callInfoList[0].calling_name ?? string.Empty;
                return val.Trim();
            }
        }

        public string CallingNumber
        {
            get
            {
                string val = feature.callInfoList[0].calling_num ?? string.Empty;
                return val.Trim();
            }
        }

        public bool IsCallingNamePresent
        {
            get { return !string.IsNullOrEmpty(CallingName); }
        }

        public bool IsCallingNumberPresent
        {
            get { return !string.IsNullOrEmpty(CallingNumber); }
        }

        public Visibility CallingNameVisibility
        {
            get
            {
                // An empty calling name gives Collapsed, and a present one gives Hidden, so in
                // neither case is the element shown by this property.
                if (!IsCallingNamePresent)
                {
                    return Visibility.Collapsed;
                }
                return Visibility.Hidden;
            }
        }

        public Visibility CallingNumberVisibility
        {
            get
            {
                if (!IsCallingNumberPresent)
                {
                    return Visibility.Collapsed;
                }
                return Visibility.Hidden;
            }
        }

        public Visibility CallerInfoVisibility
        {
            get
            {
                // An admin setting controls this. PrivateCallerInfoVisibility below returns the
                // opposite value, so exactly one of the two is Visible.
                if (!AdminConfig.UISettings.ShowTeamCallCallerInfo)
                {
                    return Visibility.Collapsed;
                }
                return Visibility.Visible;
            }
        }

        public Visibility PrivateCallerInfoVisibility
        {
            get
            {
                if (!AdminConfig.UISettings.ShowTeamCallCallerInfo)
                {
                    return Visibility.Visible;
                }
                return Visibility.Collapsed;
            }
        }

        public UserControlTeamButtonToastViewModel(ASTFeature feature)
        {
            UpdateFeatureData(feature);
        }

        public void UpdateFeatureData(ASTFeature feature)
        {
            if (feature == null)
            {
                throw new ArgumentNullException("feature");
            }
            if (feature.callInfoList == null)
            {
                throw new ArgumentNullException("feature.callInfoList");
            }
            // The length check guarantees that the getters' callInfoList[0] access succeeds.
            if (feature.callInfoList.Length == 0)
            {
                throw new ArgumentException("Empty call info list", "feature.callInfoList");
            }
            Feature = feature;
        }

        /// <summary>
        /// Answer the Call.
        /// </summary>
        public void AnswerCall()
        {
            ASTFeature tmpFeature = Feature;

            // The array has five slots. Slot 0 holds the action and slot 1 the destination, slot 2
            // is filled only conditionally, and the remaining slots stay null.
            ASTFeatureAttribute[] featureAttributes = new ASTFeatureAttribute[5];

            //Setup the attribute name/value pairs.
            ASTFeatureAttribute action = new ASTFeatureAttribute();
            action.name = "galdevia-cm-action";
            action.value = "pickup";
            featureAttributes[0] = action;

            ASTFeatureAttribute redirOverride = new ASTFeatureAttribute();
            redirOverride.name = "galdevia-cm-redirection-override";

            ASTFeatureAttribute destination = new ASTFeatureAttribute();
            destination.name = "galdevia-cm-destination";
            destination.value = tmpFeature.address;
            featureAttributes[1] = destination;

            // The override attribute is added only when its value is exactly "on" or "off".
            // Otherwise slot 2 stays null.
            if (redirOverride.value != null)
            {
                if (redirOverride.value.Equals("on") ||
                    redirOverride.value.Equals("off"))
                {
                    featureAttributes[2] = redirOverride;
                }
            }
            
            // Update the featureAttributes with array of ASTFeatureAttribute objects.
            tmpFeature.attributeList = featureAttributes;
            engine.RequestFeatureInvocation(Feature);

            // After the first call sets invocationInProgress, later calls stop here after sending
            // only the invocation. The flag is never cleared in this class.
            if (invocationInProgress)
            {
                return;
            }

            //Send the second part of the pickup request.
            actionReqId = engine.RequestFeatureAction(tmpFeature, FeatureAction.TYPE.REQUEST, tmpFeature.attributeList, tmpFeature.callInfoList[0].call_id);
            invocationInProgress = true;
        }

        private int actionReqId;

        private bool invocationInProgress = false;

     }
}
