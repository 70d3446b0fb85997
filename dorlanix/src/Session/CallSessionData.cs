using Galdevia.UCA.SparkManager;

namespace dorlanix.Session
{
    // Note that this class is exposed to data binding usage.
	public class CallSessionData
	{
        public Galdevia.UCA.SparkManager.MediaType.TYPE mediaType;
        public bool held = false;
        public bool remoteSession = false;
        public bool video = false;
        public bool videoAccepted = false;
        public bool videoRestartable = false;
        /// <summary>
        /// -1 marks an id that isn't set yet; the same holds for the other id fields here.
        /// </summary>
        public int connectionId = -1;
        public int contactId = -1;
        public string name = "";
        public string address = "";
        public bool isFocus = false;
        public CallDirection direction = CallDirection.OUTGOING;
        public int lineAppearanceId = -1;
        public int conferenceId = -1;
        public string lineAppearanceOwner = "";
        public string lineAppearanceOwnerLabel = "";
        public int targetId = Galdevia.UCA.SparkManager.MsgId.All;
        public string dialDigits = "";
        public ASTFeature featureData = null;
        public bool isPriorityCall = false;
        /// <summary>
        /// Null means security is not known, as distinct from false.
        /// </summary>
        public bool? isSecureCall = null;
        public bool isTransferRecall = false;
        public int signalManagerId = -1;

        /// <summary>
        /// True only when feature data exists and its fnu is "call-pickup"; null feature data gives
        /// false.
        /// </summary>
        public bool IsCallPickup()
        {
            if (featureData != null && featureData.fnu == "call-pickup")
            {
                return true;
            }

            return false;
            
        }

        /// <summary>
        /// Takes in a partial update of the same call, as the engine's session events give it:
        /// ids and texts only when set (-1 or empty keeps the current value), the security flag
        /// only when known, the priority and transfer-recall marks once raised. The contact and
        /// conference ids, the focus and remote flags and the feature data always follow the
        /// update, so -1 drops a stale contact or conference. The direction is never changed.
        /// </summary>
        public void Merge(CallSessionData update)
        {
            if (update.connectionId != -1)
                connectionId = update.connectionId;
            if (update.name != "")
                name = update.name;
            if (update.address != "")
                address = update.address;
            if (update.lineAppearanceId != -1)
                lineAppearanceId = update.lineAppearanceId;
            if (update.lineAppearanceOwner != "")
                lineAppearanceOwner = update.lineAppearanceOwner;
            if (update.lineAppearanceOwnerLabel != "")
                lineAppearanceOwnerLabel = update.lineAppearanceOwnerLabel;
            if (update.isSecureCall.HasValue)
                isSecureCall = update.isSecureCall;

            isPriorityCall = isPriorityCall || update.isPriorityCall;
            isTransferRecall = isTransferRecall || update.isTransferRecall;

            contactId = update.contactId;
            conferenceId = update.conferenceId;
            isFocus = update.isFocus;
            remoteSession = update.remoteSession;
            featureData = update.featureData;
        }
    }
}
