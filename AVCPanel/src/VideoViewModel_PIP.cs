/*
 * Positions the local video preview as a corner picture over the remote video. The preview's place
 * is held only in LocalWindowMargin, as a left and top offset, and nPIP_OFFSET is the gap kept
 * from each edge. Under fixed mobility, NearPanelLocation picks the quadrant that holds the
 * preview's centre, and SetPIPLocation moves the preview there and saves the corner in
 * Configuration. Under free mobility, UpdatePIPLocationAfterMove instead clamps the dropped margin
 * inside the remote window's actual size. ApplyPIPLocation and UpdatePIPLocationAfterMove do
 * nothing while video is inactive.
 */
using System.Windows;

using Galdevia.UCA.SparkManager;
using Galdevia.UCA.Logger;
using AVCPanel.ViewModel;

namespace AVCPanel
{
    public partial class VideoViewModel 
    {
        /// <summary>
        /// Fixed mobility restores the saved corner. Free mobility keeps the current position but
        /// clamps it inside the remote window.
        /// </summary>
        public void ApplyPIPLocation()
        {
            if (IsVideoActive)
            {
                if (Configuration.Instance.VideoPIPMobility == PIPWindowMobility.fixedOnly)
                {
                    SetPIPLocation(Configuration.Instance.VideoPIPLocation);
                }
                else
                {
                    UpdatePIPLocationAfterMove();
                }
            }
        }

        /// <summary>
        /// Runs after a drag that changed the margin, and also from ApplyPIPLocation. Fixed
        /// mobility snaps the preview to a corner, and free mobility clamps it to the edges.
        /// </summary>
        public void UpdatePIPLocationAfterMove()
        {
            if (IsVideoActive)
            {

                if ( Configuration.Instance.VideoPIPMobility == PIPWindowMobility.fixedOnly )
                {
                    // Under fixed mobility, the drop point only chooses the corner, and the margin
                    // is then replaced by that corner's position.
                    NearPanelSnapToClosestCorner();
                }
                else
                {
                    // Starts from the dropped margin, so an axis changes only when the preview
                    // crosses an edge on it.
                    double top = LocalWindowMargin.Top;
                    double left = LocalWindowMargin.Left;

                    // First, handle top and bottom
                    if (LocalWindowMargin.Top + LocalWindowHeight >= RemoteWindowActualHeight - nPIP_OFFSET)
                    {
                        // Example: remote actual height 400, preview 150 high, top 300. Then 300 +
                        // 150 = 450 >= 390, so top = 400 - 10 - 150 = 240.
                        top = RemoteWindowActualHeight - nPIP_OFFSET - LocalWindowHeight;
                    }

                    // This check runs after the bottom check and tests the original margin. If
                    // both edges are crossed, as with a preview too tall for the remote window,
                    // the top edge wins.
                    if (LocalWindowMargin.Top - nPIP_OFFSET < 0)
                    {
                        top = nPIP_OFFSET;
                    }

                    // Now, handle left and right
                    if (LocalWindowMargin.Left + LocalWindowWidth >= RemoteWindowActualWidth - nPIP_OFFSET)
                    {
                        left = RemoteWindowActualWidth - LocalWindowWidth - nPIP_OFFSET;
                    }

                    // Same as the vertical case: when both left and right are crossed, the left
                    // edge wins.
                    if (LocalWindowMargin.Left - nPIP_OFFSET < 0)
                    {
                        left = nPIP_OFFSET;
                    }

                    // Right and bottom are zero because the margin positions the preview from its
                    // top-left corner only.
                    LocalWindowMargin = new Thickness(left, top, 0, 0);
                }
            }            
        }

        /// <summary>
        /// Picks the quadrant of the whole window that holds the preview's centre. A centre exactly
        /// on a midline counts as left or lower.
        /// </summary>
        private PIPWindowLocation NearPanelLocation()
        {
            double nearCenterVertical, nearCenterHorizontal, midHeight, midWidth;

            // Example: margin top 20 with height 150 gives a vertical centre of 95.
            nearCenterVertical = LocalWindowMargin.Top + LocalWindowHeight / 2;
            nearCenterHorizontal = LocalWindowMargin.Left + LocalWindowWidth / 2;

            // Quadrants are measured against the whole window's actual size, not against the
            // remote window size used by the free-mobility clamping.
            midHeight = WindowActualHeight / 2;
            midWidth = WindowActualWidth / 2;

            // Example: window 800 wide, preview left 500 and width 183. The centre is 591.5, which
            // is greater than 400, so the preview goes to a right corner.
            if (nearCenterHorizontal > midWidth)
            {
                if (nearCenterVertical < midHeight)
                {
                    return PIPWindowLocation.UpperRight;
                }
                else
                {
                    return PIPWindowLocation.LowerRight;
                }
            }
            else
            {
                if (nearCenterVertical < midHeight)
                {
                    return PIPWindowLocation.UpperLeft;
                }
                else
                {
                    return PIPWindowLocation.LowerLeft;
                }
            }
        }

        /// <summary>
        /// Moves the preview to the corner with an nPIP_OFFSET gap and saves the corner. An unknown
        /// location keeps the current position, is logged, and is still saved.
        /// </summary>
        private void SetPIPLocation(PIPWindowLocation location)
        {   
            AVCLogger.LoggerInstance.LogDebug("SetPIPLocation() - PIP Location " + location.ToString());

            double newLeft = LocalWindowMargin.Left;
            double newTop = LocalWindowMargin.Top;

            switch (location)
            {
                case PIPWindowLocation.UpperRight:
                    // Example: window 800 wide, preview 183.3 wide, giving left = 800 - 183.3 - 10
                    // = 606.7.
                    newLeft = WindowActualWidth - LocalWindowWidth - nPIP_OFFSET;
                    newTop = nPIP_OFFSET;
                    break;

                case PIPWindowLocation.LowerRight:
                    newLeft = WindowActualWidth - LocalWindowWidth - nPIP_OFFSET;
                    newTop = WindowActualHeight - LocalWindowHeight - nPIP_OFFSET;
                    break;

                case PIPWindowLocation.UpperLeft:
                    newLeft = nPIP_OFFSET;
                    newTop = nPIP_OFFSET;
                    break;

                case PIPWindowLocation.LowerLeft:
                    newLeft = nPIP_OFFSET;
                    newTop = WindowActualHeight - LocalWindowHeight - nPIP_OFFSET;
                    break;

                default:
                    AVCLogger.LoggerInstance.LogError(
                        "SetPIPLocation() - ERROR: can not perform snap to closest corner");
                    break;
            }

            LocalWindowMargin = new Thickness(newLeft, newTop, 0, 0);

            // Save PIP location for next time
            Configuration.Instance.BeginTransaction();
            // The location is written inside a transaction, so it is saved even when the default
            // branch left the margin unchanged.
            Configuration.Instance.VideoPIPLocation = location;
            Configuration.Instance.CommitTransaction();
        }

        /// <summary>
        /// Snapping applies only under fixed mobility, so free placement is never overridden.
        /// </summary>
        private void NearPanelSnapToClosestCorner()
        {
            if (Configuration.Instance.VideoPIPMobility != PIPWindowMobility.fixedOnly)
                return;

            PIPWindowLocation corner = NearPanelLocation();
            SetPIPLocation(corner);
        }

        private void NearSnapToUpperRight()
        {
            // Uses the preview's actual rendered size, unlike SetPIPLocation, which uses the
            // requested LocalWindowWidth and LocalWindowHeight.
            double newLeft = WindowActualWidth - LocalWindowActualWidth - nPIP_OFFSET;
            double newTop = nPIP_OFFSET;

            LocalWindowMargin = new Thickness(newLeft, newTop, 0, 0);
            // The corner is written without the BeginTransaction and CommitTransaction pair that
            // SetPIPLocation uses.
            Configuration.Instance.VideoPIPLocation = PIPWindowLocation.UpperRight;
        }

        private void NearSnapToLowerRight()
        {
            double newLeft = WindowActualWidth - LocalWindowActualWidth - nPIP_OFFSET;
            double newTop = WindowActualHeight - LocalWindowActualHeight - nPIP_OFFSET;

            LocalWindowMargin = new Thickness(newLeft, newTop, 0, 0);
            Configuration.Instance.VideoPIPLocation = PIPWindowLocation.LowerRight;
        }

        private void NearSnapToUpperLeft()
        {
            double newLeft = nPIP_OFFSET;
            double newTop = nPIP_OFFSET;

            LocalWindowMargin = new Thickness(newLeft, newTop, 0, 0);
            Configuration.Instance.VideoPIPLocation = PIPWindowLocation.UpperLeft;
        }

        private void NearSnapToLowerLeft()
        {
            double newLeft = nPIP_OFFSET;
            double newTop = WindowActualHeight - LocalWindowActualHeight - nPIP_OFFSET;

            LocalWindowMargin = new Thickness(newLeft, newTop, 0, 0);
            Configuration.Instance.VideoPIPLocation = PIPWindowLocation.LowerLeft;
        }
    }
}
