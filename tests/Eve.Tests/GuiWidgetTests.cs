/*
 * Checks the slider row, the time picker and the date-time picker through GuiPlayer taps. The
 * slider test taps its handler, and the time picker test types digits on its numeric pad. The two
 * date-time picker tests cover Date mode and OnlyTimeOffset mode and read the result in the OK
 * callback. The constructor runs GuiPlayer.Start before every test.
 */
using System;
using UnityEngine;
using Xunit;

namespace Eve.Tests
{
    [Collection("Gui")]
    public class GuiWidgetTests
    {
        public GuiWidgetTests()
        {
            GuiPlayer.Start();
        }

        [Fact]
        public void SliderReleaseRaisesTheValueTouched()
        {
            syvelinIGui3dEveRowSliderProController slider = msFactory.CreateSlider("slider");
            // Range 0 to 100 with step 10: half way along the track is 50, which is already a
            // multiple of the step.
            slider.min = 0;
            slider.max = 100;
            slider.step = 10;
            slider.item.size = new Vector3(3f, 0.5f, 0);
            // Update applies the min, max, step and size before the tap.
            slider.Update();
            float raised = -1;
            // onSliderUpCallback fires on release, and the value it reads is the one the tap set.
            slider.onSliderUpCallback += (syvelinIGui3dEveRowSliderProController sender) => { raised = sender.value; };

            // the handler spans the track: a touch in its middle is half way
            GuiPlayer.Tap(slider.item.transform, "oSlider/handler");

            Assert.Equal(50f, raised);
            Assert.Equal(50f, slider.value);
        }

        [Fact]
        public void TimePickerDigitsGiveHoursAndMinutes()
        {
            syvelinIGui3dTimePickerProController picker = msFactory.CreateTimePicker("timePicker");
            picker.item.size = new Vector3(3f, 4f, 0);
            picker.Update();

            // 2, then 5 is refused (no hour 25), 3, 5, 9
            foreach (int digit in new int[] { 2, 5, 3, 5, 9 })
                GuiPlayer.Tap(picker.numericPad.numbers[digit].item.gameObject);

            Assert.Equal(23, picker.hours);
            Assert.Equal(59, picker.minutes);
        }

        [Fact]
        public void DateTimePickerOkGivesTheChosenDate()
        {
            syvelinIGui3dEveDateTimePickerProController picker = msFactory.CreateDateTimePicker("dateTimePicker");
            picker.item.size = new Vector3(3f, 5f, 0);
            // In Date mode the time is still set, through _timeButton below.
            picker.SetMode(EDateTimePickerMode.Date);
            DateTime ok = DateTime.MinValue;
            picker.onOkCallback += (syvelinIGui3dEveDateTimePickerProController sender) => { ok = sender.GetCurrentDateTime(); };

            DateTime next = DateTime.Now.AddMonths(1);
            // One page right from the calendar's month; the expected date uses
            // DateTime.Now.AddMonths(1) to match it.
            GuiPlayer.Tap(picker.item.transform, "_calendar/titleBar/buttonRight");
            GuiPlayer.Tap(picker.item.transform, "_calendar/date15");
            GuiPlayer.Tap(picker.item.transform, "_timeButton");
            // 0, 8, 3, 0 gives 08:30.
            foreach (int digit in new int[] { 0, 8, 3, 0 })
                GuiPlayer.Tap(picker.item.transform, "_timePicker/_numericPad/number" + digit);
            GuiPlayer.TapText(picker.item.transform, "OK");

            Assert.Equal(new DateTime(next.Year, next.Month, 15, 8, 30, 0), ok);
        }

        [Fact]
        public void DateTimePickerOffsetModeGivesTheOffset()
        {
            syvelinIGui3dEveDateTimePickerProController picker = msFactory.CreateDateTimePicker("offsetPicker");
            picker.item.size = new Vector3(3f, 5f, 0);
            picker.SetMode(EDateTimePickerMode.OnlyTimeOffset);
            TimeSpan offset = TimeSpan.Zero;
            picker.onOkCallback += (syvelinIGui3dEveDateTimePickerProController sender) => { offset = sender.GetCurrentOffset(); };

            // hours are not a time of day here: 45 is taken
            foreach (int digit in new int[] { 4, 5, 3, 0 })
                GuiPlayer.Tap(picker.item.transform, "_timePicker/_numericPad/number" + digit);
            GuiPlayer.TapText(picker.item.transform, "OK");

            // The digits 4, 5 are the hours and 3, 0 the minutes: a TimeSpan of 45 hours 30
            // minutes.
            Assert.Equal(new TimeSpan(45, 30, 0), offset);
        }
    }
}
