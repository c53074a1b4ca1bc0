/*
 * Exercises the week timer and force timer panels through simulated taps. The week timer tests
 * attach an event edit page to the timer, open it with the title bar's right button, type a time
 * on its numeric pad and close it with the left button, then check what the timer's callbacks
 * received. The first test keeps its own list of events in those callbacks and checks the days
 * text of the summary row. The force timer test sets start and end dates through the PickDate
 * helper and reads them back with GetData.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Xunit;

namespace Eve.Tests
{
    // The timer panels through the person's taps: the week timer's events, the force timer's rows.
    [Collection("Gui")]
    public class GuiTimerPanelTests
    {
        public GuiTimerPanelTests()
        {
            GuiPlayer.Start();
        }

        [Fact]
        public void WeekTimerEventAddedShowsItsTimeAndDaysAndDeleteRemovesIt()
        {
            syvelinIGui3dEveTimerProController timer = msFactory.CreateTimer("_timer_Lamp");
            timer.item.size = new Vector3(3f, 6f, 0);
            syvelinIGui3dEventProController edit = syvelin.Unity.Gui.System.CreateEvent();
            edit.item.size = new Vector3(3f, 6f, 0);
            edit.item.isActive = false;
            // The timer opens this page for both adding and editing; it starts inactive so the
            // asserts can see it shown and hidden.
            timer.SetEventController(edit);

            // the node's events (mask, hours, minutes), kept as the MVControllers keep them
            List<int[]> events = new List<int[]>();
            // On a day rebuild the timer is refilled from the list with only the events whose mask
            // includes the shown day, each tagged with its own array so a later removal can find
            // it.
            timer.onDayRebuildCallback += (syvelinIGui3dEveTimerProController sender) =>
            {
                foreach (int[] e in events)
                    if ((e[0] & sender.currentDayMask) != 0)
                        sender.SetEventUserData(sender.AddEvent(e[0], (byte)e[1], (byte)e[2], false), e);
            };
            // A new summary is stored as a mask, hours and minutes array, and that same array
            // object becomes its user data; the remove callback uses it to take the entry out of
            // the list by reference.
            timer.onCreateEventSummary += (syvelinIGui3dEveTimerProController sender, syvelinIGui3dEveEventSummaryProController summary) =>
            {
                int[] e = new int[] { summary.maskDays, summary.hours, summary.minutes };
                events.Add(e);
                sender.SetEventUserData(summary, e);
            };
            timer.onEventRemoveCallback += (syvelinIGui3dEveTimerProController sender, syvelinIGui3dEveEventSummaryProController summary) =>
            {
                events.Remove((int[])sender.GetEventUserData(summary));
            };
            timer.AddTimer("Week");
            timer.currentTimer = 0;
            timer.SelectToday();
            int today = timer.currentDayMask;
            // A second day bit other than today: shift up three unless that passes 0x40, else
            // shift down four. For example, 0x01 gives 0x08, and 0x20 gives 0x100, which passes,
            // so it becomes 0x02.
            int other = (today << 3) > 0x40 ? today >> 4 : today << 3;

            // add: 07:30 on the day shown and one more
            GuiPlayer.Tap(timer.item.transform, "_titleBar/buttonRight");
            Assert.True(edit.item.isActive);
            // The digits 0, 7, 3, 0 give 07:30.
            foreach (int digit in new int[] { 0, 7, 3, 0 })
                GuiPlayer.Tap(edit.numericPad.numbers[digit].item.gameObject);
            // Only the other day's bit is tapped; the expected mask is today | other, so the page
            // already holds today's day.
            for (int i = 0; i < 7; i++)
                if ((other & (1 << i)) != 0)
                    GuiPlayer.Tap(edit.days.days[i].item.gameObject);
            GuiPlayer.Tap(edit.titleBar.buttonLeft.item.gameObject);

            Assert.False(edit.item.isActive);
            Assert.Single(events);
            Assert.Equal(new int[] { today | other, 7, 30 }, events[0]);
            Transform summaryRow = timer.item.transform.Find("_list/_event");
            Assert.NotNull(summaryRow);
            string[] days = syvelin.Unity.Gui.System.GetShortDays();
            string shown = summaryRow.Find("_days/_text").gameObject.GetComponent<TextMesh>().text;
            for (int i = 0; i < 7; i++)
                Assert.Equal(((today | other) & (1 << i)) != 0, shown.Contains(days[(i + 1) % 7]));

            // a tap on its time edits it; delete removes it
            GuiPlayer.TapText(timer.item.transform, "07 : 30");
            Assert.True(edit.item.isActive);
            GuiPlayer.Tap(edit.titleBar.buttonRight.item.gameObject);

            Assert.Empty(events);
            Assert.Null(timer.item.transform.Find("_list/_event"));

            UnityEngine.Object.Destroy(timer.item.gameObject);
            UnityEngine.Object.Destroy(edit.item.gameObject);
        }
    

        [Fact]
        public void WeekTimerAddsTwoEventsInARowWithThePageTheMVControllersClose()
        {
            syvelinIGui3dEveTimerProController timer = msFactory.CreateTimer("_timer_Fan");
            timer.item.size = new Vector3(3f, 6f, 0);
            syvelinIGui3dEventProController edit = syvelin.Unity.Gui.System.CreateEvent();
            edit.item.size = new Vector3(3f, 6f, 0);
            // as every MVController closes the event page
            edit.onBackCallback += (syvelinIGui3dEventProController sender) => { edit.item.Show(false, true, 0f, true); };
            edit.item.isActive = false;
            timer.SetEventController(edit);
            List<string> added = new List<string>();
            timer.onCreateEventSummary += (syvelinIGui3dEveTimerProController sender, syvelinIGui3dEveEventSummaryProController summary) =>
            {
                added.Add(summary.hours + ":" + summary.minutes);
            };
            timer.AddTimer("Week");
            timer.currentTimer = 0;

            // Two times typed in turn, 06:15 and 22:40. The summary gives hours and minutes as
            // plain numbers, so the first is recorded as "6:15".
            foreach (int[] time in new int[][] { new int[] { 0, 6, 1, 5 }, new int[] { 2, 2, 4, 0 } })
            {
                GuiPlayer.Tap(timer.item.transform, "_titleBar/buttonRight");
                Assert.True(edit.item.isActive);
                foreach (int digit in time)
                    GuiPlayer.Tap(edit.numericPad.numbers[digit].item.gameObject);
                GuiPlayer.Tap(edit.titleBar.buttonLeft.item.gameObject);
                Assert.False(edit.item.isActive);
            }

            Assert.Equal(new string[] { "6:15", "22:40" }, added.ToArray());

            UnityEngine.Object.Destroy(timer.item.gameObject);
            UnityEngine.Object.Destroy(edit.item.gameObject);
        }

        [Fact]
        public void ForceTimerRowGivesTheStartAndEndDatesSetWithTheDateTimePicker()
        {
            syvelinIGui3dEveForceTimerProController panel = msFactory.CreateForceTimer("_forceTimer");
            panel.item.size = new Vector3(3f, 6f, 0);
            syvelinIGui3dEveRowForceTimerProController row = null;
            // The add callback builds the row: a start-and-end-date row holding one switch set on,
            // which GetData later reports as Value "1".
            panel.onAddCallback += (syvelinIGui3dEveForceTimerProController sender) =>
            {
                row = sender.addEvent(EForceTimerRowStyle.StartEndDate);
                syvelinIGui3dEveRowSwitchProController lamp = msFactory.CreateSwitch("Lamp");
                lamp.SetValue(true);
                row.AddComponent(lamp);
                row.Update();
            };
            GuiPlayer.Tap(panel.item.transform, "_titleBar/buttonRight");
            Assert.NotNull(row);

            // Both dates fall a month ahead, on days 10 and 20; PickDate pages the calendar
            // forward from the month the row shows.
            DateTime next = DateTime.Now.AddMonths(1);
            DateTime end = new DateTime(next.Year, next.Month, 20, 18, 45, 0);
            DateTime start = new DateTime(next.Year, next.Month, 10, 9, 30, 0);
            // The end is picked first, so the start picked next already lies before it.
            PickDate(row.item.transform, "_endButton", row.endDateTime, end);
            PickDate(row.item.transform, "_startButton", row.startDateTime, start);
            // a start after the end is refused
            PickDate(row.item.transform, "_startButton", row.startDateTime, end.AddDays(2));

            // The refused start leaves the earlier start in place, so the single entry holds the
            // first start and the end.
            List<ForceTimerModel> data = panel.GetData();
            Assert.Single(data);
            Assert.Equal(start, data[0].StartDate);
            Assert.Equal(end, data[0].EndDate);
            Assert.Equal("1", data[0].Value);

            // its delete takes it out
            GuiPlayer.Tap(row.item.transform, "_deleteButton");
            Assert.Empty(panel.GetData());

            UnityEngine.Object.Destroy(panel.item.gameObject);
        }

        // a tap on the row's calendar button, then the day and the time in the picker, and OK
        internal static void PickDate(Transform row, string button, DateTime shown, DateTime date)
        {
            GuiPlayer.Tap(row, button);
            // The picker is found among the root objects as the last active one named
            // _dateTimePicker.
            GameObject picker = GameObject.Roots().FindLast((GameObject g) => g.name == "_dateTimePicker" && g.activeInHierarchy);
            Assert.NotNull(picker);
            GuiPlayer.Tap(picker.transform, "_dateButton");
            // The month difference gives the number of forward taps. For example, a row showing
            // March and a date in May of the same year gives 2 taps; a date in an earlier month
            // gives 0 or less, so no taps.
            for (int m = (date.Year - shown.Year) * 12 + date.Month - shown.Month; m > 0; m--)
                GuiPlayer.Tap(picker.transform, "_calendar/titleBar/buttonRight");
            GuiPlayer.Tap(picker.transform, "_calendar/date" + date.Day);
            GuiPlayer.Tap(picker.transform, "_timeButton");
            // HHmm gives four 24-hour digits; for example, 09:30 taps 0, 9, 3, 0.
            foreach (char digit in date.ToString("HHmm"))
                GuiPlayer.Tap(picker.transform, "_timePicker/_numericPad/number" + digit);
            GuiPlayer.TapText(picker.transform, "OK");
        }
    }
}
