/*
 * Builds the conference bridge wizard around a bridge made from the given values and reads whether
 * it accepts them, first for one valid bridge and then for one fault at a time.
 */
using System.Collections.Generic;
using Galdevia.Collaboration.ConferenceBridgeConfiguration;
using VALTETIA.OutlookAddinCommon;
using Xunit;

namespace Office.Tests
{
    public class DialogTests
    {
        private static bool Accepts(string passcode, string hostCode, string url, string hostUrl, params AccessNumber[] numbers)
        {
            using (var wizard = new ConferenceBridgeConfigWizard(new ConferenceBridge("Team", passcode, new List<AccessNumber>(numbers), url, hostCode, hostUrl)))
            {
                return wizard.IsValid;
            }
        }

        [Fact]
        public void TheBridgeWizardRejectsABadBridge()
        {
            var london = new AccessNumber("+442079460000", "London", true);
            Assert.True(Accepts("123 456#", "9876", "meet.example.com/team", null, london));

            // Rejected in turn: a too-short passcode, a letter in the passcode, an empty host
            // code, no access number, and a host URL with no meeting URL.
            Assert.False(Accepts("12#", "9876", null, null, london));
            Assert.False(Accepts("12a456", "9876", null, null, london));
            Assert.False(Accepts("123456", string.Empty, null, null, london));
            Assert.False(Accepts("123456", "9876", null, null));
            Assert.False(Accepts("123456", "9876", null, "http://meet.example.com/host", london));
        }
    }
}
