/*
 * Drives the events tab and the services page on a device built against the shared server fixture.
 * It checks how events are grouped under This Week, Next Week and Upcoming for the picked site.
 * Each test makes its own device through Start, which clears the saved site first. The week-filter
 * test writes events straight into the events store for site 202 and then goes offline, so the tab
 * has to render that stored list.
 */
using System;
using System.Collections.Generic;
using System.Reactive.Linq;
using Android;
using DecoupledUtilities;
using Utilities;
using Utilities.FileStore;

namespace FenveRa.Tests
{
    // Events tab, event detail from the list, service times (jobs 43-45) on the main screen of channel 20.
    [Collection(ServerFixture.Name)]
    public class EventsTests
    {
        /// <summary>
        /// Clearing the saved site id before the main screen starts means the tab opens with no
        /// site picked. Without it, a site left by another test would already be chosen.
        /// </summary>
        static Device Start()
        {
            var device = new Device(ServerFixture.DataDir);
            User.saveSiteId("");
            ServerFixture.StartMainScreen(device);
            return device;
        }

        [Fact]
        public void EventsTabListsTheWeeksOfThePickedSiteAndOpensAnEvent()
        {
            var device = Start();
            device.Tap("Events");
            // No site is picked yet, so no event from any site may be listed.
            Assert.DoesNotContain("Community Dinner", device.Screen());
            device.Tap("Select a site");
            device.Tap("City Campus");
            Assert.Matches("(?s)Site: City Campus.*This Week.*Community Dinner.*Next Week.*Youth Games Night.*Upcoming.*Marriage Course", device.Screen());

            // The site picker is reopened by tapping its current label.
            device.Tap("Site: City Campus");
            device.Tap("Hutt Campus");
            Assert.Contains("Hutt Quiz Night", device.Screen());
            Assert.DoesNotContain("Community Dinner", device.Screen());
            // Leaving for Give and coming back checks that the picked site survives navigation.
            device.Tap("Give");
            device.Tap("Events");
            Assert.Contains("Site: Hutt Campus", device.Screen());
            device.Tap("Hutt Quiz Night");
            // The expected date is built from today plus 20 days, so the check holds whatever day
            // the test runs.
            Assert.Matches("(?s)Hutt Quiz Night.*" + DateTime.Today.AddDays(20).ToString("ddd d MMM yyyy") + ", 7:00 PM - 10:00 PM.*Hutt Campus Hall.*food bank", device.Screen());
        }

        [Fact]
        public void WeekFiltersSplitAtMidnightOfTheNextTwoMondaysAndDropEventsWithoutLength()
        {
            // The date helpers are checked first. The next Monday is at midnight and one to seven
            // days ahead, so it is never today. The week after is exactly seven days later.
            var monday = DateTimeUtil.GetNextMonday();
            Assert.Equal(DayOfWeek.Monday, monday.DayOfWeek);
            Assert.Equal(TimeSpan.Zero, monday.TimeOfDay);
            Assert.InRange((monday - DateTime.Today).Days, 1, 7);
            Assert.Equal(monday.AddDays(7), DateTimeUtil.GetWeekAfterNextMonday());

            var device = Start();
            string At(DateTime t) => t.ToString("yyyy-MM-dd HH:mm:ss");
            // The minutes argument sets the event's length, so zero gives an event that ends as it
            // starts.
            EventItem Ev(string name, DateTime start, int minutes) => new EventItem { eventName = name, startTime = At(start), endTime = At(start.AddMinutes(minutes)) };
            // The events sit one second either side of each boundary. One starting Sunday 23:59:59
            // falls in This Week and one at Monday midnight starts Next Week. A week later the
            // same split moves events to Upcoming.
            new EventsFileStore("202").put(new List<EventItem> { Ev("Late Sunday", monday.AddSeconds(-1), 60), Ev("Monday Dawn", monday, 60),
                Ev("Second Sunday", monday.AddDays(7).AddSeconds(-1), 60), Ev("Far Monday", monday.AddDays(7), 60), Ev("No Length", monday.AddDays(1), 0) });
            User.saveSiteId("202");
            // The channel's sites are loaded and waited on while the device is still online,
            // before the tab is opened offline.
            ChannelRepository.Instance.getChannelSites("20").Wait();
            try
            {
                device.Online = false;
                device.Tap("Events");
                var screen = device.Screen();
                Assert.Matches("(?s)This Week.*Late Sunday.*Next Week.*Monday Dawn.*Second Sunday.*Upcoming.*Far Monday", screen);
                // An event whose end equals its start is left out of every section.
                Assert.DoesNotContain("No Length", screen);
            }
            finally
            {
                // Restored in finally so that a failed assertion doesn't leave later tests on the
                // shared fixture offline.
                device.Online = true;
            }
        }

        [Fact]
        public void ServiceTimesOfEverySiteShowAndOpenTheirDetail()
        {
            var device = Start();
            device.Tap("More");
            device.Tap("Services");
            // Service times load asynchronously, so the screen is pumped until the last site's
            // service appears before the order of all of them is checked.
            Assert.True(device.PumpUntil(() => device.Screen().Contains("Hutt Sunday Service")));
            Assert.Matches("(?s)Sunday Morning.*City Campus, Main Auditorium.*Sunday 9:30 AM - 11:00 AM.*Sunday Evening.*Hutt Sunday Service", device.Screen());
            device.Tap("Hutt Sunday Service");
            Assert.Matches("(?s)Hutt Sunday Service.*Sun .*10:00 AM - 11:30 AM.*Hutt Campus Hall.*Morning tea", device.Screen());
        }
    }
}
