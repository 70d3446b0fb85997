/*
 * Drives the Office smart tag recognizer and action the way Office would, through a recognizer
 * site that records each committed tag's type, start, length and property bag, and a bag backed by
 * a dictionary. A number found in text must be tagged, and invoking its action verb must store a
 * tel URI in the bag and ask the running collaboration service to place the call. A person's name
 * must offer that person's Outlook numbers.
 */
using System.Collections.Generic;
using System.IO;
using Microsoft.Office.Interop.Outlook;
using Microsoft.Office.Interop.SmartTag;
using Shared.Tests;
using VALTETIA.Common;
using VALTETIA.OfficeSmartTag;
using Xunit;

namespace Office.Tests
{
    public class SmartTagTests
    {
        /// <summary>The recognizer site and property bags Office hands the smart tag.</summary>
        private class Site : ISmartTagRecognizerSite2
        {
            public readonly List<KeyValuePair<string, int[]>> Tags = new List<KeyValuePair<string, int[]>>();
            public readonly List<ISmartTagProperties> Bags = new List<ISmartTagProperties>();

            public ISmartTagProperties GetNewPropertyBag()
            {
                return new Bag();
            }

            public void CommitSmartTag2(string bstrType, int Start, int Length, ISmartTagProperties Properties)
            {
                this.Tags.Add(new KeyValuePair<string, int[]>(bstrType, new[] { Start, Length }));
                this.Bags.Add(Properties);
            }
        }

        private class Bag : ISmartTagProperties
        {
            private readonly Dictionary<string, string> values = new Dictionary<string, string>();

            public string get_Read(string Key)
            {
                string value;
                // A key never written reads as null.
                return this.values.TryGetValue(Key, out value) ? value : null;
            }

            public void Write(string Key, string Value)
            {
                this.values[Key] = Value;
            }
        }

        [Fact]
        public void ANumberInTheTextIsTaggedAndItsActionPlacesTheCall()
        {
            CollaborationService service = CollaborationService.Running;
            const string text = "Call me on +44 20 7946 0000 today";
            var site = new Site();
            // 2057 is the locale ID of English (United Kingdom).
            new SmartTagRecognizer().Recognize2(text, default(IF_TYPE), 2057, site, "Word", null);

            var tag = Assert.Single(site.Tags);
            var action = new SmartTagAction();
            Assert.Equal(action.get_SmartTagName(1), tag.Key);
            // The committed start is one-based, one past the zero-based index of the plus sign;
            // the length counts the spaces inside the number.
            Assert.Equal(text.IndexOf('+') + 1, tag.Value[0]);
            Assert.Equal("+44 20 7946 0000".Length, tag.Value[1]);

            action.SmartTagInitialize("Word");
            // One is taken off the start to turn it back into a zero-based Substring index.
            string tagged = text.Substring(tag.Value[0] - 1, tag.Value[1]);
            Assert.NotEmpty(action.get_VerbCaptionFromID2(1, "Word", 2057, site.Bags[0], tagged, null, null));
            // The call count is read first so that CallAfter looks only at calls made after it on
            // the service shared by the tests.
            int before = service.CallCount("MakeCall");
            action.InvokeVerb2(1, "Word", null, site.Bags[0], tagged, null, 2057);

            Assert.Equal("tel:+442079460000", site.Bags[0].get_Read("VALTETIA.OfficeSmartTag.CallElement"));
            Assert.Equal("MakeCall tel:+442079460000", service.CallAfter("MakeCall", before));
        }

        [Fact]
        public void ANamesActionsOfferTheOutlookContactsNumbersThroughTheProxy()
        {
            CollaborationService service = CollaborationService.Running;
            OutlookHost host = OutlookHost.Running;
            host.Outlook.Session.AddressEntries.Add(new ExchangeUser
            {
                Name = "Bob Jones", Address = "bob@example.com", PrimarySmtpAddress = "bob@example.com",
                BusinessTelephoneNumber = "+1 312 555 0100", MobileTelephoneNumber = "+1 312 555 0199"
            });

            // Outlook's own person-name tags reach the action, which asks the Outlook add-in for
            // the person through the proxy it loads by its own strong name.
            var action = new SmartTagAction();
            action.SmartTagInitialize("Microsoft Office Outlook");
            // Verbs 11 and 12 offer Bob's two numbers, both in the 312 area; 1033 is the locale ID
            // of English (United States).
            Assert.Contains("312", action.get_VerbCaptionFromID2(11, "Microsoft Office Outlook", 1033, null, "Bob Jones", null, null));
            Assert.Contains("312", action.get_VerbCaptionFromID2(12, "Microsoft Office Outlook", 1033, null, "Bob Jones", null, null));
            // With only two numbers stored, verb 13 has an empty caption.
            Assert.Equal(string.Empty, action.get_VerbCaptionFromID2(13, "Microsoft Office Outlook", 1033, null, "Bob Jones", null, null));
            int before = service.CallCount("MakeCall");
            action.InvokeVerb2(12, "Microsoft Office Outlook", null, null, "Bob Jones", null, 1033);

            // Verb 12 dials the mobile number, and its tel URI keeps the spaces as written.
            Assert.Equal("MakeCall tel:+1 312 555 0199", service.CallAfter("MakeCall", before));
        }
    }
}
