/*
 * Drives the clima panel's mode list and set-point tuner, and the irrigation row's page, where
 * programs are added and read back on close. Each test records what the panel raises and checks it
 * against the taps made.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Xunit;

namespace Eve.Tests
{
    // The clima panel and the irrigation row through the person's taps.
    [Collection("Gui")]
    public class GuiPanelRowTests
    {
        public GuiPanelRowTests()
        {
            GuiPlayer.Start();
        }

        [Fact]
        public void ClimaPanelRaisesTheModeAndSetPointChosen()
        {
            syvelinIGui3dEveClimaProController clima = msFactory.CreateClima();
            clima.SetModes(new List<string> { "Cool", "Heat", "Fan" });
            clima.Tuner.minValue = 10;
            // The tuner runs from 10 to 30 in steps of 0.5, starting at 21.
            clima.Tuner.maxValue = 30;
            clima.Tuner.increment = 0.5f;
            clima.Tuner.SetValue(21);
            int mode = -1;
            double setPoint = 0;
            clima.onModeChange += (syvelinIGui3dEveClimaProController sender) => { mode = sender.mode; };
            clima.onSetPointChange += (syvelinIGui3dEveClimaProController sender) => { setPoint = sender.Tuner.GetValue(); };

            GuiPlayer.Tap(clima.item.transform, "_mode");
            GuiPlayer.TapText(clima.item.transform, "Heat");
            // Modes are raised by their index in the list given, so "Heat" is 1.
            Assert.Equal(1, mode);

            GuiPlayer.Tap(clima.item.transform, "_setPoint/_buttonRight");
            // The right button adds one increment: 21 + 0.5 = 21.5.
            Assert.Equal(21.5, setPoint);

            UnityEngine.Object.Destroy(clima.item.gameObject);
        }

        [Fact]
        public void IrrigationRowPageGivesTheProgramsAddedAndTimerModeRaisesTheComponent()
        {
            syvelinIGui3dEveIrrigationRowProController row = msFactory.CreateIrrigationRow("Garden");
            int opened = 0, component = 0;
            List<GardenModel> saved = null;
            row.onIrrigationPopUpClick += (syvelinIGui3dEveIrrigationRowProController sender) => { opened++; };
            // Each add request is answered by making a garden row with days mask 3 and a
            // five-minute duration and handing it to the row.
            row.onAddRowClickedCallback += () =>
            {
                syvelinIGui3dRowGardenProController garden = msFactory.CreateRowGarden("_gardenRow");
                garden.zones = new Dictionary<string, string> { { "1", "Lawn" } };
                garden.SetData(new GardenModel(0, 3, true, TimeSpan.FromMinutes(5)));
                row.AddNewGardenRow(garden);
            };
            row.onIrrigationPopUpClose += (syvelinIGui3dEveIrrigationRowProController sender) => { saved = sender.GetData(); };
            row.onClickComponentCallback += () => { component++; };

            GuiPlayer.Tap(row.item.gameObject);
            Assert.Equal(1, opened);
            // The page is found as a separate root object named "popUp", not as a child of the
            // row.
            Transform page = GameObject.Roots().Find(go => go.name == "popUp").transform;
            GuiPlayer.Tap(page, "_titleBar/buttonRight");
            Assert.Single(row.garderRows);
            // The title bar's right button asked for a program to be added. The left one closes
            // the page, and that raises the close handler, which reads the row's data.
            GuiPlayer.Tap(page, "_titleBar/buttonLeft");
            Assert.Single(saved);
            Assert.Equal(3, saved[0].maskDays);
            // The saved program is the one added, with its days mask of 3 and its five-minute
            // duration.
            Assert.Equal(TimeSpan.FromMinutes(5), saved[0].duration);

            // in a timer or edit mode the tap is the component's: no page
            row.isTimerMode = true;
            GuiPlayer.Tap(row.item.gameObject);
            Assert.Equal(1, opened);
            // The tap went to the component callback, and the page count stayed at 1.
            Assert.Equal(1, component);

            UnityEngine.Object.Destroy(row.item.gameObject);
        }
    }
}
