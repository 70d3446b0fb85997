/*
 * Checks how the video panel sizes the picture-in-picture preview and where it places it after a
 * move, in both the fixed and the user-managed mobility settings.
 */
using System.Windows;

using AVCPanel;
using Galdevia.UCA.SparkManager;
using Xunit;

namespace Engine.Tests
{
    public class PictureInPictureTests
    {
        [Fact]
        public void ThePreviewIsSizedFromThePanelAndSnapsToTheNearestCornerOrStaysInside()
        {
            VideoViewModel panel = new VideoViewModel { IsVideoActive = true, WindowActualWidth = 800, WindowActualHeight = 600 };
            Configuration.Instance.VideoPIPWindowSize = PIPWindowSize.medium;
            panel.UpdatePIPSizing(800, 600);
            // The medium size gives a height of 150 on a 600-high panel, and the width follows
            // 176:144, so 150 × 176 / 144 ≈ 183.33.
            Assert.Equal(150, panel.LocalWindowHeight, 3);
            Assert.Equal(150 * 176.0 / 144, panel.LocalWindowWidth, 3);

            // A preview dropped in the lower right quarter snaps to that corner, which is kept.
            Configuration.Instance.VideoPIPMobility = PIPWindowMobility.fixedOnly;
            panel.LocalWindowMargin = new Thickness(500, 350, 0, 0);
            panel.UpdatePIPLocationAfterMove();
            // Snapped to the corner 10 from each edge: left 800 − 183.33 − 10 ≈ 606.67, top 600 −
            // 150 − 10 = 440.
            Assert.Equal(800 - panel.LocalWindowWidth - 10, panel.LocalWindowMargin.Left, 3);
            Assert.Equal(600 - 150 - 10, panel.LocalWindowMargin.Top, 3);
            Assert.Equal(PIPWindowLocation.LowerRight, Configuration.Instance.VideoPIPLocation);

            // Moved by the user, it stays where it is dropped, but inside the remote picture.
            Configuration.Instance.VideoPIPMobility = PIPWindowMobility.userManaged;
            panel.RemoteWindowActualWidth = 700;
            panel.RemoteWindowActualHeight = 500;
            panel.LocalWindowMargin = new Thickness(-40, 480, 0, 0);
            panel.UpdatePIPLocationAfterMove();
            // Left −40 is pulled in to 10, and top 480 is brought to 500 − 10 − 150 = 340 so that
            // the preview fits within the 500-high remote picture.
            Assert.Equal(10, panel.LocalWindowMargin.Left, 3);
            Assert.Equal(500 - 10 - 150, panel.LocalWindowMargin.Top, 3);
        }
    }
}
