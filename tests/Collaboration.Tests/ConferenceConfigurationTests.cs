/*
 * Stores a list of conference bridges in the static Configuration property, reads them back, and
 * checks that a bridge is found by access number and passcode however the number is written.
 */
using System.Collections.Generic;
using Galdevia.Collaboration.ConferenceBridgeConfiguration;
using Xunit;

namespace Collaboration.Tests
{
    public class ConferenceConfigurationTests
    {
        [Fact]
        public void BridgesAreStoredForTheUserAndFoundByNumberAndPasscode()
        {
            var numbers = new List<AccessNumber> { new AccessNumber("02079460000", "London", true), new AccessNumber("+1 555 010 0100", "New York") };
            ConferenceConfiguration.Configuration = new ConferenceConfiguration(new List<ConferenceBridge>
            {
                new ConferenceBridge("Team", "123456", numbers, "https://meet.example.com/team", "999111", null, true)
            });

            ConferenceConfiguration stored = ConferenceConfiguration.Configuration;

            Assert.Equal("London", stored.ConferenceBridges[0].AccessNumbers[0].Description);
            Assert.True(stored.ConferenceBridges[0].IsDefault);
            // "tel:+442079460000" finds the bridge stored with "02079460000", and "5550100100"
            // finds it through "+1 555 010 0100". Either of the bridge's codes, 123456 or 999111,
            // is accepted.
            Assert.Equal("Team", stored.GetConferenceBridge("tel:+442079460000", "123456").Description);
            Assert.Equal("Team", stored.GetConferenceBridge("5550100100", "999111").Description);
            // A wrong passcode or a number the bridge lacks gives null rather than a partial
            // match.
            Assert.Null(stored.GetConferenceBridge("tel:+442079460000", "654321"));
            Assert.Null(stored.GetConferenceBridge("tel:+442079460001", "123456"));
            Assert.True(stored.IsConferenceBridgeExist(new List<AccessNumber> { new AccessNumber("+44 20 7946 0000", "") }, "123456"));

            // Setting null clears the stored configuration.
            ConferenceConfiguration.Configuration = null;
            Assert.Null(ConferenceConfiguration.Configuration);
        }
    }
}
