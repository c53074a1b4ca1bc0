/*
 * Writes several model types to JSON and reads them back, checking the fields survive the round
 * trip. Garden and force-timer lists round-trip as written. Check-in lists get a bare second item
 * with only an id, which checks that missing fields fall back to defaults instead of keeping the
 * previous item's values. The week timer's JSON is parsed through syvelinJson, and its events are
 * rebuilt into a fresh timer that is then queried by day mask.
 */
using System;
using System.Collections.Generic;
using syvelin;
using syvelin.Eden;
using Xunit;

namespace Eve.Tests
{
    public class ModelJsonTests
    {
        [Fact]
        public void GardenAndForceTimerReadBackWhatTheyWrite()
        {
            // A one-element list is written and read back, so index 0 is the only item.
            var garden = GardenModel.FromJSON(GardenModel.ToJSON(new List<GardenModel> { new GardenModel(2, 5, false, TimeSpan.FromMinutes(7)) }))[0];
            Assert.Equal((2, 5, false, TimeSpan.FromMinutes(7)), (garden.zone, garden.maskDays, garden.enabled, garden.duration));

            var start = new DateTime(2026, 1, 2, 3, 4, 5);
            var force = ForceTimerModel.FromJSON(ForceTimerModel.ToJSON(new List<ForceTimerModel> { new ForceTimerModel(start, start.AddHours(1), "21", "4711") }))[0];
            Assert.Equal((start, start.AddHours(1), "21", "4711"), (force.StartDate, force.EndDate, force.Value, force.ComponentID));
        }

        [Fact]
        public void CheckInListsReadBackEachItemOnItsOwn()
        {
            var user = new CheckInUser("Ann", "Lee", "123", "a@b.c", new List<string> { "42" }) { ID = "u1" };
            var gate = new CheckInGate("7", "Door") { ID = "g1" };
            var permissions = new List<CheckInPermission>
            {
                new CheckInPermission(user, new DateTime(2026, 1, 1, 8, 0, 0), new DateTime(2026, 1, 1, 9, 0, 0), 3, true, new List<CheckInGate> { gate }) { ID = "p1" }
            };
            string json = CheckInPermission.ToJSON(permissions);
            // ToJSON ends the array with ']', so cutting the last character and appending a second
            // object gives a two-item array. Item p2 carries only an id.
            var back = CheckInPermission.ToCheckInPermissions(json.Substring(0, json.Length - 1) + ",{\"id\":\"p2\"}]");
            Assert.Equal("Ann", back[0].User.name);
            Assert.Equal("42", back[0].User.accessCodes[0]);
            Assert.Equal("Door", back[0].Gates[0].name);
            Assert.Equal(3, back[0].DayMask);
            Assert.Equal(0, back[1].DayMask); // not carried over from the item before

            // ToJSON(user) writes a single object, so it is wrapped in brackets next to a bare u2
            // object to form a list.
            var users = CheckInUser.ToCheckInUsers("[" + CheckInUser.ToJSON(user) + ",{\"id\":\"u2\"}]");
            // The bare user has no surname, and it reads back as an empty string.
            Assert.Equal(("Lee", ""), (users[0].surname, users[1].surname));

            // A default CheckInZone round-trips with an empty name.
            var zones = CheckInZone.ToCheckInZones(CheckInZone.ToJSON(new List<CheckInZone> { new CheckInZone("9", "Hall", new List<CheckInGate> { gate }), new CheckInZone() }));
            Assert.Equal(("Hall", "Door"), (zones[0].name, zones[0].gates[0].name));
            Assert.Equal("", zones[1].name);
        }

        [Fact]
        public void WeekTimerAndRecorderLogicForms()
        {
            var timer = new SceneWeekTimer("Week", 300, true);
            // Mask 0x03 sets bits 0 and 1, and mask 0x02 sets only bit 1. A query with 0x02
            // therefore matches both events, while 0x01 matches only the 8:30 one.
            timer.AddEvent(8, 30, 0, 0x03, "1");
            timer.AddEvent(6, 0, 0, 0x02, "0");
            var root = syvelinJson.Parse(timer.ToString());
            var copy = new SceneWeekTimer("Week", 300, true);
            copy.BuildEventsFromJson(syvelinJson.GetArray(root["events"]));
            var tuesday = copy.GetEventsByDaysMask(0x02);
            // The events were added 8:30 first, but the query is expected to return them in hour
            // order, 6 then 8.
            Assert.Equal(new byte[] { 6, 8 }, new[] { tuesday[0].hour, tuesday[1].hour });
            Assert.Single(copy.GetEventsByDaysMask(0x01));

            // The only check is that a fresh recorder's logic string parses as JSON.
            Assert.NotNull(syvelinJson.Parse(new SceneRecorder().ToLogicString()));
        }
    }
}
