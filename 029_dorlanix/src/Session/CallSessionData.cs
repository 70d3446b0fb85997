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
    }
}
