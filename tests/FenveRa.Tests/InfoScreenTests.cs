/*
 * Opens single screens directly inside the navigation activity, with channel 20 set up first, and
 * checks what each screen shows and which intents its buttons raise. Open sets up the channel only
 * when another channel is current, so tests in the shared collection can reuse it. It then starts
 * NavigationActivity and pumps so the activity becomes device.Top. Next it swaps in the given
 * fragment under the tag and pumps again so the fragment is drawn before Screen is read.
 */
using System;
using System.Linq;
using System.Reactive.Linq;
using Android;
using Android.App;
using Android.Content;
using AndroidX.Fragment.App;
using Utilities;

namespace FenveRa.Tests
{
    // The screens NavUtil opens, on the device with channel 20 loaded, each showing the server's data (jobs 42-46, 70).
    [Collection(ServerFixture.Name)]
    public class InfoScreenTests
    {
        static Device Open(Fragment fragment, string tag)
        {
            var device = new Device(ServerFixture.DataDir);
            // Setup is skipped when channel 20 is already current. OnChannelSelected reports
            // completion through its callback, so the flag is pumped for instead of being read at
            // once.
            if (User.GetCurrentChannelId() != "20")
            {
                var done = false;
                new ChannelInitializer("20", PreferencesHelperAndroid.getInstance()).OnChannelSelected("token", () => done = true);
                Assert.True(device.PumpUntil(() => done));
            }
            Application.Context.StartActivity(typeof(NavigationActivity));
            // Without this pump the new activity is not yet device.Top, and the cast on the next
            // line would act on the wrong activity.
            device.Pump();
            ((NavigationActivity)device.Top).replaceFragment(fragment, tag);
            device.Pump();
            return device;
        }

        [Fact]
        public void WebPageLoadsItsLinkAndTellsOfAMissingDocument()
        {
            // The path names a document the server does not hold, which is what makes the page
            // show its unavailable message.
            var url = ServerFixture.App.Urls.First() + "/files/gone.pdf";
            var device = Open(WebFragment.newInstance(WebFragmentType.Pdf, UtilAndroid.getPdfLink(url), true), "web_fragment_Pdf");
            Assert.True(device.PumpUntil(() => device.Screen().Contains("Sorry, this document is no longer available.")));
            Assert.Contains("web " + url, device.Screen());
        }

        [Fact]
        public void EventDetailShowsTheServersEventAndOpensDirectionsAndCalendar()
        {
            var device = Open(EventDetailFragment.newInstance("5003"), "event_detail_fragment");
            var screen = device.Screen();
            Assert.Contains("Youth Games Night", screen);
            // The expected date is computed from today, so it matches an event the server dates
            // one week ahead on any run.
            Assert.Contains(DateTime.Today.AddDays(7).ToString("ddd d MMM yyyy"), screen);
            device.Tap("Directions");
            Assert.StartsWith("geo:-41.2866,174.7760?q=City%20Campus", device.Opened.Last().Data.ToString());

            // This overload takes the event's fields directly, so no server lookup is involved. A
            // start and end on one day render as a single date with a time range.
            device = Open(EventDetailFragment.newInstance("Carols", "2026-12-24 19:00:00", "2026-12-24 20:30:00", "Candles", "Hall", false, null), "event_detail_fragment");
            Assert.Contains("Thu 24 Dec 2026, 7:00 PM - 8:30 PM", device.Screen());
            device.Tap("Add to Calendar");
            Assert.Equal(Intent.ActionInsert, device.Opened.Last().Action);
            Assert.Equal("Carols", device.Opened.Last().GetStringExtra("title"));
        }


        [Fact]
        public void GiveShowsTheAppealsOfTheSiteTheirAmountsAndFrequency()
        {
            // An empty id opens the default appeal. Its fixed amount shows in a disabled field,
            // and no frequency spinner appears until an appeal without a fixed amount is picked.
            var device = Open(GiveFragment.NewInstance(""), "Giving");
            Assert.Contains("spinner \"Building Fund\" (Building Fund | General Offering)", device.Screen());
            Assert.Contains("field \"Amount\": \"50\" (disabled)", device.Screen());
            Assert.DoesNotContain("Weekly", device.Screen());
            device.Pick("Building Fund", "General Offering");
            Assert.Contains("spinner \"One-off\" (One-off | Weekly | Monthly)", device.Screen());
            device.Pick("City Campus", "Hutt Campus");
            Assert.Contains("(Hutt Tithes and Offerings | Hutt Youth Camp)", device.Screen());

            // Passing an id selects that appeal directly, and the site spinner follows it to the
            // campus the appeal belongs to.
            var screen = Open(GiveFragment.NewInstance("303"), "Giving").Screen();
            Assert.Contains("spinner \"Hutt Campus\"", screen);
            Assert.Contains("field \"Amount\": \"120\" (disabled)", screen);
        }
    }
}
