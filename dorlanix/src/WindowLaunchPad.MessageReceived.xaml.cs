/*
 * Handles every message the Spark engine raises for the launch pad window, on the window's own UI
 * thread. OnMessageReceived is called on the engine's thread. It re-queues itself on the window's
 * dispatcher and then walks a chain of type tests, so exactly one branch runs for each message.
 * Most branches log a failed response, show a message box, or pass the message on to call
 * appearances, the bridge conference view, the call log, voicemail, audio settings panels or
 * directory settings. Startup must run in this order: RegisterApplicationResponse, then a ready
 * StartupStatusResponse, then GetAudioDevicesResponse. Branches also share window fields across
 * messages, such as the pending conference ids, the SC restored flag, the missed-call gate and the
 * signal manager id.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Interop;
using System.Windows.Threading;
using System.Management;

using Galdevia.UCA.SparkManager;
using Galdevia.UCA.URIHandler;
using Galdevia.UCA.PresenceNotificationService.Contract;
using Galdevia.UCA.PresenceNotificationService.Server;

using AVCPanel;
using dorlanix.Config;
using dorlanix.Info;
using dorlanix.Log;
using dorlanix.ViewModel;
using dorlanix.Session;
using System.IO;
using Microsoft.Win32;
using Unity;
using Ionic.Zip;

namespace dorlanix
{
	public partial class WindowLaunchPad : Window
	{
		#region API Message Received
		/// <summary>
		/// This event is delegated to the launchpad MainWindow.  Depending on the incoming message type,
		/// the CUI will respond appropriately.
		/// </summary>
		public void OnMessageReceived(object sender, ReceivedEventArgs e)    // called by event, so on Engine thread
		{
			// Any exception thrown by a branch is logged at the bottom and swallowed, so the
			// engine thread and the dispatcher never see it. Steps that ran before the throw are
			// not rolled back.
			try
			{
				// On the engine thread CheckAccess is false. BeginInvoke queues this same method
				// with the same sender and args on the window's dispatcher and returns at once, so
				// the engine thread does not wait for UI work. On the second pass CheckAccess is
				// true. Messages queued at the same Normal priority are run in the order they were
				// queued, so engine messages keep their arrival order.
				if (!CheckAccess())  // make sure we're using our own thread...not the engine's if not
				{
					// The handler is wrapped in an EventHandler delegate so the dispatcher can
					// call it with the two original arguments.
					Dispatcher.BeginInvoke(DispatcherPriority.Normal, new EventHandler<ReceivedEventArgs>(OnMessageReceived), sender, e);
					return;
				}

				// The chain uses 'is' tests and the first match wins. A null msg, or a type not
				// listed here, matches no branch, and the call ends quietly with nothing done.
				if (e.msg is ShutdownStartedEvent)
				{
					ShutdownStartedEvent msg = (ShutdownStartedEvent)e.msg;
				}
				else if (e.msg is EncryptionErrorEvent)
				{
					// encryptionErrorEventDisplayed latches after the first box, so repeated
					// encryption errors show one alert. This handler never clears the flag. While
					// the admin setting is off, the flag stays false, so an alert can still appear
					// later if the setting becomes true.
					if (!encryptionErrorEventDisplayed && AdminConfig.UISettings.ShowEncryptionErrorMsg)
					{
						// Title and text come from window resources. FindResource throws if a key
						// is missing, and that exception ends up in the catch below.
						WindowMessageBox windowMessageBox = WindowMessageBox.Create(this, FindResource("String_TitleCryptoApiError").ToString(), FindResource("String_MessageCryptoApiError").ToString(), WindowMessageBox.MessageType.ALERT);
						windowMessageBox.Show();
						encryptionErrorEventDisplayed = true;
					}
				}
				else if (e.msg is RegisterApplicationResponse)
				{
					RegisterApplicationResponse msg = (RegisterApplicationResponse)e.msg;
					// The status code is cast to the enum without a range check. A value that
					// matches no enum member still differs from SUCCESS and is handled as a
					// failure.
					ReturnCode statusCode = (ReturnCode)msg.statusCode;

					if (statusCode != ReturnCode.SUCCESS)
					{
						DorlaNixLogger.LoggerInstance.LogError("FAILED: message[{0}], satus[{1}], reason[{2}]",
							msg, statusCode, msg.reason);
						// Without a registered application nothing else can start, so the branch
						// reports the failure and returns before it asks for startup status or
						// starts the retry timer.
						InitializationFailure("Failed to initialize Spark API.");
						return;
					}
					else
					{
						// This starts the startup sequence: ask for status and start the retry
						// timer. The timer is stopped only in the StartupStatusResponse branch,
						// and only when that response reports ready.
						engine.RequestStartupStatus();
						m_sparkAppReadyRetryTimer.Start();

						DorlaNixLogger.LoggerInstance.LogDebug("Spark API initialized.");
                        OneXCSystemLogger.LoggerInstance.LogNotice("Spark API initialized.");

                        // The flag is set before logger registration is requested. The
                        // RegisterLoggerResponse branch further down only logs when registration
                        // fails; it does not change this flag.
                        isSparkApiInitialized = true;
                        // The client's current log settings are sent to the engine so both sides
                        // log with the same settings.
                        engine.RequestRegisterLogger(DorlaNixLogger.LoggerInstance.GetLogSettings());

                    }
				}
				else if (e.msg is StartupStatusResponse)
				{
					StartupStatusResponse msg = (StartupStatusResponse)e.msg;
					bool isReady = msg.isReady;

					// A not-ready response does nothing here, and the retry timer keeps running.
					if (isReady)
					{
						// Each ready response stops the timer and runs InitializeConfig. Nothing
						// in this branch checks whether a ready response was already handled.
						m_sparkAppReadyRetryTimer.Stop();

						DorlaNixLogger.LoggerInstance.LogDebug("Initializing Spark configuration.");
						// Configuration is loaded only after the engine reports ready. Loading it
						// earlier would query an engine that is not yet running.
						InitializeConfig();
					}
				}
				else if (e.msg is ShutdownResponse)
				{
					ShutdownResponse msg = (ShutdownResponse)e.msg;
					ReturnCode statusCode = (ReturnCode)msg.statusCode;

					if (statusCode != ReturnCode.SUCCESS)
					{
						DorlaNixLogger.LoggerInstance.LogError("FAILED: message[{0}], satus[{1}], reason[{2}]",
							msg, statusCode, msg.reason);
					}
				}
				else if (e.msg is GetSettingsResponse)
				{
					GetSettingsResponse msg = (GetSettingsResponse)e.msg;
					ReturnCode statusCode = (ReturnCode)msg.statusCode;

					if (statusCode != ReturnCode.SUCCESS)
					{
						DorlaNixLogger.LoggerInstance.LogError("FAILED: message[{0}], satus[{1}], reason[{2}]",
							msg, statusCode, msg.reason);
					}
				}
				else if (e.msg is SetSettingsResponse)
				{
					SetSettingsResponse msg = (SetSettingsResponse)e.msg;
					ReturnCode statusCode = (ReturnCode)msg.statusCode;

					if (statusCode != ReturnCode.SUCCESS)
					{
						DorlaNixLogger.LoggerInstance.LogError("FAILED: message[{0}], satus[{1}], reason[{2}]",
							msg, statusCode, msg.reason);
					}
				}
				else if (e.msg is CapabilitiesUpdatedEvent)
				{
					CapabilitiesUpdatedEvent msg = (CapabilitiesUpdatedEvent)e.msg;

					// A null appearance list leaves the bridge identities unchanged, even under
					// H.323.
					if (msg.lineAppearance != null)
					{
						// Under H.323 the identity list is rebuilt from scratch. Under other
						// protocols the new appearances are added to the entries already held.
						if (UsingH323)
						{
							ClearBridgeIdentities();
						}

						foreach (LineAppearance appearance in msg.lineAppearance)
						{
							// Appearances with an empty owner string are not bridged lines and are
							// skipped.
							if (appearance.owner != "")
							{
								AddBridgeIdentity(new BridgeData(appearance.owner, appearance.label, appearance.id, appearance.location));
							}
						}
					}
				}
				else if (e.msg is RingerOnOffListUpdatedEvent)
				{
					RingerOnOffListUpdatedEvent msg = (RingerOnOffListUpdatedEvent)e.msg;

					if (msg.ringerOnOffList != null)
					{
						// The whole list reference is replaced. A null list keeps the previous
						// one.
						ringerOnOffList = msg.ringerOnOffList;
					}
				}
				else if (e.msg is SCConnectionStateEvent)
				{
					SCConnectionStateEvent msg = (SCConnectionStateEvent)e.msg;

					// Connection state changes are ignored unless the user is logged in or
					// failover mode is on. Before login no notification appears and
					// SCConnectionIsRestored is left untouched.
					if (endpointManager.IsLoggedIn || Info.EndpointManager.m_bFailoverMode)
					{
						switch (msg.state)
						{
							// A lost connection shows the lost notice and clears the restored
							// flag, so the next Connected event shows a restored notice.
							case SCConnectionStateType.State_LostConnection:
								viewModel.AddSmallSizedNotification(FindResource("String_MessageSCConnectionLost").ToString(),
									FindResource("String_MessageSCConnectionLostDetails").ToString(),
									UserControlNotificationViewModel.NotificationTypes.SC_CONNECTION_LOST);

								SCConnectionIsRestored = false;
								break;
							case SCConnectionStateType.State_Connected:
								// The lost notice is removed once the connection is back, so the
								// two notices do not show at the same time.
								if (viewModel.FindNotificationByType(UserControlNotificationViewModel.NotificationTypes.SC_CONNECTION_LOST) != null)
								{
									viewModel.RemoveNotificationsByType(UserControlNotificationViewModel.NotificationTypes.SC_CONNECTION_LOST);
								}

								// The flag stops duplicate restored notices. Example: Lost sets it
								// false; the next Connected shows "restored" and sets it true; a
								// second Connected adds nothing. Disconnected also clears it, so
								// Disconnected followed by Connected shows the restored notice
								// too.
								if (!SCConnectionIsRestored)
								{
									SCConnectionIsRestored = true;
									viewModel.AddSmallSizedNotification(FindResource("String_MessageSCConnectionRestored").ToString(),
										FindResource("String_MessageASTConnectionRestoredDetails").ToString(),
										UserControlNotificationViewModel.NotificationTypes.SC_CONNECTION_RESTORED);

									// Only SIP sessions ask the engine for session data again
									// after reconnecting.
									if (UsingSIP)
									{
										engine.RequestSessionData();
									}
								}
								break;
							// An orderly disconnect clears both notices and the flag, so the user
							// sees neither lost nor restored.
							case SCConnectionStateType.State_Disconnected:
								viewModel.RemoveNotificationsByType(UserControlNotificationViewModel.NotificationTypes.SC_CONNECTION_LOST);
								viewModel.RemoveNotificationsByType(UserControlNotificationViewModel.NotificationTypes.SC_CONNECTION_RESTORED);

								SCConnectionIsRestored = false;
								break;
						}
					}
				}
				else if (e.msg is SignalingServiceStatusEvent)
				{
					SignalingServiceStatusEvent msg = (e.msg as SignalingServiceStatusEvent);

                    // The active signal manager id and BSM flag are recorded only for an Available
                    // status under SIP when LoginMode is not 2. Any other status keeps the
                    // previous values.
                    if (msg.status == ServiceAvailabilityStatus.TYPE.Available && UsingSIP && SparkConfig.LoginMode != 2)
                    {
						ActiveSignalManagerId = msg.ActiveSignalManagerId;
						isBSMinUse = msg.BSM;
                    }
					
				}
				else if (e.msg is LoginCompleteRequest)
				{
					LoginCompleteRequest msg = (e.msg as LoginCompleteRequest);

					// When the recorded BSM flag is set and login completes against a different
					// target, call appearances go to limited state and the new id is adopted.
					// Example: recorded id 1 with BSM true and target 2 marks the calls limited,
					// then stores 2 and clears the flag. A later request with target 3 does
					// nothing until another status event sets the flag again.
					if (isBSMinUse && msg.targetId != ActiveSignalManagerId)
					{
						SetLimitedStateForCallAppearences();
						ActiveSignalManagerId = msg.targetId;
						isBSMinUse = false;
					}
				}
				else if (e.msg is IncomingSessionEvent)
				{
					IncomingSessionEvent msg = (e.msg as IncomingSessionEvent);

					// With the portal option on, the missed-call indicator is enabled by the first
					// incoming session. With it off, the flag is set when call history loads.
					if (SparkConfig.UserEnableOneXPortal)
					{
						allowMissedCallIndicator = true;
					}

					// Only audio and video sessions get a call appearance. Other media types get
					// no flashing, no appearance and no toast.
					if (msg.mediaType == (MediaType.TYPE.AUDIO)
						|| msg.mediaType == (MediaType.TYPE.VIDEO))
					{
						// The call data is built only from the event. contactId keeps the
						// CallSessionData default unless the event says it is specified.
						CallSessionData data = new CallSessionData();
						data.connectionId = msg.connectionId;
						data.name = msg.remoteUserName;
						data.address = msg.remoteAddress;
						data.direction = CallDirection.INCOMING;
						data.lineAppearanceId = msg.lineAppearanceId;
						data.remoteSession = msg.remoteSession;
						data.mediaType = msg.mediaType;
						data.targetId = msg.targetId;

						if (msg.remoteUserContactIdSpecified)
						{
							data.contactId = msg.remoteUserContactId;
						}

						// For a bridged line the owner's label is looked up and the identity is
						// marked busy. The SessionEndedEvent branch marks it available again when
						// the appearance ends.
						if (msg.lineAppearanceOwner != "")
						{
							data.lineAppearanceOwner = msg.lineAppearanceOwner;
							data.lineAppearanceOwnerLabel = GetBridgeIdentityLabel(msg.lineAppearanceId, msg.lineAppearanceOwner);
							SetBridgeIdentityAvailability(msg.lineAppearanceId, msg.lineAppearanceOwner, false);
						}

						if (msg.propertyList != null)
						{
							// The loop stops at the first of the two property names it finds, so
							// at most one flag is set. Example: a list of transfer-recall then
							// priority-call sets only isTransferRecall. SessionUpdatedEvent scans
							// the whole list instead.
							foreach (Property prop in msg.propertyList)
							{
								if (prop.name == "priority-call")
								{
									data.isPriorityCall = true;
									break;
								}

								if (prop.name == "transfer-recall")
								{
									data.isTransferRecall = true;
									break;
								}
							}
						}

						DorlaNixLogger.LoggerInstance.LogDebug("Incoming audio session: name[{0}], address[{1}], id[{2}]",
							msg.remoteUserName, msg.remoteAddress, msg.connectionId);

						// The window starts flashing for the ringing call. Flashing stops in the
						// EstablishedEvent, SessionEndedEvent and SessionDeniedEvent (code 0)
						// branches.
						Utility.StartFlashing(this);

						// If an appearance with this connection id already exists, for example one
						// made by SessionCreatedEvent, it is updated in place so no duplicate
						// appears.
						UserControlCallAppearance uc = GetCallAppearance(msg.connectionId);

						if (uc == null)
						{
							CreateCallAppearance(data);
						}
						else
						{
							uc.Update(data);
						}

						// send toast notification if enabled
						if (SparkConfig.EnablePopupAlerts)
						{
							// The toast is added only when popup alerts are on. Removal calls
							// elsewhere run whether or not one was added.
							ToastWindowsManager.AddCallNotification(data);
						}
					}
				}
				else if (e.msg is EstablishedEvent)
				{
					// The 'is' test above means the 'as' cast cannot yield null here.
					EstablishedEvent msg = e.msg as EstablishedEvent;

					DorlaNixLogger.LoggerInstance.LogDebug("Established audio session: id[{0}]", msg.connectionId);
					// Flashing stops for any established session, even one with no matching
					// appearance.
					Utility.StopFlashing(this);

					UserControlCallAppearance uc = GetCallAppearance(msg.connectionId);
					if (uc != null)
					{
						// The appearance's existing data is reused and only the secure flag is
						// changed, so fields set when the call began are kept.
						CallSessionData data = uc.GetCallData();
						data.isSecureCall = msg.E2ESecurityIndication;
						uc.Update(data);

						// invoke appearance update
						uc.Establish();
						// Quick call features are refreshed after Establish so they reflect the
						// appearance's new state.
						UpdateQuickCallFeatures();

						// After a call is established, every appearance in the panel marked
						// LimitedService is ended.
						foreach (UserControlCallAppearance call in StackPanelCallAppearances.Children)
						{
							if (call.LimitedService)
							{
								EndCall(call);
							}
						}
					}

					// The call's toast is removed even when no appearance matched the connection
					// id.
					ToastWindowsManager.RemoveCallNotification(msg.connectionId);

					// A pending SIP conference merge needs at least two calls. With one call, the
					// else branch only resets the pending parameters, and the merge is dropped.
					if (isPendingSipConferenceOtherNumber && GetCallsCount() > 1)
					{
                        // Case 1: the earlier call was already in a conference (id above -1), so
                        // the newly established connection is moved into it.
                        if(previousPendingSipConferenceId > -1)
                        {
							engine.RequestMovingSessionToConference(msg.connectionId, previousPendingSipConferenceId);
							ResetPendingSipConferenceParameters();
						}
                        else if(msg.conferenceId > -1)
                        {
							// Case 2: the newly established session is itself a conference, so the
							// earlier pending connection is moved into it.
							engine.RequestMovingSessionToConference(previousPendingSipConnectionId, msg.conferenceId);
							ResetPendingSipConferenceParameters();
						}
                        else
                        {
							// Case 3: neither side is a conference. Both ids are stored, a new
							// conference is requested on the earlier call's line appearance, and
							// the ConferenceCreatedEvent branch moves each stored id into it. The
							// list is cleared first so ids from an earlier attempt are not moved
							// too.
							m_PendingConferenceConnectionIds.Clear();
							m_PendingConferenceConnectionIds.Add(msg.connectionId);
							m_PendingConferenceConnectionIds.Add(previousPendingSipConnectionId);
							engine.RequestCreateConference(previousPendingSipLineAppearanceId);
							ResetPendingSipConferenceParameters();
						}
					}
					else
					{
						//Normal call session
						DorlaNixLogger.LoggerInstance.LogDebug("Normal Call Session Established");
						// A plain call also clears any pending conference parameters, so an old
						// request cannot join a later call.
						ResetPendingSipConferenceParameters();
					}
				}
				else if (e.msg is SessionEndedEvent)
				{
					SessionEndedEvent msg = (e.msg as SessionEndedEvent);
					// The search box is cleared on every session end, even for an unknown
					// connection.
					this.SearchControl.TextBoxSearch.Text = "";

					// During an enhanced call forward invocation the view model also sees the end
					// event, but processing here still goes on. SessionCreatedEvent, by contrast,
					// is diverted.
					if (WindowEnhancedCallForwardViewModel.IsInvocationInProgress())
					{
						WindowEnhancedCallForwardViewModel.OnMessageReceived(e.msg);
					}

					Utility.StopFlashing(this);

					UserControlCallAppearance uc = GetCallAppearance(msg.connectionId);
					if (uc != null)
					{
						CallSessionData data = uc.GetCallData();

						// A bridged line identity is made available again when its call ends. The
						// null check covers an appearance that has no call data.
						if (data != null && data.lineAppearanceOwner != "")
						{
							SetBridgeIdentityAvailability(data.lineAppearanceId, data.lineAppearanceOwner, true);
						}

						// The appearance is removed before features are refreshed and the last
						// appearance is activated, so neither counts the ended call.
						RemoveCallAppearance(uc);
						UpdateQuickCallFeatures();

						ToastWindowsManager.RemoveCallNotification(msg.connectionId);

						// An open call action window is closed, because it may refer to the call
						// that just ended.
						if (WindowCallAction.GetInstance() != null)
						{
							WindowCallAction.GetInstance().Close();
						}

						ActivateLastCallAppearance();
					}

					// Remaining appearances in the ignore view go back to the plain incoming view.
					// The established view is applied again as it is.
					foreach (UserControlCallAppearance appearance in StackPanelCallAppearances.Children)
					{
						if (appearance.CallButtons.GetButtonView() == UserControlCallButtons.ButtonView.INCOMING_IGNORE)
						{
							appearance.CallButtons.SetButtonView(UserControlCallButtons.ButtonView.INCOMING);
						}
						else if (appearance.CallButtons.GetButtonView() == UserControlCallButtons.ButtonView.ESTABLISHED)
						{
							appearance.CallButtons.SetButtonView(UserControlCallButtons.ButtonView.ESTABLISHED);
                        }
                    }
				}
				else if (e.msg is SessionUpdatedEvent)
				{
					SessionUpdatedEvent msg = (e.msg as SessionUpdatedEvent);

					// Updates for a connection with no appearance are dropped.
					UserControlCallAppearance uc = GetCallAppearance(msg.connectionId);
					if (uc != null)
					{
						// A new data object is filled, not the stored one. Only the fields set
						// below carry event values; the rest keep CallSessionData defaults when
						// handed to Update.
						CallSessionData data = new CallSessionData();
						data.connectionId = msg.connectionId;
						data.name = msg.remoteUserName;
						data.address = msg.remoteAddress;
						data.remoteSession = msg.remoteSession;

						// If the E.164 form of the remote address contains the stored address, the
						// stored value is widened to that form. Example: stored "1234" and remote
						// "+15551234" make the stored value "+15551234".
						if (Utility.Format164Number(msg.remoteAddress).Contains(m_sMxAddress))
						{
							m_sMxAddress = Utility.Format164Number(msg.remoteAddress);
						}

						// -1 marks a session with no conference. Other branches test conferenceId
						// > -1 for the same meaning.
						if (msg.conferenceIdSpecified)
						{
							data.conferenceId = msg.conferenceId;
						}
						else
						{
							data.conferenceId = -1;
						}

						// A contact id is kept only for a non-conference session. Otherwise -1
						// clears a contact that may since have been removed.
						if (msg.remoteUserContactIdSpecified && !msg.conferenceIdSpecified)
						{
							data.contactId = msg.remoteUserContactId;
						}
						else
						{
							// Reset the contact ID, in case it has been removed.
							data.contactId = -1;
						}

						// Reset the isFocus flag to be false to avoid incoming call stuck and no call accepted issues
						data.isFocus = false;

						// Unlike the incoming and created branches, every property is scanned
						// here, so isfocus, priority-call and transfer-recall can all be set
						// together.
						if (msg.propertyList != null)
						{
							foreach (Property prop in msg.propertyList)
							{
								if (prop.name == "isfocus")
								{
									data.isFocus = true;
								}
								else if (prop.name == "priority-call")
								{
									data.isPriorityCall = true;
								}
								else if (prop.name == "transfer-recall")
								{
									data.isTransferRecall = true;
								}
							}
						}

						// if anybody answers a call, clear notification.
						if (!uc.IsRemoteSession() && msg.remoteSession)
						{
							ToastWindowsManager.RemoveCallNotification(msg.connectionId);
						}

						// The secure flag changes only when the event specifies it. Otherwise
						// isSecureCall keeps the CallSessionData default.
						if (msg.E2ESecurityIndicationSpecified)
						{
							data.isSecureCall = msg.E2ESecurityIndication;
						}

						uc.Update(data);
						UpdateQuickCallFeatures();

						// The toast is refreshed from the appearance's data after Update, so it
						// shows the merged state, not just this event's fields.
						ToastWindowsManager.UpdateCallNotification(uc.GetCallData());
					}
				}
				else if (e.msg is HeldEvent)
				{
					HeldEvent msg = (e.msg as HeldEvent);
					// The search box is cleared on hold. UnheldEvent refills it from the
					// established call's dial digits.
					this.SearchControl.TextBoxSearch.Text = "";

					UserControlCallAppearance uc = GetCallAppearance(msg.connectionId);
					if (uc != null)
					{
						// The secure icon is hidden while held. The Unheld branch restores it from
						// the stored isSecureCall.
						uc.UpdateSecureCallIcon(false);
						uc.Hold();
						UpdateQuickCallFeatures();
					}
				}
				else if (e.msg is UnheldEvent)
				{
					UnheldEvent msg = (e.msg as UnheldEvent);

					UserControlCallAppearance uc = GetCallAppearance(msg.connectionId);
					if (uc != null)
					{
						uc.Unhold();
						UpdateQuickCallFeatures();
						// After Unhold, the search box is filled with dialDigits of the call
						// returned by GetEstablishedCall.
						this.SearchControl.TextBoxSearch.Text = GetEstablishedCall().dialDigits;

						CallSessionData data = uc.GetCallData();
						uc.UpdateSecureCallIcon(data.isSecureCall);
					}
				}
				// conference held
				else if (e.msg is ConferenceHeldEvent)
				{
					ConferenceHeldEvent msg = (e.msg as ConferenceHeldEvent);

					// A conference hold is applied only if the appearance is not already held, so
					// repeated events are harmless. The resumed branch mirrors this by unholding
					// only a held appearance.
					UserControlCallAppearance uc = GetCallAppearanceByConferenceId(msg.conferenceId);
					if ((uc != null) && !uc.IsCallHeld)
					{
						uc.Hold();
						UpdateQuickCallFeatures();
					}
				}
				// conference resumed
				else if (e.msg is ConferenceResumedEvent)
				{
					ConferenceResumedEvent msg = (e.msg as ConferenceResumedEvent);

					UserControlCallAppearance uc = GetCallAppearanceByConferenceId(msg.conferenceId);
					if ((uc != null) && uc.IsCallHeld)
					{
						uc.Unhold();
						UpdateQuickCallFeatures();
					}
				}
				else if (e.msg is SessionCreatedEvent)
				{
					SessionCreatedEvent msg = (e.msg as SessionCreatedEvent);

					// During an enhanced call forward invocation, created sessions belong to that
					// feature. They go to its view model and no call appearance is created.
					if (WindowEnhancedCallForwardViewModel.IsInvocationInProgress())
					{
						DorlaNixLogger.LoggerInstance.LogDebug("SessionCreatedEvent during ECF invocation, do not create call session");
						WindowEnhancedCallForwardViewModel.OnMessageReceived(e.msg);
					}
					else if (msg.connectionId > -1)
					{
						CallSessionData data = new CallSessionData();
						data.connectionId = msg.connectionId;
						data.name = msg.remoteUserName;
						data.address = msg.remoteAddress;
						// outgoing false means INCOMING and true means OUTGOING.
						if (msg.outgoing == false)
						{
							data.direction = CallDirection.INCOMING;
						}
						else
						{
							data.direction = CallDirection.OUTGOING;
						}
						data.lineAppearanceId = msg.lineAppearanceId;
						data.remoteSession = msg.remoteSession;

						if (msg.remoteUserContactIdSpecified)
						{
							data.contactId = msg.remoteUserContactId;
						}

						// For a bridged line the identity is marked busy, as in the incoming
						// branch. The SessionEndedEvent branch releases it.
						if (msg.lineAppearanceOwner != "")
						{
							data.lineAppearanceOwner = msg.lineAppearanceOwner;
							data.lineAppearanceOwnerLabel = GetBridgeIdentityLabel(msg.lineAppearanceId, msg.lineAppearanceOwner);
							SetBridgeIdentityAvailability(msg.lineAppearanceId, msg.lineAppearanceOwner, false);
						}

						if (msg.propertyList != null)
						{
							// As in the incoming branch, the loop stops at the first priority-call
							// or transfer-recall property, so at most one flag is set.
							foreach (Property prop in msg.propertyList)
							{
								if (prop.name == "priority-call")
								{
									data.isPriorityCall = true;
									break;
								}

								if (prop.name == "transfer-recall")
								{
									data.isTransferRecall = true;
									break;
								}
							}
						}

						UserControlCallAppearance uc = null;

						// A session created by call pickup reuses the pickup appearance instead of
						// a lookup by connection id.
						if (IsCreatedSessionCallPickup(msg))
						{
							uc = GetCallPickupAppearance();
						}
						else
						{
							uc = GetCallAppearance(msg.connectionId);
						}

						// A new appearance is created when none exists. If the session is already
						// remote, it is shown as established right away.
						if (uc == null)
						{
							uc = CreateCallAppearance(data);

							if (data.remoteSession)
							{
								uc.Establish();
							}
						}
						else
						{
							uc.Update(data);
						}
					}
				}
				else if (e.msg is DeliveredEvent)
				{
					// Delivery updates only the remote name. The appearance's contact id is copied
					// in unless it is -1, so Update is not handed a default contact.
					DeliveredEvent msg = (e.msg as DeliveredEvent);

					UserControlCallAppearance uc = GetCallAppearance(msg.connectionId);
					if (uc != null)
					{
						CallSessionData newCallData = new CallSessionData();
						newCallData.name = msg.remoteUserName;
						if (uc.ContactId != -1)
						{
							newCallData.contactId = uc.ContactId;
						}
						uc.Update(newCallData);
					}
				}
				else if (e.msg is SessionDeniedEvent)
				{
					SessionDeniedEvent msg = (e.msg as SessionDeniedEvent);

					// Only denial code 0 is handled. Any other code leaves the appearance and the
					// toast untouched.
					if (msg.denialCode == 0)
					{
						UserControlCallAppearance uc = GetCallAppearance(msg.connectionId);
						if (uc != null)
						{
							Utility.StopFlashing(this);
							// Ignore is called on the appearance only when one exists. The toast
							// below is removed whether or not it does.
							uc.Ignore();
						}

						ToastWindowsManager.RemoveCallNotification(msg.connectionId);
					}
				}
				else if (e.msg is EmergencyCallBlockedNotificationEvent)
				{
					// A blocked emergency call always shows a stop box, with no status check.
					string title = FindResource("String_TitleCallSessionError").ToString();
					string message = FindResource("String_MessageBlockE911").ToString();
					WindowMessageBox.Show(this, title, message, WindowMessageBox.MessageType.STOP);
				}
				else if (e.msg is CallSessionInfoListEvent)
				{
					CallSessionInfoListEvent msg = (CallSessionInfoListEvent)e.msg;

					// The event and a successful CallSessionInfoListResponse both feed the same
					// call and conference list processing.
					ProcessCallSessionInfoList(msg.callList, msg.confList);
				}
				else if (e.msg is CallStateActiveEvent)
				{
					Galdevia.UCA.SparkManager.CallStateActiveEvent msg = (Galdevia.UCA.SparkManager.CallStateActiveEvent)e.msg;
					// The call-active flag in the user activity monitor follows these two engine
					// events: active sets it true, idle sets it false.
					Info.UserActivityMonitor.Instance.SetCallStateActive(true);
				}
				else if (e.msg is CallStateIdleEvent)
				{
					Galdevia.UCA.SparkManager.CallStateIdleEvent msg = (Galdevia.UCA.SparkManager.CallStateIdleEvent)e.msg;
					Info.UserActivityMonitor.Instance.SetCallStateActive(false);
				}
				else if (e.msg is CallSessionInfoListResponse)
				{
					CallSessionInfoListResponse msg = (CallSessionInfoListResponse)e.msg;
					ReturnCode statusCode = (ReturnCode)msg.statusCode;

					if (statusCode != ReturnCode.SUCCESS)
					{
						DorlaNixLogger.LoggerInstance.LogError("FAILED: message[{0}], satus[{1}], reason[{2}]",
							msg, statusCode, msg.reason);
					}
					else
					{
						ProcessCallSessionInfoList(msg.callList, msg.confList);
					}
				}
				else if (e.msg is CreateSessionResponse)
				{
					CreateSessionResponse msg = (CreateSessionResponse)e.msg;
					ReturnCode statusCode = (ReturnCode)msg.statusCode;

					if (statusCode != ReturnCode.SUCCESS)
					{
						DorlaNixLogger.LoggerInstance.LogError("FAILED: message[{0}], satus[{1}], reason[{2}]",
							msg, statusCode, msg.reason);

						string title = FindResource("String_TitleCallSessionError").ToString();
						string message = string.Empty;

						// NOT_ENOUGH_APPEARANCE_AVAILABLE gets its own message. Every other
						// failure shows the generic create message.
						if (statusCode == ReturnCode.NOT_ENOUGH_APPEARANCE_AVAILABLE)
						{
							message = FindResource("String_MessageNoAvailableCallAppearance").ToString();
						}
						else
						{
							message = FindResource("String_MessageCreateFailed").ToString();
						}
						WindowMessageBox.Show(this, title, message, WindowMessageBox.MessageType.STOP);
					}
				}
				else if (e.msg is AcceptSessionResponse)
				{
					AcceptSessionResponse msg = (AcceptSessionResponse)e.msg;
					ReturnCode statusCode = (ReturnCode)msg.statusCode;

					if (statusCode != ReturnCode.SUCCESS)
					{
						DorlaNixLogger.LoggerInstance.LogError("FAILED: message[{0}], satus[{1}], reason[{2}]",
							msg, statusCode, msg.reason);
						string title = FindResource("String_TitleCallSessionError").ToString();
						string message = FindResource("String_MessageAcceptFailed").ToString();
						WindowMessageBox.Show(this, title, message, WindowMessageBox.MessageType.STOP);
					}
				}
				else if (e.msg is TransferSessionResponse)
				{
					TransferSessionResponse msg = (TransferSessionResponse)e.msg;
					ReturnCode statusCode = (ReturnCode)msg.statusCode;

					if (statusCode != ReturnCode.SUCCESS)
					{
                        // Under H.323 a failed transfer returns before anything is logged or
                        // shown. The hold, unhold, deny and end branches below do the same. The
                        // conference end, hold and resume branches log first and then return.
                        if (EndpointManager.SignalProtocol == etSignalProtocol.H323)
                            return;

						DorlaNixLogger.LoggerInstance.LogError("FAILED: message[{0}], satus[{1}], reason[{2}]",
							msg, statusCode, msg.reason);

						string title = FindResource("String_TitleCallSessionError").ToString();
						string message = string.Empty;

						if (statusCode == ReturnCode.NOT_ENOUGH_APPEARANCE_AVAILABLE)
						{
							message = FindResource("String_MessageNoAvailableCallAppearance").ToString();
						}
						else
						{
							message = FindResource("String_MessageTransferFailed").ToString();
						}
						WindowMessageBox.Show(this, title, message, WindowMessageBox.MessageType.STOP);
					}
				}
				else if (e.msg is UnholdSessionResponse)
				{
					UnholdSessionResponse msg = (UnholdSessionResponse)e.msg;
					ReturnCode statusCode = (ReturnCode)msg.statusCode;

					if (statusCode != ReturnCode.SUCCESS)
					{
                        if (EndpointManager.SignalProtocol == etSignalProtocol.H323)
                            return;

						DorlaNixLogger.LoggerInstance.LogError("FAILED: message[{0}], satus[{1}], reason[{2}]",
							msg, statusCode, msg.reason);
						string title = FindResource("String_TitleCallSessionError").ToString();
						string message = FindResource("String_MessageUnholdFailed").ToString();
						WindowMessageBox.Show(this, title, message, WindowMessageBox.MessageType.STOP);
					}
				}
				else if (e.msg is HoldSessionResponse)
				{
					HoldSessionResponse msg = (HoldSessionResponse)e.msg;
					ReturnCode statusCode = (ReturnCode)msg.statusCode;

					if (statusCode != ReturnCode.SUCCESS)
					{
                        if (EndpointManager.SignalProtocol == etSignalProtocol.H323)
                            return;

						DorlaNixLogger.LoggerInstance.LogError("FAILED: message[{0}], satus[{1}], reason[{2}]",
							msg, statusCode, msg.reason);
						string title = FindResource("String_TitleCallSessionError").ToString();
						string message = FindResource("String_MessageHoldFailed").ToString();
						WindowMessageBox.Show(this, title, message, WindowMessageBox.MessageType.STOP);
					}
				}
				else if (e.msg is DenySessionResponse)
				{
					DenySessionResponse msg = (DenySessionResponse)e.msg;
					ReturnCode statusCode = (ReturnCode)msg.statusCode;

					if (statusCode != ReturnCode.SUCCESS)
					{
                        if (EndpointManager.SignalProtocol == etSignalProtocol.H323)
                            return;

						DorlaNixLogger.LoggerInstance.LogError("FAILED: message[{0}], satus[{1}], reason[{2}]",
							msg, statusCode, msg.reason);
					}
				}
				else if (e.msg is EndSessionResponse)
				{
					EndSessionResponse msg = (EndSessionResponse)e.msg;
					ReturnCode statusCode = (ReturnCode)msg.statusCode;

					if (statusCode != ReturnCode.SUCCESS)
					{
                        if (EndpointManager.SignalProtocol == etSignalProtocol.H323)
                            return;

						DorlaNixLogger.LoggerInstance.LogError("FAILED: message[{0}], satus[{1}], reason[{2}]",
							msg, statusCode, msg.reason);
						string title = FindResource("String_TitleCallSessionError").ToString();
						string message = FindResource("String_MessageEndFailed").ToString();
						WindowMessageBox.Show(this, title, message, WindowMessageBox.MessageType.STOP);
					}
				}
				else if (e.msg is VolumePowerChangeEvent)
				{
					VolumePowerChangeEvent msg = e.msg as VolumePowerChangeEvent;

					// Each audio settings view gets the event only while its instance exists.
					// Either, both or neither may be open.
					if (UserControlSettingsAudio.GetInstance() != null)
					{
						UserControlSettingsAudio.GetInstance().VolumePowerChangeEvent_Received(msg);
					}

					if (UserControlSettingsPanelAudio.GetInstance() != null)
					{
						UserControlSettingsPanelAudio.GetInstance().VolumePowerChangeEvent_Received(msg);
					}
				}
				else if (e.msg is MediaMetricEvent
							|| e.msg is GetMediaCapabilitiesResponse
							|| e.msg is GetCurrentSessionMediaMetricsResponse
							|| e.msg is SignalCapabilitiesEvent
							)
				{
					// These media statistics messages are dropped unless the statistics window is
					// open.
					if (WindowStatistics.GetInstance() != null)
					{
						WindowStatistics.GetInstance().ProcessResponse(e.msg);
					}
				}
				else if (e.msg is MuteStateEvent)
				{
					MuteStateEvent msg = (MuteStateEvent)e.msg;

					// The mute state changes only when the event says the audio flag is specified.
					if (msg.audioMutedSpecified)
					{
						UpdateAudioMuteState(msg.audioMuted);
					}
				}
				else if (e.msg is RemoteClientMuteEvent)
				{
					RemoteClientMuteEvent msg = (RemoteClientMuteEvent)e.msg;

					// Only MUTE and UNMUTE change state. Any other action is ignored.
					if (msg.muteAction == (RemoteClientAction.MUTE))
					{
						UpdateAudioMuteState(true);
					}
					else if (msg.muteAction == (RemoteClientAction.UNMUTE))
					{
						UpdateAudioMuteState(false);
					}

				}
				else if (e.msg is MuteSessionResponse)
				{
					MuteSessionResponse msg = (MuteSessionResponse)e.msg;
					ReturnCode statusCode = (ReturnCode)msg.statusCode;

					if (statusCode != ReturnCode.SUCCESS)
					{
						DorlaNixLogger.LoggerInstance.LogError("FAILED: message[{0}], satus[{1}], reason[{2}]",
							msg, statusCode, msg.reason);
					}
				}
				else if (e.msg is UnmuteSessionResponse)
				{
					UnmuteSessionResponse msg = (UnmuteSessionResponse)e.msg;
					ReturnCode statusCode = (ReturnCode)msg.statusCode;

					if (statusCode != ReturnCode.SUCCESS)
					{
						DorlaNixLogger.LoggerInstance.LogError("FAILED: message[{0}], satus[{1}], reason[{2}]",
							msg, statusCode, msg.reason);
					}
				}
				else if (e.msg is ChangeSessionVideoResponse)
				{
					ChangeSessionVideoResponse msg = (ChangeSessionVideoResponse)e.msg;
					ReturnCode statusCode = (ReturnCode)msg.statusCode;

					if (statusCode != ReturnCode.SUCCESS)
					{
						DorlaNixLogger.LoggerInstance.LogError("FAILED: message[{0}], satus[{1}], reason[{2}]",
							msg, statusCode, msg.reason);
					}
				}
				else if (e.msg is USBDeviceChangeEvent)
				{
					USBDeviceChangeEvent msg = e.msg as USBDeviceChangeEvent;

					if (UserControlSettingsAudio.GetInstance() != null)
					{
						UserControlSettingsAudio.GetInstance().USBDeviceChangeEvent_Received(msg);
					}

					if (UserControlSettingsPanelAudio.GetInstance() != null)
					{
						UserControlSettingsPanelAudio.GetInstance().USBDeviceChangeEvent_Received(msg);
					}
				}
				else if (e.msg is AudioDeviceSelectionEvent)
				{
					AudioDeviceSelectionEvent msg = e.msg as AudioDeviceSelectionEvent;
					ProcessAudioDeviceNotificationEvent(msg);
				}
				else if (e.msg is NewAudioDeviceDetectedEvent)
				{
					NewAudioDeviceDetectedEvent msg = e.msg as NewAudioDeviceDetectedEvent;
					ProcessNewAudioDeviceEvent(msg);
				}
				else if (e.msg is DeviceMuteStatusEvent)
				{
					DeviceMuteStatusEvent msg = (DeviceMuteStatusEvent)e.msg;
					ProcessDeviceMuteStatusEvent(msg);
				}
				else if (e.msg is CPULimitExceededEvent)
				{
					CPULimitExceededEvent msg = (CPULimitExceededEvent)e.msg;
					ProcessCPULimitExceededEvent(msg);
				}
				else if (e.msg is MuteAdaptorResponse)
				{
					MuteAdaptorResponse msg = (MuteAdaptorResponse)e.msg;
					ReturnCode statusCode = (ReturnCode)msg.statusCode;

					if (statusCode != ReturnCode.SUCCESS)
					{
						DorlaNixLogger.LoggerInstance.LogError("FAILED: message[{0}], satus[{1}], reason[{2}]",
							msg, statusCode, msg.reason);
					}

				}
				else if (e.msg is UnmuteAdaptorResponse)
				{
					UnmuteAdaptorResponse msg = (UnmuteAdaptorResponse)e.msg;
					ReturnCode statusCode = (ReturnCode)msg.statusCode;

					if (statusCode != ReturnCode.SUCCESS)
					{
						DorlaNixLogger.LoggerInstance.LogError("FAILED: message[{0}], satus[{1}], reason[{2}]",
							msg, statusCode, msg.reason);
					}
				}
				else if (e.msg is GetAudioDevicesResponse)
				{
					GetAudioDevicesResponse msg = (GetAudioDevicesResponse)e.msg;
					ReturnCode statusCode = (ReturnCode)msg.statusCode;

					if (statusCode != ReturnCode.SUCCESS)
					{
						DorlaNixLogger.LoggerInstance.LogError("FAILED: message[{0}], satus[{1}], reason[{2}]",
							msg, statusCode, msg.reason);
					}

					// Before initialization this response drives startup. A failure aborts
					// startup; success loads the devices and then starts endpoint initialization.
					// This branch does not set 'initialized'.
					if (!initialized)
					{
						if (statusCode != ReturnCode.SUCCESS)
						{
							InitializationFailure("Failed to initialize audio devices.");
							return;
						}

						DorlaNixLogger.LoggerInstance.LogDebug("Audio devices initialized");

						AudioManager.ProcessAudioDevicesUpdate(msg.playbackList, msg.microphoneList);

						DorlaNixLogger.LoggerInstance.LogDebug("Initializing endpoint info.");
						InitializeEndpointManager();
					}
					else
					{
						// After startup, a failed response is only logged above. Success updates
						// the audio manager and any open settings views.
						if (statusCode == ReturnCode.SUCCESS)
						{
							AudioManager.ProcessAudioDevicesUpdate(msg.playbackList, msg.microphoneList);

							if (UserControlSettingsAudio.GetInstance() != null)
							{
								UserControlSettingsAudio.GetInstance().AudioDevices_Received(msg);
							}

							if (UserControlSettingsPanelAudio.GetInstance() != null)
							{
								UserControlSettingsPanelAudio.GetInstance().AudioDevices_Received(msg);
							}
						}
					}
				}
								else if (e.msg is NotifyOfActiveDeviceChangesResponse)
				{
					NotifyOfActiveDeviceChangesResponse msg = (NotifyOfActiveDeviceChangesResponse)e.msg;
					ReturnCode statusCode = (ReturnCode)msg.statusCode;

					if (statusCode != ReturnCode.SUCCESS)
					{
						DorlaNixLogger.LoggerInstance.LogError("FAILED: message[{0}], status[{1}], reason[{2}]",
							msg, statusCode, msg.reason);
					}
				}
				else if (e.msg is NotifyOfNewDevicesResponse)
				{
					NotifyOfNewDevicesResponse msg = (NotifyOfNewDevicesResponse)e.msg;
					ReturnCode statusCode = (ReturnCode)msg.statusCode;

					if (statusCode != ReturnCode.SUCCESS)
					{
						DorlaNixLogger.LoggerInstance.LogError("FAILED: message[{0}], status[{1}], reason[{2}]",
							msg, statusCode, msg.reason);
					}
				}
				else if (e.msg is SetAudioDevicesResponse)
				{
					SetAudioDevicesResponse msg = (SetAudioDevicesResponse)e.msg;
					ReturnCode statusCode = (ReturnCode)msg.statusCode;

					if (statusCode != ReturnCode.SUCCESS)
					{
						DorlaNixLogger.LoggerInstance.LogError("FAILED: message[{0}], satus[{1}], reason[{2}]",
							msg, statusCode, msg.reason);
					}

					// The set-devices result goes to the views and the audio manager whatever its
					// status, so they can react to failures as well.
					if (UserControlSettingsAudio.GetInstance() != null)
					{
						UserControlSettingsAudio.GetInstance().SetAudioDevicesResponse_Received(msg);
					}

					if (UserControlSettingsPanelAudio.GetInstance() != null)
					{
						UserControlSettingsPanelAudio.GetInstance().SetAudioDevicesResponse_Received(msg);
					}

					// The audio manager is handed the response only when it is set.
					if (AudioManager != null)
					{
						AudioManager.ProcessSetAudioDevicesResponse(msg);
					}
				}
				else if (e.msg is SetDefaultAudioDeviceResponse)
				{
					SetDefaultAudioDeviceResponse msg = (SetDefaultAudioDeviceResponse)e.msg;
					ReturnCode statusCode = (ReturnCode)msg.statusCode;

					if (statusCode != ReturnCode.SUCCESS)
					{
						DorlaNixLogger.LoggerInstance.LogError("FAILED: message[{0}], satus[{1}], reason[{2}]",
							msg, statusCode, msg.reason);
					}
				}
				else if (e.msg is SetVolumeResponse)
				{
					SetVolumeResponse msg = (SetVolumeResponse)e.msg;
					ReturnCode statusCode = (ReturnCode)msg.statusCode;

					if (statusCode != ReturnCode.SUCCESS)
					{
						DorlaNixLogger.LoggerInstance.LogError("FAILED: message[{0}], satus[{1}], reason[{2}]",
							msg, statusCode, msg.reason);
					}
					else
					{
						if (UserControlSettingsAudio.GetInstance() != null)
						{
							UserControlSettingsAudio.GetInstance().SetVolumeResponse_Received(msg);
						}

						if (UserControlSettingsPanelAudio.GetInstance() != null)
						{
							UserControlSettingsPanelAudio.GetInstance().SetVolumeResponse_Received(msg);
						}
					}
				}
				else if (e.msg is GetVolumeResponse)
				{
					GetVolumeResponse msg = (GetVolumeResponse)e.msg;
					ReturnCode statusCode = (ReturnCode)msg.statusCode;

					if (statusCode != ReturnCode.SUCCESS)
					{
						DorlaNixLogger.LoggerInstance.LogError("FAILED: message[{0}], satus[{1}], reason[{2}]",
							msg, statusCode, msg.reason);
					}
					else
					{
						if (UserControlSettingsAudio.GetInstance() != null)
						{
							UserControlSettingsAudio.GetInstance().GetVolumeResponse_Received(msg);
						}

						if (UserControlSettingsPanelAudio.GetInstance() != null)
						{
							UserControlSettingsPanelAudio.GetInstance().GetVolumeResponse_Received(msg);
						}

						// The audio manager's stored volume is updated only on success, after the
						// views.
						AudioManager.ProcessVolumeUpdate(msg.deviceType, msg.volume);
					}
				}
				else if (e.msg is StartMonitorMicrophoneLevelResponse)
				{
					StartMonitorMicrophoneLevelResponse msg = (StartMonitorMicrophoneLevelResponse)e.msg;
					ReturnCode statusCode = (ReturnCode)msg.statusCode;

					if (statusCode != ReturnCode.SUCCESS)
					{
						DorlaNixLogger.LoggerInstance.LogError("FAILED: message[{0}], satus[{1}], reason[{2}]",
							msg, statusCode, msg.reason);
					}
				}
				else if (e.msg is EndMonitorMicrophoneLevelResponse)
				{
					EndMonitorMicrophoneLevelResponse msg = (EndMonitorMicrophoneLevelResponse)e.msg;
					ReturnCode statusCode = (ReturnCode)msg.statusCode;

					if (statusCode != ReturnCode.SUCCESS)
					{
						DorlaNixLogger.LoggerInstance.LogError("FAILED: message[{0}], satus[{1}], reason[{2}]",
							msg, statusCode, msg.reason);
					}
				}
				else if (e.msg is StartPlaybackTestResponse)
				{
					StartPlaybackTestResponse msg = (StartPlaybackTestResponse)e.msg;
					ReturnCode statusCode = (ReturnCode)msg.statusCode;

					if (statusCode != ReturnCode.SUCCESS)
					{
						DorlaNixLogger.LoggerInstance.LogError("FAILED: message[{0}], satus[{1}], reason[{2}]",
							msg, statusCode, msg.reason);
					}
				}
				else if (e.msg is EndPlaybackTestResponse)
				{
					EndPlaybackTestResponse msg = (EndPlaybackTestResponse)e.msg;
					ReturnCode statusCode = (ReturnCode)msg.statusCode;

					if (statusCode != ReturnCode.SUCCESS)
					{
						DorlaNixLogger.LoggerInstance.LogError("FAILED: message[{0}], satus[{1}], reason[{2}]",
							msg, statusCode, msg.reason);
					}
				}
				else if (e.msg is MediaAudioQualityEvent)
				{
					MediaAudioQualityEvent msg = (MediaAudioQualityEvent)e.msg;

					ProcessAudioQualityEvent(msg);
				}
				else if (e.msg is UpdateRingtonesResponse)
				{
					DorlaNixLogger.LoggerInstance.LogDebug("OnReceivedMessage: Ringtones are updated");
				}
				else if (e.msg is EndAudioEvent)
				{
					EndAudioEvent msg = (EndAudioEvent)e.msg;

					// The raw reason code is cast to the enum. Only AUDIO_DEVICE_NOT_AVAILABLE
					// shows a notice, with empty details; other reasons are ignored.
					Galdevia.UCA.SparkManager.etAudioEndedReason r = (Galdevia.UCA.SparkManager.etAudioEndedReason)msg.reasonCode;

					if (r == Galdevia.UCA.SparkManager.etAudioEndedReason.AUDIO_DEVICE_NOT_AVAILABLE)
					{
						viewModel.AddSmallSizedNotification(FindResource("String_MessageNonPreferredAudioDeviceMessage").ToString(), "", UserControlNotificationViewModel.NotificationTypes.START_MEDIA_FAILED);
					}
				}
				else if (e.msg is ConferenceCreatedEvent)
				{
					ConferenceCreatedEvent msg = (ConferenceCreatedEvent)e.msg;

					// Each stored connection is moved into the new conference. These ids were
					// stored by case 3 of the EstablishedEvent branch.
					foreach (int connectionId in m_PendingConferenceConnectionIds)
					{
						engine.RequestMovingSessionToConference(connectionId, msg.conferenceId);
					}

					// A pending conference number is dialed into the new conference by number and
					// then cleared, so it is added only once.
					if (!string.IsNullOrEmpty(conferenceCallOtherNumber))
					{
						engine.RequestMovingSessionToConference(msg.conferenceId, conferenceCallOtherNumber);
						ClearConferenceNumber();
					}

					// The stored ids are cleared after they are moved, so a later conference
					// creation does not move them again.
					m_PendingConferenceConnectionIds.Clear();

					// The bridge conference window opens only when the conference carries a
					// non-empty bridge id. A null conference skips it.
					if ((msg.conference != null) && (msg.conference.bridgeConferenceId != ""))
					{
						ShowBridgeConferenceWindow(true);
						bridgeConference.LoadConference(msg.conference, msg.conferenceId);
					}
				}
				else if (e.msg is ConferenceUpdatedEvent)
				{
					ConferenceUpdatedEvent msg = (ConferenceUpdatedEvent)e.msg;

					// Conference updates, ends and participant changes are passed straight to the
					// bridge conference view.
					bridgeConference.UpdateConference(msg.conference);
				}
				else if (e.msg is ConferenceEndedEvent)
				{
					ConferenceEndedEvent msg = (ConferenceEndedEvent)e.msg;

					bridgeConference.EndConference(msg.conference);
				}
				else if (e.msg is ConferenceParticipantEnteredEvent)
				{
					ConferenceParticipantEnteredEvent msg = (ConferenceParticipantEnteredEvent)e.msg;

					bridgeConference.AddParticipant(msg.conferenceParticipant);
				}
				else if (e.msg is ConferenceParticipantUpdatedEvent)
				{
					ConferenceParticipantUpdatedEvent msg = (ConferenceParticipantUpdatedEvent)e.msg;

					bridgeConference.UpdateParticipant(msg.conferenceParticipant);
				}
				else if (e.msg is ConferenceParticipantExitedEvent)
				{
					ConferenceParticipantExitedEvent msg = (ConferenceParticipantExitedEvent)e.msg;

					// Only the first participant id is removed. Example: ids {7, 9} removes 7
					// only. An empty array does nothing.
					if (msg.participantIds.Length > 0)
					{
						bridgeConference.RemoveParticipant(msg.bridgeConferenceId, msg.participantIds[0]);
					}
				}
				else if (e.msg is DropParticipantResponse)
				{
					DropParticipantResponse msg = (DropParticipantResponse)e.msg;
					ReturnCode statusCode = (ReturnCode)msg.statusCode;

					if (statusCode != ReturnCode.SUCCESS)
					{
						DorlaNixLogger.LoggerInstance.LogError("FAILED: message[{0}], satus[{1}], reason[{2}]",
							msg, statusCode, msg.reason);
						string title = FindResource("String_TitleConferenceError").ToString();
						string message = FindResource("String_MessageDropParticipantFailed").ToString();
						WindowMessageBox.Show(this, title, message, WindowMessageBox.MessageType.STOP);
					}
				}
				else if (e.msg is MoveSessionToConferenceResponse)
				{
					MoveSessionToConferenceResponse msg = (MoveSessionToConferenceResponse)e.msg;
					ReturnCode statusCode = (ReturnCode)msg.statusCode;

					if (statusCode != ReturnCode.SUCCESS)
					{
						// A failed move clears the stored ids so a later ConferenceCreatedEvent
						// does not try them again.
						m_PendingConferenceConnectionIds.Clear();
						DorlaNixLogger.LoggerInstance.LogError("FAILED: message[{0}], satus[{1}], reason[{2}]",
							msg, statusCode, msg.reason);

						string title = FindResource("String_TitleConferenceError").ToString();
						string message = FindResource("String_MessageAddParticipantFailed").ToString();
						WindowMessageBox.Show(this, title, message, WindowMessageBox.MessageType.STOP);
					}
				}
				else if (e.msg is CreateConferenceResponse)
				{
					CreateConferenceResponse msg = (CreateConferenceResponse)e.msg;
					ReturnCode statusCode = (ReturnCode)msg.statusCode;

					if (statusCode != ReturnCode.SUCCESS)
					{
						// A failed conference creation clears the stored ids for the same reason.
						m_PendingConferenceConnectionIds.Clear();
						DorlaNixLogger.LoggerInstance.LogError("FAILED: message[{0}], satus[{1}], reason[{2}]",
							msg, statusCode, msg.reason);
						string title = FindResource("String_TitleConferenceError").ToString();
						string message = FindResource("String_MessageCreateConferenceFailed").ToString();
						WindowMessageBox.Show(this, title, message, WindowMessageBox.MessageType.STOP);
					}
				}
				else if (e.msg is EndConferenceResponse)
				{
					EndConferenceResponse msg = (EndConferenceResponse)e.msg;
					ReturnCode statusCode = (ReturnCode)msg.statusCode;

					if (statusCode != ReturnCode.SUCCESS)
					{
						DorlaNixLogger.LoggerInstance.LogError("FAILED: message[{0}], satus[{1}], reason[{2}]",
							msg, statusCode, msg.reason);

                        // Here the failure is logged before the H.323 return, and only the message
                        // box is skipped. The hold and resume branches below follow the same
                        // order.
                        if (EndpointManager.SignalProtocol == etSignalProtocol.H323)
                            return;

						string title = FindResource("String_TitleConferenceError").ToString();
						string message = FindResource("String_MessageEndConferenceFailed").ToString();
						WindowMessageBox.Show(this, title, message, WindowMessageBox.MessageType.STOP);
					}
				}
				else if (e.msg is ConferenceHoldResponse)
				{
					ConferenceHoldResponse msg = (ConferenceHoldResponse)e.msg;
					ReturnCode statusCode = (ReturnCode)msg.statusCode;

					if (statusCode != ReturnCode.SUCCESS)
					{
						DorlaNixLogger.LoggerInstance.LogError("FAILED: message[{0}], satus[{1}], reason[{2}]",
							msg, statusCode, msg.reason);

                        if (EndpointManager.SignalProtocol == etSignalProtocol.H323)
                            return;

						string title = FindResource("String_TitleConferenceError").ToString();
						string message = FindResource("String_MessageHoldConferenceFailed").ToString();
						WindowMessageBox.Show(this, title, message, WindowMessageBox.MessageType.STOP);
					}
				}
				else if (e.msg is ConferenceResumeResponse)
				{
					ConferenceResumeResponse msg = (ConferenceResumeResponse)e.msg;
					ReturnCode statusCode = (ReturnCode)msg.statusCode;

					// NO_APPEARANCE_AVAILABLE is treated like success for resume, and likewise for
					// conference mute and secure, with no log and no box.
					if (statusCode != ReturnCode.SUCCESS && statusCode != ReturnCode.NO_APPEARANCE_AVAILABLE)
					{
						DorlaNixLogger.LoggerInstance.LogError("FAILED: message[{0}], satus[{1}], reason[{2}]",
							msg, statusCode, msg.reason);

                        if (EndpointManager.SignalProtocol == etSignalProtocol.H323)
                            return;

						string title = FindResource("String_TitleConferenceError").ToString();
						string message = FindResource("String_MessageUnholdConferenceFailed").ToString();
						WindowMessageBox.Show(this, title, message, WindowMessageBox.MessageType.STOP);
					}
				}
				else if (e.msg is MuteConferenceResponse)
				{
					MuteConferenceResponse msg = (MuteConferenceResponse)e.msg;
					ReturnCode statusCode = (ReturnCode)msg.statusCode;

					if (statusCode != ReturnCode.SUCCESS && statusCode != ReturnCode.NO_APPEARANCE_AVAILABLE)
					{
						DorlaNixLogger.LoggerInstance.LogError("FAILED: message[{0}], satus[{1}], reason[{2}]",
							msg, statusCode, msg.reason);
					}
				}
				else if (e.msg is SecureConferenceResponse)
				{
					SecureConferenceResponse msg = (SecureConferenceResponse)e.msg;
					ReturnCode statusCode = (ReturnCode)msg.statusCode;

					if (statusCode != ReturnCode.SUCCESS && statusCode != ReturnCode.NO_APPEARANCE_AVAILABLE)
					{
						DorlaNixLogger.LoggerInstance.LogError("FAILED: message[{0}], satus[{1}], reason[{2}]",
							msg, statusCode, msg.reason);
					}
				}
				else if (e.msg is JoinSessionResponse)
				{
					JoinSessionResponse msg = (JoinSessionResponse)e.msg;
					ReturnCode statusCode = (ReturnCode)msg.statusCode;

					if (statusCode != ReturnCode.SUCCESS)
					{
						DorlaNixLogger.LoggerInstance.LogError("FAILED: message[{0}], status[{1}], reason[{2}]",
							msg, statusCode, msg.reason);

						// A failed join response shows the join error to the user after it is
						// logged.
						ShowJoinError();
					}
				}
				else if (e.msg is JoinFailedEvent)
				{
					JoinFailedEvent msg = (JoinFailedEvent)e.msg;
					ReturnCode errorCode = (ReturnCode)msg.errorCode;

					// if join failed, we need to process it as a Failed to Join a conference.
					if (msg.joinType == (JoinType.CONFERENCE))
					{
						DorlaNixLogger.LoggerInstance.LogError(" JoinFailedEvent: reason[{0}]", msg.reason);
						ShowJoinError();
					}

					// If We received a BUSY , while trying to join a conference, We should treat this as a JoinComplete,
					// So A session would remain established
					if (errorCode == ReturnCode.BUSY)
					{
						SessionEndedEvent sessionEndedEvent = new SessionEndedEvent();
						sessionEndedEvent.connectionId = msg.connectionId;
						OnMessageReceived(this, new ReceivedEventArgs(sessionEndedEvent));
					}
				}
				else if (e.msg is RenameParticipantResponse)
				{
					RenameParticipantResponse msg = (RenameParticipantResponse)e.msg;
					ReturnCode statusCode = (ReturnCode)msg.statusCode;

					if (statusCode != ReturnCode.SUCCESS)
					{
						DorlaNixLogger.LoggerInstance.LogError("FAILED: message[{0}], satus[{1}], reason[{2}]",
							msg, statusCode, msg.reason);
					}
				}
				else if (e.msg is MuteParticipantResponse)
				{
					MuteParticipantResponse msg = (MuteParticipantResponse)e.msg;
					ReturnCode statusCode = (ReturnCode)msg.statusCode;

					if (statusCode != ReturnCode.SUCCESS)
					{
						DorlaNixLogger.LoggerInstance.LogError("FAILED: message[{0}], satus[{1}], reason[{2}]",
							msg, statusCode, msg.reason);
					}
				}
				else if (e.msg is HoldParticipantResponse)
				{
					HoldParticipantResponse msg = (HoldParticipantResponse)e.msg;
					ReturnCode statusCode = (ReturnCode)msg.statusCode;

					if (statusCode != ReturnCode.SUCCESS)
					{
						DorlaNixLogger.LoggerInstance.LogError("FAILED: message[{0}], satus[{1}], reason[{2}]",
							msg, statusCode, msg.reason);
					}
				}
				else if (e.msg is AddParticipantResponse)
				{
					AddParticipantResponse msg = (AddParticipantResponse)e.msg;
					ReturnCode statusCode = (ReturnCode)msg.statusCode;

					if (statusCode != ReturnCode.SUCCESS)
					{
						DorlaNixLogger.LoggerInstance.LogError("FAILED: message[{0}], satus[{1}], reason[{2}]",
							msg, statusCode, msg.reason);
					}
				}
				else if (e.msg is SendDTMFResponse)
				{
					SendDTMFResponse msg = (SendDTMFResponse)e.msg;
					ReturnCode statusCode = (ReturnCode)msg.statusCode;

					if (statusCode != ReturnCode.SUCCESS)
					{
						DorlaNixLogger.LoggerInstance.LogError("FAILED: message[{0}], satus[{1}], reason[{2}]",
							msg, statusCode, msg.reason);
					}
				}
				else if (e.msg is ASTFeaturesListEvent)
				{
					ASTFeaturesListEvent msg = (ASTFeaturesListEvent)e.msg;

					// The full feature list updates the dialpad buttons and then the SAC feature
					// state. The successful list response and the single-feature event do the
					// same.
					dialpad.UpdateFeatureButtons(msg.list);
                    ProcessSACFeatureButtonUpdate();
				}
				else if (e.msg is ASTFeaturesListResponse)
				{
					ASTFeaturesListResponse msg = (ASTFeaturesListResponse)e.msg;
					ReturnCode statusCode = (ReturnCode)msg.statusCode;

					if (statusCode == ReturnCode.SUCCESS)
					{
						dialpad.UpdateFeatureButtons(msg.list);
                        ProcessSACFeatureButtonUpdate();
					}
					else
					{
						DorlaNixLogger.LoggerInstance.LogError("FAILED: message[{0}], satus[{1}], reason[{2}]",
							msg, statusCode, msg.reason);
					}
				}
				else if (e.msg is FeatureDataEvent)
				{
					FeatureDataEvent msg = (FeatureDataEvent)e.msg;

					dialpad.UpdateFeatureButton(msg.feature);
                    ProcessSACFeatureButtonUpdate();
				}
				else if (e.msg is ASTFeatureInvocationResponse)
				{
					// Feature invocation and action responses go to both the call forward and team
					// pickup view models. Remote errors go to call forward only.
					WindowEnhancedCallForwardViewModel.OnMessageReceived(e.msg);
					WindowTeamPickupViewModel.OnMessageReceived(e.msg);
				}
				else if (e.msg is FeatureActionResponse)
				{
					WindowEnhancedCallForwardViewModel.OnMessageReceived(e.msg);
					WindowTeamPickupViewModel.OnMessageReceived(e.msg);
				}
				else if (e.msg is FeatureActionRemoteErrorEvent)
				{
					WindowEnhancedCallForwardViewModel.OnMessageReceived(e.msg);
				}
				else if (e.msg is PhoneDisplayEvent)
				{
					PhoneDisplayEvent msg = (PhoneDisplayEvent)e.msg;

					// The phone display text is shown in the line display.
					LineDisplay.UpdateDisplay(msg.display);
				}
				else if (e.msg is PhoneDisplayResponse)
				{
					PhoneDisplayResponse msg = (PhoneDisplayResponse)e.msg;
					ReturnCode statusCode = (ReturnCode)msg.statusCode;

					if (statusCode != ReturnCode.SUCCESS)
					{
						DorlaNixLogger.LoggerInstance.LogError("FAILED: message[{0}], satus[{1}], reason[{2}]",
							msg, statusCode, msg.reason);
					}
				}
				else if (e.msg is GetCallHistoryEntriesResponse)
				{
					GetCallHistoryEntriesResponse msg = (GetCallHistoryEntriesResponse)e.msg;
					ReturnCode statusCode = (ReturnCode)msg.statusCode;

					// History loads only on success with a non-null list.
					if (statusCode == ReturnCode.SUCCESS)
					{
						if (msg.callHistoryList != null)
						{
							CallLog.LoadData(msg.callHistoryList);
							UpdateCallLogMenu();
						}
					}
					else
					{
						DorlaNixLogger.LoggerInstance.LogError("FAILED: message[{0}], satus[{1}], reason[{2}]",
							msg, statusCode, msg.reason);
					}

					// With the portal off, the missed-call indicator is enabled after any history
					// response, failed or not, so missed calls are counted only once history has
					// loaded.
					if (!SparkConfig.UserEnableOneXPortal)
					{
						allowMissedCallIndicator = true;
					}
				}
				else if (e.msg is CallHistoryEntryEvent)
				{
					CallHistoryEntryEvent msg = (CallHistoryEntryEvent)e.msg;

					if (msg.callHistoryEntry != null)
					{
						bool add = false;
						// AddEntry reports through 'add' whether the entry is new. Only a new
						// entry is sent back to the engine, and the menu is refreshed either way.
						CallLog.AddEntry(msg.callHistoryEntry, out add);
						if (add)
						{
							engine.RequestUpdateCallHistoryEntry(msg.callHistoryEntry);
						}
						UpdateCallLogMenu();

						// The indicator counts a missed call only when counting is enabled and the
						// call log inbox is not showing.
						if (msg.callHistoryEntry.missed && allowMissedCallIndicator && !IsCallLogInboxShown())
						{
							IndicatorMissedCall.Increment();
							UpdateCallLogTooltip();
						}
					}
				}
				else if (e.msg is CallHistoryEntriesDeletedEvent)
				{
					CallHistoryEntriesDeletedEvent msg = (CallHistoryEntriesDeletedEvent)e.msg;

					if (msg.historyId != null)
					{
						// Deleting a single entry may lower the indicator, but only if the entry
						// was found and the same gate as for adding holds. A bulk delete leaves
						// the indicator unchanged.
						if (msg.historyId.Length == 1)
						{
							bool found = false;
							CallLog.DeleteEntry(msg.historyId[0], out found);
							if (found && allowMissedCallIndicator && !IsCallLogInboxShown())
							{
								IndicatorMissedCall.Decrement();
								UpdateCallLogTooltip();
							}
						}
						else
						{
							CallLog.DeleteEntry(msg.historyId);
						}

						UpdateCallLogMenu();
					}
				}
				else if (e.msg is DeleteCallHistoryEntriesResponse)
				{
					DeleteCallHistoryEntriesResponse msg = (DeleteCallHistoryEntriesResponse)e.msg;
					ReturnCode statusCode = (ReturnCode)msg.statusCode;

					if (statusCode != ReturnCode.SUCCESS)
					{
						DorlaNixLogger.LoggerInstance.LogError("FAILED: message[{0}], satus[{1}], reason[{2}]",
							msg, statusCode, msg.reason);
						string title = FindResource("String_TitleCallLogError").ToString();
						string message = FindResource("String_MessageDeleteCallLogEntryFailed").ToString();
						WindowMessageBox.Show(this, title, message, WindowMessageBox.MessageType.STOP);
					}
				}
				else if (e.msg is CountOfMissedCallsEvent)
				{
					CountOfMissedCallsEvent msg = (CountOfMissedCallsEvent)e.msg;

					int count = msg.missedCalls;
					// The missed count enables the indicator and adds the count one step at a
					// time. Example: 3 calls three Increment. A count of 0 or below adds nothing,
					// but the tooltip is still refreshed.
					allowMissedCallIndicator = true;

					if (!IsCallLogInboxShown())
					{
						for (int i = 0; i < count; i++)
						{
							IndicatorMissedCall.Increment();
						}

						UpdateCallLogTooltip();
					}
				}
				else if (e.msg is UpdateCallHistoryByContactInfoEvent)
				{
					UpdateCallHistoryByContactInfoEvent msg = (UpdateCallHistoryByContactInfoEvent)e.msg;

					if (msg.callHistoryList != null)
					{
						// The whole history list is passed to CallLog.UpdateData when it is not
						// null, then the menu is refreshed.
						CallLog.UpdateData(msg.callHistoryList);
						UpdateCallLogMenu();
					}
				}
				else if (e.msg is VMMMessageEvent)
				{
					VMMMessageEvent msg = (VMMMessageEvent)e.msg;

					// Each voicemail add or delete refreshes the unread indicator.
					Messages.AddEntry(msg.header);
					UpdateUnreadMessageIndicator();
				}
				else if (e.msg is VMMMessageDeletedEvent)
				{
					VMMMessageDeletedEvent msg = (VMMMessageDeletedEvent)e.msg;

					Messages.DeleteEntry(msg.VMMMessageId);
					UpdateUnreadMessageIndicator();
				}
				else if (e.msg is GetMessageWaitingIndicationResponse)
				{
					GetMessageWaitingIndicationResponse msg = (GetMessageWaitingIndicationResponse)e.msg;
					ReturnCode statusCode = (ReturnCode)msg.statusCode;

					if (statusCode != ReturnCode.SUCCESS)
					{
						DorlaNixLogger.LoggerInstance.LogError("FAILED: message[{0}], satus[{1}], reason[{2}]",
							msg, statusCode, msg.reason);
					}
				}
				else if (e.msg is VMMMessageListResponse)
				{
					VMMMessageListResponse msg = (VMMMessageListResponse)e.msg;
					ReturnCode statusCode = (ReturnCode)msg.statusCode;

					if (statusCode != ReturnCode.SUCCESS)
					{
						DorlaNixLogger.LoggerInstance.LogError("FAILED: message[{0}], satus[{1}], reason[{2}]",
							msg, statusCode, msg.reason);
					}
					else
					{
						// A successful response with a null list keeps the stored messages but
						// still refreshes the indicator.
						if (msg.list != null)
						{
							Messages.LoadData(msg.list);
						}

						UpdateUnreadMessageIndicator();
					}
				}
				else if (e.msg is VMMMessageFileResponse)
				{
					VMMMessageFileResponse msg = (VMMMessageFileResponse)e.msg;
					ReturnCode statusCode = (ReturnCode)msg.statusCode;

					if (statusCode != ReturnCode.SUCCESS)
					{
						DorlaNixLogger.LoggerInstance.LogError("FAILED: message[{0}], satus[{1}], reason[{2}]",
							msg, statusCode, msg.reason);
					}
				}
				else if (e.msg is VMMDeleteMessageResponse)
				{
					VMMDeleteMessageResponse msg = (VMMDeleteMessageResponse)e.msg;
					ReturnCode statusCode = (ReturnCode)msg.statusCode;

					if (statusCode != ReturnCode.SUCCESS)
					{
						DorlaNixLogger.LoggerInstance.LogError("FAILED: message[{0}], satus[{1}], reason[{2}]",
							msg, statusCode, msg.reason);
					}
				}
				else if (e.msg is VMMMessageSetFlagResponse)
				{
					VMMMessageSetFlagResponse msg = (VMMMessageSetFlagResponse)e.msg;
					ReturnCode statusCode = (ReturnCode)msg.statusCode;

					if (statusCode != ReturnCode.SUCCESS)
					{
						DorlaNixLogger.LoggerInstance.LogError("FAILED: message[{0}], satus[{1}], reason[{2}]",
							msg, statusCode, msg.reason);
					}
				}
				else if (e.msg is InboundPresenceSubscriptionEvent)
				{
					InboundPresenceSubscriptionEvent msg = e.msg as InboundPresenceSubscriptionEvent;
					// The watcher list is passed to the view model.
					viewModel.HandleInboundPresenceSubscription(msg.watchers);
				}
				else if (e.msg is SubscribeSearchResultPresenceResponse)
				{
					SubscribeSearchResultPresenceResponse msg = (SubscribeSearchResultPresenceResponse)e.msg;

					// Only status code 72 is acted on, with the roster-limit notice. Every other
					// status is ignored.
					if ((int)msg.statusCode == 72)  // StatusCode_RosterLimitReached
					{
						WindowLaunchPadViewModel.GetInstance().AddSmallSizedNotification(Utility.GetResourceString("String_MessageRosterLimitReached"), "",
							UserControlNotificationViewModel.NotificationTypes.ROSTER_LIMIT_REACHED);
					}
				}
				else if (e.msg is PresenceAuthorizationResponse)
				{
					// The response is dropped when the authorization window is not open.
					WindowPresenceAuthorization windowPresenceAuth = WindowPresenceAuthorization.GetInstance();
					if (windowPresenceAuth != null)
					{
						PresenceAuthorizationResponse msg = (PresenceAuthorizationResponse)e.msg;
						windowPresenceAuth.ProcessResponse(msg);
					}
				}
				else if (e.msg is ApplyDialingRulesResponse)
				{
					ApplyDialingRulesResponse msg = (ApplyDialingRulesResponse)e.msg;
					ReturnCode statusCode = (ReturnCode)msg.statusCode;

					if (statusCode == ReturnCode.SUCCESS)
					{
						UserControlSettingsPhoneNumbersViewModel settingsPhoneNumbersVM = UserControlSettingsPhoneNumbersViewModel.GetInstance();
						// If the phone numbers settings view takes the formatted number, the
						// handler ends. Otherwise the confirm dial string window is shown.
						if (settingsPhoneNumbersVM != null && settingsPhoneNumbersVM.LoadNumberWithDialingRulesApplied(msg.originalNumber, msg.formattedNumber))
						{
							return;
						}

						ShowConfirmDialStringWindow(msg.formattedNumber, msg.originalNumber, msg.privateCall, msg.displayName);
					}
					else
					{
						DorlaNixLogger.LoggerInstance.LogError("FAILED: message[{0}], satus[{1}], reason[{2}]", msg, statusCode, msg.reason);
					}
				}
				else if (e.msg is CustomEvent)
				{
					CustomEvent msg = (CustomEvent)e.msg;
					// Two separate ifs test the event name, but a name can equal only one string,
					// so at most one action runs. The conference action opens the window, starts a
					// quick conference and brings the call action window forward.
					if (msg.eventName == "OneXAction_ConferenceButton")
					{
						Open(false);
						QuickConference();

						//bring call action window to foreground
						if (WindowCallAction.GetInstance() != null)
						{
							WindowCallAction.GetInstance().Activate();
						}
					}

					if (msg.eventName == "OneXAction_MakeCall")
					{
						// With null event data no call is made.
						if (msg.eventData != null)
						{
							string dialstring = "";
							// If several properties are named dialstring, the last one wins. If
							// none is, an empty string is dialed.
							foreach (Property p in msg.eventData)
							{
								if (p.name == "dialstring")
								{
									dialstring = p.value;
								}
							}

							Open(false);
							this.Activate();
							MakeCall(dialstring, false, "");
						}
					}
				}
				else if (e.msg is ThrowCustomEventResponse)
				{
					ThrowCustomEventResponse msg = (ThrowCustomEventResponse)e.msg;
					ReturnCode statusCode = (ReturnCode)msg.statusCode;

					if (statusCode != ReturnCode.SUCCESS)
					{
						DorlaNixLogger.LoggerInstance.LogError("FAILED: message[{0}], satus[{1}], reason[{2}]",
							msg, statusCode, msg.reason);
					}
				}
				else if (e.msg is LDAPConnectFailedEvent)
				{
					LDAPConnectFailedEvent msg = (LDAPConnectFailedEvent)e.msg;

                    // The LDAP notice appears only under H.323 with IM auto-discover on, the user
                    // logged in, and an IM manager present but not logged in.
                    if (SparkConfig.InstantMsgAutoDiscover && UsingH323 && IsLoggedIn && InstantMessageManager != null && !InstantMessageManager.IsLoggedIn)
					{
						viewModel.AddSmallSizedNotification(FindResource("String_MessageLDAPConnectFailed").ToString(), 
							FindResource("String_MessageLDAPConnectFailedDetails").ToString(),
							UserControlNotificationViewModel.NotificationTypes.LDAP_CONNECTION_FAILED);
					}

					// The error box is skipped only for AUTHENTICATION_NEEDED before login.
					// Example: that code while logged out shows nothing, and any other code, or
					// any code after login, shows the box.
					if ((ReturnCode)msg.errorCode != ReturnCode.AUTHENTICATION_NEEDED || IsLoggedIn)
					{
						ShowLDAPConnectError((ReturnCode)msg.errorCode);
					}
				}
				else if (e.msg is GetSearchDirectoryListResponse)
				{
					// The directory list goes only to an open general settings window.
					if (WindowSettingsGeneral.GetInstance() != null)
					{
						WindowSettingsGeneral.GetInstance().SettingsDirectory.ProcessDirectorySettings(e.msg);
					}
				}
				else if (e.msg is GetSearchDirectoryResponse)
				{
					GetSearchDirectoryResponse msg = (GetSearchDirectoryResponse)e.msg;
					SearchDirectory sd = msg.searchDir;

					// A LOCAL directory turns off advanced search whichever path handles the
					// response below.
					if (viewModel != null && sd.type.Equals(DirectoryType.LOCAL))
					{
						viewModel.IsAdvancedSearchEnabled = false;
					}

					// The response goes to the first of these that is present: the settings
					// window, the wizard, or the presence service. Only when none exists does the
					// last branch rewrite the directory and start presence.
					if (WindowSettingsGeneral.GetInstance() != null)
					{
						WindowSettingsGeneral.GetInstance().SettingsDirectory.ProcessDirectorySettings(e.msg);
					}
					else if (WindowWizard.GetInstance() != null)
					{
						WindowWizard.GetInstance().SettingsDirectory.ProcessDirectorySettings(e.msg);
					}
					else if (presenceNotificationService != null)
					{
						// An existing presence service is updated only when the directory really
						// changed, and restarted only while logged in.
						if (presenceNotificationService.IsDirectoryChanged(sd))
						{
							presenceNotificationService.UpdateADForCCE(sd);

							if (endpointManager.IsLoggedIn)
							{
								presenceNotificationService.Restart();
							}
						}
					}
					else
					{
						// A null AuraOnlyEnvironment is handled like true. Domain substitution is
						// turned on and mirrored in m_bImHandleDomainSubstitution.
						if (AdminConfig.InstallConfig.AuraOnlyEnvironment == null || AdminConfig.InstallConfig.AuraOnlyEnvironment == true)
						{

							sd.imHandleDomainSubstitution = true;
							m_bImHandleDomainSubstitution = sd.imHandleDomainSubstitution;
							sd.imHandleDomainSubstitutionSpecified = true;

							// Under H.323, HomeHandle and OTHER handles become NAME. Under SIP
							// only OTHER becomes HomeHandle. Any other combination keeps the
							// directory's handle type.
							if ((sd.imHandle == ContactNumberType.TYPE.HomeHandle || sd.imHandle == ContactNumberType.TYPE.OTHER)
								&& (EndpointManager.SignalProtocol == Galdevia.UCA.SparkManager.etSignalProtocol.H323))
							{
								sd.imHandle = ContactNumberType.TYPE.NAME;
							}
							else if (sd.imHandle == ContactNumberType.TYPE.OTHER && (EndpointManager.SignalProtocol == Galdevia.UCA.SparkManager.etSignalProtocol.SIP))
							{
								sd.imHandle = ContactNumberType.TYPE.HomeHandle;
							}

						}
						else if (AdminConfig.InstallConfig.AuraOnlyEnvironment == false)
						{
							// A false setting turns substitution off and forces HomeHandle with
							// the attribute name from the install config.
							sd.imHandleDomainSubstitution = false;
							m_bImHandleDomainSubstitution = sd.imHandleDomainSubstitution;
							sd.imHandleDomainSubstitutionSpecified = true;
							sd.imHandle = ContactNumberType.TYPE.HomeHandle;
							sd.imHandleAttributeName = AdminConfig.InstallConfig.AttributeName;
						}

						// This LDAP data is only relevant for settings or onboarding purposes. Otherwise, we do not want to let the
						// API handle the directory setting as it can anytime change its values after service Restart.
						engine.RequestChangeSearchDirectory(sd);
						// Presence starts with the adjusted directory, the same one sent to the
						// engine just above.
						InitializePresenceNotificationService(sd);
					}
				}
				else if (e.msg is ChangeSearchDirectoryResponse)
				{
					ChangeSearchDirectoryResponse msg = (ChangeSearchDirectoryResponse)e.msg;
					ReturnCode statusCode = (ReturnCode)msg.statusCode;

					if (statusCode != ReturnCode.SUCCESS)
					{
						DorlaNixLogger.LoggerInstance.LogError("FAILED: message[{0}], satus[{1}], reason[{2}]", msg, statusCode, msg.reason);
					}
					else
					{
						// After a successful change, with presence running and the user logged in,
						// the directory is requested again. Its GetSearchDirectoryResponse then
						// reaches the presence branch above, which updates and restarts presence
						// if the directory changed.
						if (presenceNotificationService != null)
						{
							if (endpointManager.IsLoggedIn)
							{
								engine.RequestSearchDirectory();
							}
						}
					}
				}
				else if (e.msg is VerifyCertResponse)
				{
					VerifyCertResponse msg = (VerifyCertResponse)e.msg;
					// The certificate check result goes to the security settings of the general
					// settings window.
					WindowSettingsGeneral.GetInstance().SettingsSecurity.ProcessVerifyCertResponse(msg);
				}
				else if (e.msg is RegisterLoggerResponse)
				{
					RegisterLoggerResponse msg = (RegisterLoggerResponse)e.msg;
					// The raw int status is compared with SUCCESS without a cast, which has the
					// same effect as the enum checks elsewhere.
					if (msg.statusCode != (int)ReturnCode.SUCCESS)
					{
						DorlaNixLogger.LoggerInstance.LogError("FAILED: message[{0}], satus[{1}], reason[{2}]",
							msg, msg.statusCode, msg.reason);
					}
				}
				else if (e.msg is GetLoggerSettingsResponse)
				{
					GetLoggerSettingsResponse msg = (GetLoggerSettingsResponse)e.msg;
					ReturnCode statusCode = (ReturnCode)msg.statusCode;

					if (statusCode == ReturnCode.SUCCESS)
					{
						// Logger settings go only to an open log options window.
						if (WindowSettingsLogOptions.GetInstance() != null)
						{
							WindowSettingsLogOptions.GetInstance().ProcessLoggerSettings(msg.loggerSettings);
						}
					}
					else
					{
						DorlaNixLogger.LoggerInstance.LogError("FAILED: message[{0}], satus[{1}], reason[{2}]", msg, statusCode, msg.reason);
					}
				}
				else if (e.msg is SetLoggerSettingsResponse)
				{
					SetLoggerSettingsResponse msg = (SetLoggerSettingsResponse)e.msg;
					if (msg.statusCode != (int)ReturnCode.SUCCESS)
					{
						DorlaNixLogger.LoggerInstance.LogError("FAILED: message[{0}], satus[{1}], reason[{2}]", msg, msg.statusCode, msg.reason);
					}
				}
				else if (e.msg is SetLoggerComponentSettingsRequest)
				{
					// The engine asks the client to apply new log settings. Both loggers apply
					// them before the reply is sent.
					SetLoggerComponentSettingsRequest msg = (SetLoggerComponentSettingsRequest)e.msg;
					DorlaNixLogger.LoggerInstance.ProcessLogSettings(msg.loggerSettings);
					AVCLogger.LoggerInstance.ProcessLogSettings(msg.loggerSettings);

					SetLoggerComponentSettingsResponse response = new SetLoggerComponentSettingsResponse();
					// The reply echoes clientId and requestId to tie it to the request, and always
					// reports SUCCESS.
					response.clientId = msg.clientId;
					response.requestId = msg.requestId;
					response.statusCode = (int)ReturnCode.SUCCESS;
					response.reason = "success";
					engine.SendMessage(response);
				}
			}
			catch (Exception ex)
			{
				// The exception is logged and not rethrown, so one bad message does not stop later
				// messages from being handled.
				DorlaNixLogger.LoggerInstance.LogException(ex);
			}
		}
		#endregion
	}
}
