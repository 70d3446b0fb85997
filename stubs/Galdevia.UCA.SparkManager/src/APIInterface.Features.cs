// Engine stand-in (Galdevia.UCA.SparkManager.APIInterface): the station's feature buttons. The
// phone server that gives a station its features is not here: they are read from the settings
// (Configuration.StationFeatures, "fnu" or "fnu=address" in button order) and keep the state that
// invocations and actions give them, reported as the server reports a feature's change. A call to
// the station a call pickup or team button watches rings there, and the button shows it until the
// call is picked up or ends.
using System.Collections.Generic;
using System.Linq;

namespace Galdevia.UCA.SparkManager
{
    public partial class APIInterface
    {
        private const string ActionAttribute = "galdevia-cm-action";
        private const string DestinationAttribute = "galdevia-cm-destination";
        private const string EnhancedCallForwarding = "enhanced-call-forwarding";
        private const string CallPickup = "call-pickup";
        private const string Team = "team";

        private List<ASTFeature> features;
        private string featuresSetting;

        /// <summary>
        /// Each call ringing at a watched station (its calling leg), to the station's address.
        /// </summary>
        private readonly Dictionary<int, string> ringingAtStation = new Dictionary<int, string>();

        public void RequestFeatureButtonData()
        {
            lock (stateLock)
            {
                Post(new ASTFeaturesListResponse { statusCode = ReturnCode.SUCCESS, list = new ASTFeatureList { state = "full", feature = StationFeatures().Select(Copy).ToArray() } });
            }
        }

        /// <summary>
        /// A call pickup takes the call ringing at its station; a team button calls its member
        /// ("speeddial") or lists the calls ringing there for one to be picked up ("pickup"); the
        /// enhanced call forwarding reports its forwards; any other feature is turned on or off as
        /// its action attribute asks, keeping the other attributes sent (a forward's destination).
        /// </summary>
        public void RequestFeatureInvocation(ASTFeature feature)
        {
            ASTFeature stored = FindFeature(feature);
            string action = Attribute(feature.attributeList, ActionAttribute);
            ReturnCode result = ReturnCode.SUCCESS;
            int ringing = -1;
            if (stored == null)
            {
                result = ReturnCode.FEATURE_NOT_IMPLEMENTED;
            }
            else if (stored.fnu == CallPickup)
            {
                ringing = CallRingingAtStation(stored, null);
                result = ringing >= 0 ? ReturnCode.SUCCESS : ReturnCode.FEATURE_EXECUTION_FAILED;
            }
            else if (stored.fnu == Team)
            {
                if (action == "speeddial")
                {
                    CreateSession(stored.address, null, MediaType.TYPE.AUDIO);
                }
            }
            else if (stored.fnu != EnhancedCallForwarding)
            {
                if (action != "on" && action != "off")
                {
                    result = ReturnCode.FEATURE_PARAMETER_MISSING;
                }
                else
                {
                    lock (stateLock)
                    {
                        stored.state = action;
                        SetAttributes(stored, feature.attributeList);
                    }
                }
            }
            Post(new ASTFeatureInvocationResponse { statusCode = result, fnu = feature.fnu });
            if (ringing >= 0)
            {
                PickUp(stored, ringing);
            }
            else if (result == ReturnCode.SUCCESS && stored.fnu != Team)
            {
                PostFeature(stored);
            }
        }

        public int RequestFeatureAction(ASTFeature feature, FeatureAction.TYPE action, ASTFeatureAttribute[] attributes)
        {
            return RequestFeatureAction(feature, action, attributes, null);
        }

        /// <summary>
        /// Applying a team button, or requesting its call from the team call's pop-up, takes the
        /// call given; invoking the enhanced call forwarding
        /// stores the forwards sent, over a call to the server that ends once the feature has
        /// changed. Cancel and purge end the exchange and change nothing.
        /// </summary>
        public int RequestFeatureAction(ASTFeature feature, FeatureAction.TYPE action, ASTFeatureAttribute[] attributes, string callId)
        {
            int requestId = NextRequestId();
            ASTFeature stored = FindFeature(feature);
            ReturnCode result = stored == null ? ReturnCode.FEATURE_NOT_IMPLEMENTED : ReturnCode.SUCCESS;
            int serverCall = -1;
            int ringing = -1;
            if (stored != null && (action == FeatureAction.TYPE.APPLY || action == FeatureAction.TYPE.REQUEST))
            {
                ringing = CallRingingAtStation(stored, callId);
                result = ringing >= 0 ? ReturnCode.SUCCESS : ReturnCode.FEATURE_EXECUTION_FAILED;
            }
            else if (stored != null && action == FeatureAction.TYPE.INVOKE)
            {
                lock (stateLock)
                {
                    SetAttributes(stored, attributes);
                    if (stored.fnu == EnhancedCallForwarding)
                    {
                        stored.state = stored.attributeList.Any(a => a.name.EndsWith("-action") && a.value == "on") ? "on" : "off";
                    }
                    serverCall = nextId++;
                }
            }
            Post(new FeatureActionResponse { requestId = requestId, statusCode = result });
            if (ringing >= 0)
            {
                PickUp(stored, ringing);
            }
            if (serverCall >= 0)
            {
                Post(new SessionCreatedEvent { connectionId = serverCall, outgoing = true, remoteAddress = stored.address, remoteUserName = stored.address, lineAppearanceOwner = string.Empty });
                PostFeature(stored);
                Post(new SessionEndedEvent { connectionId = serverCall });
            }
            return requestId;
        }

        /// <summary>
        /// A call to a station a call pickup or team button watches rings there, not answered.
        /// </summary>
        private bool RingAtStation(CallSessionInformation call)
        {
            List<ASTFeature> watching;
            lock (stateLock)
            {
                watching = StationFeatures().Where(f => Watches(f, call.remoteAddress)).ToList();
                if (watching.Count == 0)
                {
                    return false;
                }
                ringingAtStation[call.connectionId] = call.remoteAddress;
                watching.ForEach(f => ShowStation(f, call.connectionId));
            }
            watching.ForEach(PostFeature);
            return true;
        }

        private void StopRingingAtStation(int callingLeg)
        {
            List<ASTFeature> watching;
            lock (stateLock)
            {
                string address;
                if (!ringingAtStation.TryGetValue(callingLeg, out address))
                {
                    return;
                }
                ringingAtStation.Remove(callingLeg);
                watching = StationFeatures().Where(f => Watches(f, address)).ToList();
                watching.ForEach(f => ShowStation(f, callingLeg));
            }
            watching.ForEach(PostFeature);
        }

        /// <summary>
        /// The calling leg of the call ringing at the feature's station (the one given, else the
        /// first), or -1.
        /// </summary>
        private int CallRingingAtStation(ASTFeature feature, string callId)
        {
            lock (stateLock)
            {
                KeyValuePair<int, string> ringing = ringingAtStation.FirstOrDefault(r => r.Value == feature.address && (string.IsNullOrEmpty(callId) || r.Key.ToString() == callId));
                return ringing.Value != null ? ringing.Key : -1;
            }
        }

        /// <summary>
        /// The ringing call is answered here: a new call of the user's, marked as picked up,
        /// joined to the calling leg.
        /// </summary>
        private void PickUp(ASTFeature feature, int callingLeg)
        {
            CallSessionInformation caller;
            CallSessionInformation picked;
            lock (stateLock)
            {
                if (!ringingAtStation.ContainsKey(callingLeg) || !sessions.TryGetValue(callingLeg, out caller))
                {
                    return;
                }
                picked = AnsweringLeg(caller);
            }
            Post(new SessionCreatedEvent
            {
                connectionId = picked.connectionId,
                outgoing = false,
                remoteAddress = picked.remoteAddress,
                remoteUserName = picked.remoteUserName,
                lineAppearanceOwner = string.Empty,
                propertyList = new[] { new Property { name = CallPickup, value = feature.address } }
            });
            Post(new EstablishedEvent { connectionId = picked.connectionId, conferenceId = -1 });
            Post(new EstablishedEvent { connectionId = caller.connectionId, conferenceId = -1 });
            StopRingingAtStation(caller.connectionId);
        }

        private static bool Watches(ASTFeature feature, string address)
        {
            return (feature.fnu == CallPickup || feature.fnu == Team) && !string.IsNullOrEmpty(feature.address) && feature.address == address;
        }

        /// <summary>
        /// The calls ringing at the feature's station: a call pickup is alerting with them, a team
        /// button rings with them; when none is left, the call that stopped is shown no longer
        /// alerting.
        /// </summary>
        private void ShowStation(ASTFeature feature, int changedCall)
        {
            FeatureCallInfo[] ringing = ringingAtStation.Where(r => r.Value == feature.address).Select(r => CallInfo(r.Key, feature.address, "yes")).ToArray();
            if (feature.fnu == CallPickup)
            {
                feature.state = ringing.Length > 0 ? "alerting" : "off";
                feature.callInfoList = ringing.Length > 0 ? ringing : null;
            }
            else
            {
                feature.ringState = ringing.Length > 0 ? RingingState.TYPE.SLOW : RingingState.TYPE.UNDEFINED;
                feature.callInfoList = ringing.Length > 0 ? ringing : new[] { CallInfo(changedCall, feature.address, "no") };
            }
        }

        private FeatureCallInfo CallInfo(int callingLeg, string station, string alert)
        {
            return new FeatureCallInfo { call_id = callingLeg.ToString(), alert = alert, calling_name = account, calling_num = account, called_name = station, called_num = station };
        }

        private void PostFeature(ASTFeature feature)
        {
            lock (stateLock)
            {
                Post(new FeatureDataEvent { feature = Copy(feature) });
            }
        }

        private ASTFeature FindFeature(ASTFeature feature)
        {
            lock (stateLock)
            {
                return StationFeatures().FirstOrDefault(f => f.fnu == feature.fnu && (!feature.locationSpecified || f.location == feature.location));
            }
        }

        /// <summary>
        /// The features the settings name, made again when the setting changes.
        /// </summary>
        private List<ASTFeature> StationFeatures()
        {
            string setting = Configuration.Instance.StationFeatures;
            if (features == null || setting != featuresSetting)
            {
                featuresSetting = setting;
                features = Configuration.StringToList(setting, ",").Select((entry, index) => NewFeature(entry.Split('='), index + 1)).ToList();
            }
            return features;
        }

        /// <summary>
        /// A feature off, at its place among the buttons. Forwarding to a number asks the user
        /// for the destination; the enhanced call forwarding holds its forwards, all off.
        /// </summary>
        private static ASTFeature NewFeature(string[] entry, int location)
        {
            string fnu = entry[0].Trim();
            bool forwarding = fnu == "call-forwarding-all" || fnu == "call-forwarding-busy-no-answer";
            ASTFeatureAttribute[] attributes = new ASTFeatureAttribute[0];
            if (forwarding)
            {
                attributes = new[] { new ASTFeatureAttribute { name = ActionAttribute, value = "off" }, new ASTFeatureAttribute { name = DestinationAttribute, value = string.Empty } };
            }
            else if (fnu == EnhancedCallForwarding)
            {
                attributes = (from kind in new[] { "cfall", "cfbusy", "cfnr" }
                              from side in new[] { "external", "internal" }
                              from part in new[] { "dest", "action" }
                              select new ASTFeatureAttribute { name = "galdevia-cm-" + kind + "-" + side + "-" + part, value = part == "dest" ? string.Empty : "off" }).ToArray();
            }
            return new ASTFeature
            {
                fnu = fnu,
                address = entry.Length > 1 ? entry[1].Trim() : string.Empty,
                label = string.Empty,
                location = location,
                locationSpecified = true,
                state = "off",
                type = fnu == Team ? "show-screen" : forwarding ? "complex" : "simple",
                requiredAttributeList = forwarding ? new[] { ActionAttribute, DestinationAttribute }
                    : fnu == Team || fnu == CallPickup || fnu == EnhancedCallForwarding ? null : new[] { ActionAttribute },
                attributeList = attributes,
                Override = "no",
                SACCFOverride = "no",
                rerouteDest = "no"
            };
        }

        private static void SetAttributes(ASTFeature feature, ASTFeatureAttribute[] attributes)
        {
            List<ASTFeatureAttribute> kept = feature.attributeList.ToList();
            foreach (ASTFeatureAttribute attribute in (attributes ?? new ASTFeatureAttribute[0]).Where(a => a != null))
            {
                kept.RemoveAll(a => a.name == attribute.name);
                kept.Add(new ASTFeatureAttribute { name = attribute.name, value = attribute.value });
            }
            feature.attributeList = kept.ToArray();
        }

        private static string Attribute(ASTFeatureAttribute[] attributes, string name)
        {
            ASTFeatureAttribute found = (attributes ?? new ASTFeatureAttribute[0]).FirstOrDefault(a => a != null && a.name == name);
            return found != null ? found.value : null;
        }

        /// <summary>
        /// The client changes the feature data it is given; it gets a copy of the engine's.
        /// </summary>
        private static ASTFeature Copy(ASTFeature feature)
        {
            return new ASTFeature
            {
                address = feature.address,
                attributeList = feature.attributeList.Select(a => new ASTFeatureAttribute { name = a.name, value = a.value }).ToArray(),
                callInfoList = feature.callInfoList?.ToArray(),
                featureSource = feature.featureSource,
                fnu = feature.fnu,
                idleState = feature.idleState,
                label = feature.label,
                location = feature.location,
                locationSpecified = feature.locationSpecified,
                Override = feature.Override,
                requiredAttributeList = feature.requiredAttributeList?.ToArray(),
                rerouteDest = feature.rerouteDest,
                ringState = feature.ringState,
                SACCFOverride = feature.SACCFOverride,
                state = feature.state,
                type = feature.type
            };
        }
    }
}
