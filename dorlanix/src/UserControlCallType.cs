/*
 * Shows a call's kind as an image and can make the whole control blink. UpdateType reduces session
 * data to one CallType using a fixed priority. UpdateImage then maps that type to a named style
 * resource on the ImageType image. FlashImage starts or stops an endless opacity animation, and
 * isFlashing records which state is active so that repeated calls do nothing.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Automation;
using System.Windows.Media.Effects;
using System.Windows.Media.Animation;
using System.Windows.Resources;
using System.Windows.Threading;

namespace dorlanix
{
    public partial class UserControlCallType : UserControl
    {
        /// <summary>
        /// Kinds of call this control can picture; UpdateImage gives each value its own image
        /// style.
        /// </summary>
        public enum CallType
        {
            INCOMING = 0,
            OUTGOING,
            HELD,
            CONFERENCE,
            BRIDGE_INCOMING,
            BRIDGE_OUTGOING,
            VIDEO
        };
        /// <summary>
        /// Control image flashing here, should not flash any faster than 10 fps
        /// </summary>
        public static readonly int MAX_UI_FRAMERATE = 10;
        /// <summary>
        /// True while the endless blink animation is applied; FlashImage compares against it so it
        /// acts only on changes.
        /// </summary>
        private bool isFlashing = false;

        public UserControlCallType()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Checks in priority order: held first, then conference (a conferenceId of 0 or more, or
        /// isFocus), then video, then incoming direction, and anything else counts as outgoing. For
        /// example, a held video call in a conference shows the held image.
        /// </summary>
        public void UpdateType(Session.CallSessionData data)
        {
            if (data.held)
            {
                UpdateImage(CallType.HELD);
            }
            else if (data.conferenceId > -1)
            {
                UpdateImage(CallType.CONFERENCE);
            }
            else if (data.isFocus)
            {
                UpdateImage(CallType.CONFERENCE);
            }
            else if (data.video)
            {
                UpdateImage(CallType.VIDEO);
            }
            else if (data.direction == Galdevia.UCA.SparkManager.CallDirection.INCOMING)
            {
                UpdateImage(CallType.INCOMING);
            }
            else
            {
                UpdateImage(CallType.OUTGOING);
            }
        }

        /// <summary>
        /// A call that repeats the current state returns without touching the animation.
        /// </summary>
        public void FlashImage(bool flash)
        {
            if (flash != isFlashing)
            {
                DoubleAnimation animation = new DoubleAnimation();
                if (flash)
                {
                    animation.From = 1;
                    animation.To = 0.2;
                    animation.Duration = new Duration(TimeSpan.FromSeconds(1));
                    animation.AutoReverse = true;
                    animation.RepeatBehavior = RepeatBehavior.Forever;
                    Timeline.SetDesiredFrameRate(animation, MAX_UI_FRAMERATE);
                    this.BeginAnimation(UIElement.OpacityProperty, animation);
                    isFlashing = true;
                }
                else
                {
                    // Replaces the endless animation with a single run that has no From or To.
                    // That run moves from the current animated opacity to the base value, which
                    // the next line sets to 1.
                    animation.RepeatBehavior = new RepeatBehavior(1);
                    this.BeginAnimation(UIElement.OpacityProperty, animation);
                    this.Opacity = 1;
                    isFlashing = false;
                }
            }
        }

        /// <summary>
        /// SetResourceReference looks the style up by key as a dynamic resource, so the image
        /// follows later changes to that resource.
        /// </summary>
        private void UpdateImage(CallType type)
        {
            switch (type)
            {
                case CallType.HELD:
                    {
                        ImageType.SetResourceReference(Image.StyleProperty, "CallTypeImageHeldStyle");
                        break;
                    }
                case CallType.INCOMING:
                    {
                        ImageType.SetResourceReference(Image.StyleProperty, "CallTypeImageIncomingStyle");
                        break;
                    }
                case CallType.OUTGOING:
                    {
                        ImageType.SetResourceReference(Image.StyleProperty, "CallTypeImageOutgoingStyle");
                        break;
                    }
                case CallType.CONFERENCE:
                    {
                        ImageType.SetResourceReference(Image.StyleProperty, "CallTypeImageConferenceStyle");
                        break;
                    }
                case CallType.BRIDGE_INCOMING:
                    {
                        ImageType.SetResourceReference(Image.StyleProperty, "CallTypeImageBridgeIncomingStyle");
                        break;
                    }
                case CallType.BRIDGE_OUTGOING:
                    {
                        ImageType.SetResourceReference(Image.StyleProperty, "CallTypeImageBridgeOutgoingStyle");
                        break;
                    }
                case CallType.VIDEO:
                    {
                        ImageType.SetResourceReference(Image.StyleProperty, "CallTypeImageVideoStyle");
                        break;
                    }
                default:
                    {
                        break;
                    }
            }
        }
    }
}
