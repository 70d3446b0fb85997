/*
 * A WPF control that shows one call's buttons and turns clicks and hotkeys into requests on the
 * engine it gets from the service locator. Initialize must supply the call's session data before
 * anything that reads it runs. SetButtonView is the state switch: it stores the view, raises
 * ButtonViewChanged, drops both hotkeys, then shows, hides and restyles buttons and registers the
 * hotkeys that view needs. The hold and end buttons are restyled per view, so CallHold and EndCall
 * branch on the stored view to decide whether a press answers, joins, holds, denies or ends. The
 * video buttons do not call the engine; they raise events for the owner to handle.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using CommonServiceLocator;
using dorlanix.Config;
using dorlanix.HotKeys;
using dorlanix.Session;

namespace dorlanix
{
   public partial class UserControlCallButtons : UserControl
   {
      /// <summary>
      /// Views that SetButtonView can apply; each one sets which of mute, hold, end and transfer
      /// are visible and which hotkeys are live. Until the first SetButtonView call the field holds
      /// INCOMING, the first member and the default value.
      /// </summary>
      public enum ButtonView
      {
         INCOMING,         
         INCOMING_IGNORE,
         OUTGOING,
         ESTABLISHED,
         HELD,
         REMOTE,
         LIMITED_SERVICE
      }

      /// <summary>
      /// Picks which video button FlashButton starts or stops blinking.
      /// </summary>
      public enum etButtonTypes
      {
         eMUTE_VIDEO,
         eSTOP_VIDEO
      }

      /// <summary>
      /// The three video events carry no arguments and are raised only when a handler is attached.
      /// </summary>
      public delegate void ButtonPressedEvent();

      public event ButtonPressedEvent AcceptVideoButtonPressedEvent;
      public event ButtonPressedEvent MuteVideoButtonPressedEvent;
      public event ButtonPressedEvent StopVideoButtonPressedEvent;

      /// <summary>
      /// Raised after the new view is stored but before any button is changed, so a handler that
      /// calls GetButtonView sees the new view while the buttons still show the old one.
      /// </summary>
      public event EventHandler ButtonViewChanged;

      /// <summary>
      /// Resolved once, when the control is constructed; every audio, hold, answer and end request
      /// goes through it.
      /// </summary>
      private Galdevia.UCA.SparkManager.IEngine engine = ServiceLocator.Current.GetInstance<Galdevia.UCA.SparkManager.IEngine>();

      private DateTime timeStamp = DateTime.Now;

      /// <summary>
      /// Current view; besides driving the switch it is read by ConvertHoldToAnswer, CallHold and
      /// EndCall to give the shared buttons their meaning.
      /// </summary>
      private ButtonView buttonView;
      /// <summary>
      /// Hold and mute start false and change only through SetHoldState and SetMuteState; each
      /// decides whether the next press asks to undo the state or enter it.
      /// </summary>
      private bool hold;
      private bool mute;

      /// <summary>
      /// Supplies connection, target and conference ids plus the remote-session, video and pickup
      /// data; a conference id above -1 marks a conference.
      /// </summary>
      private CallSessionData callData;

      /// <summary>
      /// Leaves every managed button hidden, so nothing shows until SetButtonView picks a view.
      /// </summary>
      public UserControlCallButtons()
      {
         InitializeComponent();

         //set initial incoming button view
         ButtonMute.Visibility = System.Windows.Visibility.Hidden;
         ButtonHold.Visibility = System.Windows.Visibility.Hidden;
         ButtonEnd.Visibility = System.Windows.Visibility.Hidden;
         ButtonTransfer.Visibility = System.Windows.Visibility.Hidden;

         HideVideoButtons();
      }

      /// <summary>
      /// Stores the caller's session data and hides the video buttons; CallHold, EndCall,
      /// SetHoldState and the video logic all read this field.
      /// </summary>
      public void Initialize(ref CallSessionData data)
      {
         callData = data;
         
         HideVideoButtons();
      }

      public ButtonView GetButtonView()
      {
         return buttonView;
      }

      /// <summary>
      /// While the view is REMOTE and the session is flagged remote, any new view is ignored,
      /// including the event and the hotkey reset. For example, SetButtonView(ESTABLISHED) then
      /// leaves the join button and its hotkey in place.
      /// </summary>
      public void SetButtonView(ButtonView view)
      {
         if (buttonView == ButtonView.REMOTE && callData.remoteSession)
         {
            return;
         }

         buttonView = view;

         if(ButtonViewChanged != null)
         {
           ButtonViewChanged(this, EventArgs.Empty);
         }

         // Hotkeys from the previous view are dropped first so each view registers only its own;
         // HELD registers none, so neither hotkey works while held.
         RemoveHotKeys();

         switch (view)
         {
            case ButtonView.INCOMING:
               // Hold becomes answer and end becomes ignore; the answer hotkey runs CallHold to
               // accept, and the end hotkey runs EndCall, which denies the call as busy or drops a
               // pickup.
               ConvertHoldToAnswer();
               ConvertEndToIgnore();
               ButtonMute.Visibility = System.Windows.Visibility.Hidden;
               ButtonHold.Visibility = System.Windows.Visibility.Visible;
               ButtonEnd.Visibility = System.Windows.Visibility.Visible;
               ButtonTransfer.Visibility = System.Windows.Visibility.Hidden;
               
               HideVideoButtons();

               SetEndCallHotKey();
               SetAnswerCallHotKey();

               break;
            // Only answer is shown; the end button is hidden rather than restyled, and only the
            // answer hotkey is registered.
            case ButtonView.INCOMING_IGNORE:
               ConvertHoldToAnswer();
               ButtonMute.Visibility = System.Windows.Visibility.Hidden;
               ButtonHold.Visibility = System.Windows.Visibility.Visible;
               ButtonEnd.Visibility = System.Windows.Visibility.Hidden;
               ButtonTransfer.Visibility = System.Windows.Visibility.Hidden;

               HideVideoButtons();

               SetAnswerCallHotKey();

               break;

            case ButtonView.OUTGOING:
               ButtonMute.Visibility = System.Windows.Visibility.Hidden;
               ButtonHold.Visibility = System.Windows.Visibility.Hidden;
               ButtonEnd.Visibility = System.Windows.Visibility.Visible;
               ButtonTransfer.Visibility = System.Windows.Visibility.Hidden;

               HideVideoButtons();

               SetEndCallHotKey();
               break;

            case ButtonView.ESTABLISHED:
               // Restores the hold and end styles that the incoming and remote views replaced with
               // answer, join and ignore.
               ConvertAnswerToHold();
               ConvertIgnoreToEnd();

               // Mute is shown only for the two login cases that ButtonMute_Click acts on:
               // MyComputer mode, or OtherPhone mode with an E_SOFTPHONE remote client.
               if (WindowLaunchPad.SparkConfig.LoginMode == (int)Info.CallModeType.MyComputer || (WindowLaunchPad.SparkConfig.LoginMode == (int)Info.CallModeType.OtherPhone && Info.EndpointManager.RemoteClientType == Galdevia.UCA.SparkManager.RemoteClientType.TYPE.E_SOFTPHONE))
               {
                  ButtonMute.Visibility = System.Windows.Visibility.Visible;
               }
               else
               {
                  ButtonMute.Visibility = System.Windows.Visibility.Hidden;
               }

               // Transfer is hidden only for a conference signalled over SIP; a SIP two-party call
               // or a conference over another protocol keeps it.
               bool hideTransfer = false;
               if (Info.EndpointManager.SignalProtocol == Galdevia.UCA.SparkManager.etSignalProtocol.SIP && IsConference())
               {
                   hideTransfer = true;
               }

               ButtonHold.Visibility = System.Windows.Visibility.Visible;
               ButtonEnd.Visibility = System.Windows.Visibility.Visible;
               ButtonTransfer.Visibility = hideTransfer ? System.Windows.Visibility.Hidden : System.Windows.Visibility.Visible;

               SetEndCallHotKey();

               break;

            // Only the unhold button remains, video is hidden and no hotkey is registered.
            case ButtonView.HELD:
               ButtonMute.Visibility = System.Windows.Visibility.Hidden;
               ButtonHold.Visibility = System.Windows.Visibility.Visible;
               ButtonEnd.Visibility = System.Windows.Visibility.Hidden;
               ButtonTransfer.Visibility = System.Windows.Visibility.Hidden;

               HideVideoButtons();

               break;

            case ButtonView.REMOTE:
               // buttonView already holds REMOTE here, so ConvertHoldToAnswer picks the join
               // style; this is why the field is assigned before the switch.
               ConvertHoldToAnswer();
               ButtonMute.Visibility = System.Windows.Visibility.Hidden;
               ButtonHold.Visibility = System.Windows.Visibility.Visible;
               ButtonEnd.Visibility = System.Windows.Visibility.Hidden;
               ButtonTransfer.Visibility = System.Windows.Visibility.Hidden;

               HideVideoButtons();

               SetAnswerCallHotKey();

               break;

            // Like ESTABLISHED for mute and end, but hold and transfer stay hidden and only the
            // end hotkey is registered.
            case ButtonView.LIMITED_SERVICE:
               if (WindowLaunchPad.SparkConfig.LoginMode == (int)Info.CallModeType.MyComputer || (WindowLaunchPad.SparkConfig.LoginMode == (int)Info.CallModeType.OtherPhone && Info.EndpointManager.RemoteClientType == Galdevia.UCA.SparkManager.RemoteClientType.TYPE.E_SOFTPHONE))
               {
                  ButtonMute.Visibility = System.Windows.Visibility.Visible;
               }
               else
               {
                  ButtonMute.Visibility = System.Windows.Visibility.Hidden;
               }

               ButtonHold.Visibility = System.Windows.Visibility.Hidden;
               ButtonEnd.Visibility = System.Windows.Visibility.Visible;
               ButtonTransfer.Visibility = System.Windows.Visibility.Hidden;

               HideVideoButtons();

               SetEndCallHotKey();

               break;
         }
      }

      public void HideVideoButtons()
      {
         ButtonAcceptVideo.Visibility = System.Windows.Visibility.Hidden;
         ButtonMuteVideo.Visibility = System.Windows.Visibility.Hidden;
         ButtonStopVideo.Visibility = System.Windows.Visibility.Hidden;
      }

      /// <summary>
      /// The default branch is not reached by either declared member.
      /// </summary>
      public void FlashButton(etButtonTypes eType , bool bBlink)
      {
          switch (eType)
          {
              case etButtonTypes.eMUTE_VIDEO:
                  ButtonMuteVideo.BlinkImage(bBlink);
                  break;
              case etButtonTypes.eSTOP_VIDEO:
                  ButtonStopVideo.BlinkImage(bBlink);
                  break;
              default:
                  break;
          }
      }
      /// <summary>
      /// Restyles only on a real change; the style shows the next action, so a muted call shows the
      /// unmute style.
      /// </summary>
      public void SetMuteState(bool var)
      {
         if (var != mute)
         {
            mute = var;

            if (mute)
            {
               ButtonMute.SetResourceReference(StyleProperty, "ButtonUnmuteStyle");
            }
            else
            {
               ButtonMute.SetResourceReference(StyleProperty, "ButtonMuteStyle");
            }
         }
      }

      /// <summary>
      /// During a remote session the whole call is ignored, so the hold field and the hold style
      /// both stay unchanged.
      /// </summary>
      public void SetHoldState(bool var)
      {
         if (callData.remoteSession)
         {
            //hold button is disabled when joined remote session
            return;
         }

         // The stored hold flag also hides the video buttons in EnableVideoInitiateButton and
         // chooses hold or unhold in CallHold.
         if (var != hold)
         {
            hold = var;

            if(hold)
            {
               ButtonHold.SetResourceReference(StyleProperty,"ButtonUnholdStyle");
            }
            else
            {
               ButtonHold.SetResourceReference(StyleProperty, "ButtonHoldStyle");
            }
         }
      }

      public void EnableVideoInitiateButton(bool bEnable)
      {
         // A video offer that has not yet been accepted shows the blinking accept button and the
         // reject button. The stop button is restyled as reject, so the same
         // StopVideoButtonPressedEvent serves to decline the offer.
         if (bEnable && !callData.videoAccepted)
         {
            ButtonAcceptVideo.BlinkImage(true);
            ButtonMuteVideo.Visibility = System.Windows.Visibility.Hidden;
            ButtonAcceptVideo.Visibility = System.Windows.Visibility.Visible;
            ButtonStopVideo.Visibility = System.Windows.Visibility.Visible;
            ButtonStopVideo.SetResourceReference(StyleProperty, "ButtonRejectVideoStyle");
         }
         else
         {
            // Otherwise the accept button stops blinking and hides; mute and stop video show only
            // for a video call that is not on hold, and stop gets its own style back from the
            // reject style.
            ButtonAcceptVideo.BlinkImage(false);
            ButtonAcceptVideo.Visibility = System.Windows.Visibility.Hidden;
            if (callData.video && !hold)
            {
               ButtonMuteVideo.Visibility = System.Windows.Visibility.Visible;
               ButtonStopVideo.Visibility = System.Windows.Visibility.Visible;
            }
            else
            {
               ButtonMuteVideo.Visibility = System.Windows.Visibility.Hidden;
               ButtonStopVideo.Visibility = System.Windows.Visibility.Hidden;
            }
            ButtonStopVideo.SetResourceReference(StyleProperty, "ButtonStopVideoStyle");
         }

         // The mute-video style is then synced to the video window's local mute state, but only
         // when that window and its manager exist; otherwise the style is left as it was.
         WindowVideo videoInstance = WindowVideo.GetInstance();

         if (videoInstance != null && videoInstance.VideoManager != null)
         {
             SetVideoMuteState(videoInstance.VideoManager.IsLocalVideoMuted());
         }
      }

      /// <summary>
      /// A muted local video shows the unmute style, matching the next action a press would take.
      /// </summary>
      public void SetVideoMuteState(bool bMuted)
      {
          if (bMuted)
         {
             ButtonMuteVideo.SetResourceReference(StyleProperty, "ButtonUnmuteVideoStyle");
         }
         else
         {
             ButtonMuteVideo.SetResourceReference(StyleProperty, "ButtonMuteVideoStyle");
         }
      }

      /// <summary>
      /// Drops both hotkeys so they no longer call this control's CallHold or EndCall.
      /// </summary>
      public void End()
      {
         RemoveHotKeys();
      }

      /// <summary>
      /// Reads buttonView, so the result depends on SetButtonView storing the new view before
      /// calling this: REMOTE gives join, any other view gives answer.
      /// </summary>
      private void ConvertHoldToAnswer()
      {
         if (buttonView == ButtonView.REMOTE)
         {
            ButtonHold.SetResourceReference(StyleProperty, "ButtonJoinStyle");
         }
         else
         {
            ButtonHold.SetResourceReference(StyleProperty, "ButtonAnswerStyle");
         }
      }

      private void ConvertAnswerToHold()
      {
         ButtonHold.SetResourceReference(StyleProperty, "ButtonHoldStyle");
      }

      private void ConvertEndToIgnore()
      {
         ButtonEnd.SetResourceReference(StyleProperty, "ButtonIgnoreStyle");
      }

      private void ConvertIgnoreToEnd()
      {
         ButtonEnd.SetResourceReference(StyleProperty, "ButtonEndStyle");
      }

      /// <summary>
      /// Only sends a request and does not flip the mute field; the button changes style when
      /// SetMuteState is later called. In other login modes a press does nothing, matching the
      /// cases in which the button is hidden.
      /// </summary>
      private void ButtonMute_Click(object sender, RoutedEventArgs e)
      {
         if (WindowLaunchPad.SparkConfig.LoginMode == (int)Info.CallModeType.MyComputer)
         {
            //for ews mute/unmute is audio control
            if (!mute)
            {          
               engine.RequestAudioMute();
            }
            else
            {
               engine.RequestAudioUnmute();
            }
         }
         else if (WindowLaunchPad.SparkConfig.LoginMode == (int)Info.CallModeType.OtherPhone && Info.EndpointManager.RemoteClientType == Galdevia.UCA.SparkManager.RemoteClientType.TYPE.E_SOFTPHONE)
         {
            //only in case e-softphone we flip mpp mute(audio mute)
            if(!mute)
            {
               engine.MuteRemoteClient();
            }
            else
            {
               engine.UnMuteRemoteClient();
            }
         }
      }

      private void ButtonHold_Click(object sender, RoutedEventArgs e)
      {
        CallHold();
      }

      /// <summary>
      /// Shared by the hold button and the answer hotkey. REMOTE joins, the two incoming views
      /// accept, and every other view toggles hold.
      /// </summary>
      private void CallHold()
      {
        if (buttonView == ButtonView.REMOTE)
        {
            // When the launch pad check returns false, no join or accept request is sent.
            if (!WindowLaunchPad.GetInstance().CheckLimitedStateForCallAppearences(true))
            {
                return;
            }

            if (WindowLaunchPad.GetInstance().IsVideoAvailable())
            {
               // Joins with video when the launch pad reports video available, and with audio
               // otherwise.
               engine.RequestJoinSession(callData.connectionId, Galdevia.UCA.SparkManager.MediaType.TYPE.VIDEO);
            }
            else
            {
               engine.RequestJoinSession(callData.connectionId, Galdevia.UCA.SparkManager.MediaType.TYPE.AUDIO);
            }
        }
        else if (buttonView == ButtonView.INCOMING || buttonView == ButtonView.INCOMING_IGNORE)
        {
            if (!WindowLaunchPad.GetInstance().CheckLimitedStateForCallAppearences(true))
            {
                return;
            }

            if (callData.IsCallPickup())
            {
               // A pickup is sent as a feature invocation, with its attribute list cleared first,
               // instead of an accept.
               callData.featureData.attributeList = null;
               engine.RequestFeatureInvocation(callData.featureData);
            }
            else
            {
                 // Video is chosen only when video is available and the call offers video. The
                 // extra flag is then the negation of VideoAutoStart, and null otherwise. For
                 // example, a video offer with auto start on sends VIDEO with false, while an
                 // audio offer sends AUDIO with null.
                 if (Info.EndpointManager.IsVDICVideoSupported)
                {
                    //accept with video
                    bool? videoButtonState = null;
                    Galdevia.UCA.SparkManager.MediaType.TYPE mediaType = 
                        (WindowLaunchPad.GetInstance().IsVideoAvailable() && (callData.mediaType == Galdevia.UCA.SparkManager.MediaType.TYPE.VIDEO))? Galdevia.UCA.SparkManager.MediaType.TYPE.VIDEO
                                                                         : Galdevia.UCA.SparkManager.MediaType.TYPE.AUDIO;
                    if (mediaType == Galdevia.UCA.SparkManager.MediaType.TYPE.VIDEO)
                    {
                        videoButtonState = !Galdevia.UCA.SparkManager.Configuration.Instance.VideoAutoStart;
                    }

                    engine.RequestAcceptSession(callData.connectionId, callData.targetId, mediaType, videoButtonState);
               }
               else
               {
                  engine.RequestAcceptSession(callData.connectionId, callData.targetId, Galdevia.UCA.SparkManager.MediaType.TYPE.UNDEFINED, null);
               }
            }
         }
         else
         {
            // The hold flag picks unhold or hold, and the conference id picks conference or
            // session; with conference id 3 and hold set, RequestConferenceUnhold(3) is sent.
            if (hold)
            {
               if (IsConference())
               {
                  engine.RequestConferenceUnhold(callData.conferenceId);
               }
               else
               {
                  engine.RequestSessionUnhold(callData.connectionId);
               }
            }
            else
            {
               if (IsConference())
               {
                  engine.RequestConferenceHold(callData.conferenceId);
               }
               else
               {
                  engine.RequestSessionHold(callData.connectionId);
               }
            }
         }
      }

      private void ButtonEnd_Click(object sender, RoutedEventArgs e)
      {
         EndCall();
      }

      /// <summary>
      /// In the INCOMING view a pickup is dismissed locally with no engine call, and any other call
      /// is denied as busy. Both paths return early and keep the hotkeys. Other views end the
      /// conference or session and then remove the hotkeys.
      /// </summary>
      private void EndCall()
      {
         if(buttonView == ButtonView.INCOMING)
         {
            if(callData.IsCallPickup())
            {
                WindowLaunchPad.GetInstance().RemoveCallPickupAppearance();

                WindowLaunchPad.ToastWindowsManager.RemoveCallPickupNotification();

                return;
            }

            engine.RequestDenySession(callData.connectionId,(int)Galdevia.UCA.SparkManager.DenyType.BUSY);

            return;
         }
         else
         {
            if (callData.conferenceId > -1)
            {
               engine.RequestEndConference(callData.conferenceId);
            }
            else
            {
               engine.RequestEndSession(callData.connectionId);
            }
         }

         RemoveHotKeys();

      }

      /// <summary>
      /// Opens the call action window in transfer mode for this call's data.
      /// </summary>
      private void ButtonTransfer_Click(object sender, RoutedEventArgs e)
      {
         WindowLaunchPad.ShowCallActionWindow(callData, WindowCallAction.CallAction.TRANSFER);
      }

      /// <summary>
      /// The video button handlers only forward the press; with no subscriber nothing happens.
      /// </summary>
      private void ButtonAcceptVideo_Click(object sender, RoutedEventArgs e)
      {
         if (AcceptVideoButtonPressedEvent != null)
         {
            AcceptVideoButtonPressedEvent();
         }
      }

      private void ButtonMuteVideo_Click(object sender, RoutedEventArgs e)
      {
         if (MuteVideoButtonPressedEvent != null)
         {
            MuteVideoButtonPressedEvent();
         }
      }

      private void ButtonStopVideo_Click(object sender, RoutedEventArgs e)
      {
         if (StopVideoButtonPressedEvent != null)
         {
            StopVideoButtonPressedEvent();
         }
      }

      /// <summary>
      /// Zero counts as a conference id: -1 gives false, while 0 or any higher value gives true.
      /// </summary>
      public bool IsConference()
      {
         if(callData.conferenceId > -1)
         {
            return true;
         }
         
         return false;
      }

      /// <summary>
      /// Passes the same instance methods that were added, and delegates made from them compare
      /// equal, so the manager can match and remove this control's entries.
      /// </summary>
      private void RemoveHotKeys()
      {
         HotKeysManager.GetInstance().RemoveHotKey(HotKeysEnum.CallAnswer, CallHold);
         HotKeysManager.GetInstance().RemoveHotKey(HotKeysEnum.CallEnd, EndCall);
      }

      private void SetEndCallHotKey()
      {
         HotKeysManager.GetInstance().AddHotKey(HotKeysEnum.CallEnd, EndCall);
      }

      private void SetAnswerCallHotKey()
      {
         HotKeysManager.GetInstance().AddHotKey(HotKeysEnum.CallAnswer, CallHold);
      }
   }
}
