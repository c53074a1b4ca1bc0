using System.Collections.Generic;
using UnityEngine;
using Xunit;

namespace Eve.Tests
{
    // The panels of the Eve app's other rows from its start (list-style user): check-in, garden, form,
    // media, remote control, remote scenario, week timer calendar, favorites; a person's change
    // reaches the server stand-in and the server's answer reaches the panel.
    [Collection("Gui")]
    public class AppPanelRowTests2
    {
        static void Shows(string text)
        {
            AppHost.FramesUntil(() => AppHost.Shows(text), "\"" + text + "\" on the screen");
        }

        static void Type(string path, string value)
        {
            GuiPlayer.Tap(AppHost.FramesUntil(() => AppHost.Find(path), path).gameObject);
            TouchScreenKeyboard.current.Type(value);
            AppHost.FramesUntil(() => !syvelin.Unity.Gui.System.keyboard.isOpen, "the keyboard closed");
        }

        // the check-in's users come through the tunnel; a user added reaches the server's get_users
        [Fact]
        public void CheckInShowsTheServersUsersAndAUserAddedComesBack()
        {
            using (AppHost host = new AppHost())
            {
                host.Login("list", "list");
                host.Tap("app/_rowList/Check-in");
                Transform panel = AppHost.FramesUntil(() => AppHost.Find("_checkInPopUp"), "the check-in panel");
                GuiPlayer.TapText(panel, "Users");
                Shows("Ada Rossi");
                host.Tap("popUp/_titleBar/buttonRight");
                Type("_checkInPopUp/List/_userName/_inputText", "Bea");
                Type("_checkInPopUp/List/_userSurname/_inputText", "Neri");
                host.Tap("popUp/_titleBar/buttonLeft");
                PlayerLoop.Frame();
                host.Tap("_checkInPopUp/List/Users");
                Shows("Bea Neri");
            }
        }
    }
}
