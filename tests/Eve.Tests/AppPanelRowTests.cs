using System;
using System.IO;
using UnityEngine;
using Xunit;

namespace Eve.Tests
{
    // The panel and media rows of the Eve app from its start (list-style user): a person's change
    // reaches the server stand-in and the server's change reaches the row.
    [Collection("Gui")]
    public class AppPanelRowTests
    {
        static Transform Row(string name)
        {
            return AppHost.FramesUntil(() => AppHost.Find("app/_rowList/" + name), name);
        }

        static void Shows(string text)
        {
            AppHost.FramesUntil(() => AppHost.Shows(text), "\"" + text + "\" on the screen");
        }

        [Fact]
        public void DynamicListChoiceReachesItsDestinationAndTheServersListShows()
        {
            using (AppHost host = new AppHost())
            {
                host.Login("list", "list");
                Shows("Morning");
                host.Tap("app/_rowList/Dynamic list/_list");
                host.Tap("_dropDownItem1");
                host.ServerHas(118, "2");

                host.server.Set(124, "CharString:{\"type\":\"stringlist\",\"data\":[\"3\",\"Night\"]}");
                Shows("Night");
            }
        }
    }
}
