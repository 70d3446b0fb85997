/*
 * Checks that a UK mobile number written with an extension becomes one tel URI in international
 * form: 07700 900123 loses its leading 0 to +44, and extension 42 follows a comma.
 */
using System.Linq;
using Microsoft.Office.Interop.Outlook;
using VALTETIA.OutlookAddinCommon;
using Xunit;

namespace Office.Tests
{
    public class ContactTests
    {
        [Fact]
        public void AContactNumberWrittenWithItsExtensionAsLinksWriteItIsCalledWithTheExtensionAfterAPause()
        {
            var contact = new ContactItem { FullName = "Dan Green", BusinessAddressCountry = "United Kingdom", MobileTelephoneNumber = "#07700 900123#42" };

            Assert.Equal("tel:+447700900123,42", contact.CalledParty().Contacts.Single().Uri);
        }
    }
}
