/*
 * Drives the switch, shutter, lock and seeker rows with GuiPlayer and records what each row raises
 * through onValueChangeCallback. GuiPlayer's Tap presses on one frame and releases on the next.
 * Each test makes its row, gives it a size, and changes the row's mode between taps so both
 * behaviours are checked. It destroys the row at the end so it cannot catch taps meant for a later
 * test on the shared player loop.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;
using static syvelin.Eden.SceneGraph;

namespace Eve.Tests
{
    // The button rows (switch, shutter, lock, seeker) through the person's taps and typing.
    [Collection("Gui")]
    public class GuiButtonRowTests
    {
        public GuiButtonRowTests()
        {
            // GuiPlayer.Start initialises the GUI system only on its first call, so constructing
            // this class for every test is harmless.
            GuiPlayer.Start();
        }

        [Fact]
        public void SwitchTogglesAndSendOnlyOnRaisesOnlyOn()
        {
            syvelinIGui3dEveRowSwitchProController row = msFactory.CreateSwitch("switch");
            row.item.size = new Vector3(3f, 0.3f, 0);
            List<bool> raised = new List<bool>();
            row.onValueChangeCallback += (syvelinIGui3dEveRowSwitchProController sender) => { raised.Add(sender.GetValue()); };

            GuiPlayer.Tap(row.item.transform, "_switch");
            GuiPlayer.Tap(row.item.transform, "_switch");
            // In the normal mode each tap toggles the value, so the raised values alternate true,
            // false.
            Assert.Equal(new[] { true, false }, raised);

            row.switchMode = EGfxSwitchMode.SendOnlyOn;
            GuiPlayer.Tap(row.item.transform, "_switch");
            GuiPlayer.Tap(row.item.transform, "_switch");
            // In SendOnlyOn every tap raises true whatever the previous value, adding true, true
            // after the earlier true, false.
            Assert.Equal(new[] { true, false, true, true }, raised);

            Object.Destroy(row.item.gameObject);
        }

        [Fact]
        public void ShutterButtonsRaiseCloseStopAndOpen()
        {
            syvelinIGui3dEveRowShutterProController row = msFactory.CreateShutter("shutter");
            row.item.size = new Vector3(3f, 0.3f, 0);
            List<int> raised = new List<int>();
            row.onValueChangeCallback += (syvelinIGui3dEveRowShutterProController sender) => { raised.Add(sender.GetValue()); };

            GuiPlayer.Tap(row.item.transform, "_buttonClose");
            GuiPlayer.Tap(row.item.transform, "_buttonStop");
            GuiPlayer.Tap(row.item.transform, "_buttonOpen");
            // The buttons raise the close, stop and open values in the order tapped, and after the
            // open the row reports EShutterState.right.
            Assert.Equal(new[] { (int)ShutterValue.SHUTTER_VALUE_CLOSE, (int)ShutterValue.SHUTTER_VALUE_STOP, (int)ShutterValue.SHUTTER_VALUE_OPEN }, raised);
            Assert.Equal(EShutterState.right, row.GetValueAsEnum());

            Object.Destroy(row.item.gameObject);
        }

        [Fact]
        public void LockChangesOnlyWithTheRightPassword()
        {
            syvelinIGui3dEveRowLockProController row = msFactory.CreateLock("lock");
            row.item.size = new Vector3(3f, 0.3f, 0);
            // The row keeps the MD5 hash of the PIN. In the Always mode every tap asks for the PIN
            // through the on-screen keyboard, which Type expects to be open.
            row.password = msUtility.CalculateMD5Hash("0412");
            row.passwordMode = ELockRequestPasswordMode.Always;
            List<bool> raised = new List<bool>();
            row.onValueChangeCallback += (syvelinIGui3dEveRowLockProController sender) => { raised.Add(sender.GetValue()); };

            GuiPlayer.Tap(row.item.transform, "_lock");
            GuiPlayer.Type("0000");
            // A wrong PIN closes the keyboard with nothing raised and the value still false.
            Assert.Empty(raised);
            Assert.False(row.GetValue());

            GuiPlayer.Tap(row.item.transform, "_lock");
            GuiPlayer.Type("0412");
            Assert.Equal(new[] { true }, raised);

            // asked only to lock: unlocking goes without the password
            row.passwordMode = ELockRequestPasswordMode.Activation;
            GuiPlayer.Tap(row.item.transform, "_lock");
            // No keyboard means no PIN was asked, yet the unlock is still raised.
            Assert.Null(TouchScreenKeyboard.current);
            Assert.Equal(new[] { true, false }, raised);

            Object.Destroy(row.item.gameObject);
        }

        [Fact]
        public void SeekerArrowsRaisePreviousAndNext()
        {
            syvelinIGui3dEveRowSeekerProController row = msFactory.CreateSeeker("seeker");
            row.item.size = new Vector3(3f, 0.3f, 0);
            List<ESeekerValue> raised = new List<ESeekerValue>();
            row.onValueChangeCallback += (syvelinIGui3dEveRowSeekerProController sender, ESeekerValue value) => { raised.Add(value); };

            GuiPlayer.Tap(row.item.transform, "_buttonPrev");
            GuiPlayer.Tap(row.item.transform, "_buttonNext");
            // One tap on an arrow raises two values, its Play and then its Stop, so two taps give
            // four.
            Assert.Equal(new[] { ESeekerValue.PrevPlay, ESeekerValue.PrevStop, ESeekerValue.NextPlay, ESeekerValue.NextStop }, raised);

            // a timer picks the arrow's value with one tap
            row.interactionMode = ESeekerInteractionMode.Selection;
            GuiPlayer.Tap(row.item.transform, "_buttonPrev");
            Assert.Equal(ESeekerValue.PrevPlay, raised[raised.Count - 1]);
            // In Selection mode the tap raises only the Play value: one more entry, five in all.
            Assert.Equal(5, raised.Count);

            Object.Destroy(row.item.gameObject);
        }
    }
}
