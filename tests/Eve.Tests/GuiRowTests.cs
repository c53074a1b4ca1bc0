/*
 * Drives the Eve tuner row and the check-in panel with simulated taps, presses and typing through
 * GuiPlayer and Input, then checks the values the controls hold and the callbacks they raise. The
 * constructor runs GuiPlayer.Start before each test, and each test destroys the item it made. The
 * Type helper taps a row's input field on the panel and types into it; the check-in test uses it
 * for every user field.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

namespace Eve.Tests
{
    // The Eve rows and panels through the framework's selection path: the person's taps and typing.
    [Collection("Gui")]
    public class GuiRowTests
    {
        public GuiRowTests()
        {
            GuiPlayer.Start();
        }

        [Fact]
        public void TunerPlusAndMinusStepClampAndRaiseOnRelease()
        {
            // Range 5 to 6 with a 0.5 step and a start of 5.5: one plus step reaches the top at
            // 6.0, and three minus taps from 6.0 go 5.5, 5.0, then stay at 5.0.
            syvelinIGui3dEveRowTunerProController tuner = msFactory.CreateTuner("tuner");
            tuner.minValue = 5;
            tuner.maxValue = 6;
            tuner.increment = 0.5f;
            tuner.item.size = new Vector3(3f, 0.3f, 0);
            tuner.SetValue(5.5);
            int raised = 0;
            tuner.onValueChangeCallback += (syvelinIGui3dEveRowTunerProController sender) => { raised++; };
            GameObject plus = tuner.item.transform.Find("_buttonRight").gameObject;
            GameObject minus = tuner.item.transform.Find("_buttonLeft").gameObject;

            // the step is taken on the touch, the change is raised on the release
            Input.Press(plus);
            // After the press and one frame the value has already moved, but the callback count is
            // still 0 until Input.Release and the next frame.
            PlayerLoop.Frame();
            Assert.Equal(6.0, tuner.GetValue());
            Assert.Equal(0, raised);
            Input.Release();
            PlayerLoop.Frame();
            Assert.Equal(1, raised);

            // at the top the value stays
            GuiPlayer.Tap(plus);
            // A tap at the maximum still raises the callback, so the count goes to 2 although the
            // value stays 6.0.
            Assert.Equal(6.0, tuner.GetValue());
            Assert.Equal(2, raised);

            GuiPlayer.Tap(minus);
            GuiPlayer.Tap(minus);
            GuiPlayer.Tap(minus);
            Assert.Equal(5.0, tuner.GetValue());
            // Each of the three minus taps raises once, the clamped third one included, so the
            // count is 2 + 3 = 5.
            Assert.Equal(5, raised);

            Object.Destroy(tuner.item.gameObject);
        }

        // the person taps the field, types into the open keyboard and is done
        static void Type(Transform panel, string row, string value)
        {
            // The row's field is looked up under the panel's List child by the row name given.
            GuiPlayer.Tap(panel, "List/" + row + "/_inputText");
            GuiPlayer.Type(value);
        }

        [Fact]
        public void CheckInNewUserIsRaisedWithTheFieldsTyped()
        {
            syvelinIGui3dEveCheckInProController panel = msFactory.CreateCheckIn();
            panel.item.size = new Vector3(3f, 5f, 0);
            panel.SetUsers(new List<CheckInUser>());
            CheckInUser added = null;
            panel.onAddNewUser += (syvelinIGui3dEveCheckInProController sender, CheckInUser user) => { added = user; };

            GuiPlayer.TapText(panel.item.transform, "Users");
            Assert.Equal(ECheckInState.UsersPage, panel.state);
            panel.AddNewUser();
            Assert.Equal(ECheckInState.UserSettingsPage, panel.state);

            Type(panel.item.transform, "_userName", "Ada");
            Type(panel.item.transform, "_userSurname", "Lovelace");
            Type(panel.item.transform, "_userEmail", "ada@example.org");
            // Back from the user settings page raises onAddNewUser with the fields typed and
            // returns the panel to its first page.
            panel.Back();

            Assert.NotNull(added);
            Assert.Equal("Ada", added.name);
            Assert.Equal("Lovelace", added.surname);
            Assert.Equal("ada@example.org", added.email);
            Assert.Equal(ECheckInState.FirstPage, panel.state);

            // a new user deleted before going back is not added
            added = null;
            GuiPlayer.TapText(panel.item.transform, "Users");
            panel.AddNewUser();
            Type(panel.item.transform, "_userName", "Bea");
            Type(panel.item.transform, "_userSurname", "Neri");
            // The delete icon opens a message box, and its _messageButton0 is tapped next; after
            // that nothing has been added and the panel is back on its first page.
            GuiPlayer.Tap(panel.item.transform, "List/_userDelete/_componentIcon");
            GuiPlayer.Tap(AppHost.Find("_messageBox/_messageButton0").gameObject);
            Assert.Null(added);
            Assert.Equal(ECheckInState.FirstPage, panel.state);

            Object.Destroy(panel.item.gameObject);
        }
    }
}
