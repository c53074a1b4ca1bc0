/*
 * Exercises the PIN pad, the edit-mode bar and the stored account list. The panels are driven by
 * GuiPlayer taps on named children or visible texts. The accounts are written into a fresh
 * temporary data folder and read back with LoadStorage after each change.
 */
using System.IO;
using UnityEngine;
using Xunit;

namespace Eve.Tests
{
    // The login page's panels through the person's taps, and the accounts it keeps.
    [Collection("Gui")]
    public class GuiLoginPanelTests
    {
        public GuiLoginPanelTests()
        {
            GuiPlayer.Start();
        }

        [Fact]
        public void PinMatrixGivesTheDigitsTapped()
        {
            syvelinIGui3dEvePinButtonMatrixProController pin = msFactory.CreatePin("_pin");
            pin.item.size = new Vector3(3f, 4f, 0);
            pin.Update();
            string saved = null;
            // The handler reads the PIN only when Save is pressed; digit taps raise nothing.
            pin.onSavePressed += (syvelinIGui3dEvePinButtonMatrixProController sender) => { saved = sender.getPin(); };

            GuiPlayer.Tap(pin.item.transform, "_pad/number1");
            GuiPlayer.Tap(pin.item.transform, "_pad/number9");
            GuiPlayer.Tap(pin.item.transform, "_pad/number3");
            GuiPlayer.Tap(pin.item.transform, "_pad/optionLeft");
            // optionLeft removes the last digit, so 1, 9, 3, back, 0 gives "190".
            GuiPlayer.Tap(pin.item.transform, "_pad/number0");
            Assert.Null(saved);
            GuiPlayer.TapText(pin.item.transform, "Save");

            Assert.Equal("190", saved);
            Object.Destroy(pin.item.gameObject);
        }

        [Fact]
        public void EditModeBarSetsTheModePickedAndRaisesIt()
        {
            syvelinIGui3dEveEditModeProController bar = new GameObject("editMode").AddComponent<syvelinGui3dEveEditModePro>().syvelinController;
            bar.item.size = new Vector3(6f, 0.5f, 0);
            bar.Update();
            // Recording is a start value that neither tap sets, so a match proves the handler ran
            // with the picked mode.
            EEditMode raised = EEditMode.Recording;
            bar.onEditModeChange += (syvelinIGui3dEveEditModeProController sender, EEditMode mode) => { raised = mode; };

            GuiPlayer.TapText(bar.item.transform, "Timer calendar");
            // The picked mode is also written to the shared msUtility.editMode.
            Assert.Equal(EEditMode.TimerCalendar, msUtility.editMode);
            Assert.Equal(EEditMode.TimerCalendar, raised);

            GuiPlayer.TapText(bar.item.transform, "Normal");
            Assert.Equal(EEditMode.Normal, msUtility.editMode);
            Assert.Equal(EEditMode.Normal, raised);
            Object.Destroy(bar.item.gameObject);
        }

        [Fact]
        public void AccountsAddedChangedAndRemovedAreReadBackFromStorage()
        {
            // the accounts take their file in the data folder when made: a folder of this test's own
            string data = Path.Combine(Path.GetTempPath(), "eve-accounts-" + System.Guid.NewGuid().ToString("N"));
            string previous = System.Environment.GetEnvironmentVariable("EVE_DATA");
            // EVE_DATA is set only around the constructor and restored at once, so the rest of the
            // process keeps its own data folder.
            System.Environment.SetEnvironmentVariable("EVE_DATA", data);
            syvelin.syvelinAccounts accounts = new syvelin.syvelinAccounts();
            System.Environment.SetEnvironmentVariable("EVE_DATA", previous);
            accounts.LoadStorage();
            Assert.Empty(accounts.allAccounts);

            accounts.AddStorage(new syvelin.syvelinAccount { name = "Home", host = "127.0.0.1", user = "admin", password = "pw", image = new byte[] { 1, 2 } });
            // A name already taken gets " (2)" appended.
            string second = accounts.EnsureNoDuplicateName("Home");
            Assert.Equal("Home (2)", second);
            accounts.AddStorage(new syvelin.syvelinAccount { name = second, host = "127.0.0.1:18001", user = "guest", password = "x" });
            // Only the name of the first account is set; it picks the entry to replace, and the
            // replacement's name is stored along with its other fields.
            accounts.ChangeStorage(new syvelin.syvelinAccount { name = "Home" }, new syvelin.syvelinAccount { name = "Office", host = "127.0.0.1", user = "admin", password = "new" });
            accounts.SetFavoriteStorage(second, true);

            // Reloading reads the file again, so the checks see what was stored rather than the
            // objects in memory.
            accounts.LoadStorage();
            syvelin.syvelinAccount office = accounts.allAccounts.Find(a => a.name == "Office");
            Assert.Equal("new", office.password);
            Assert.Equal(2, accounts.allAccounts.Count);
            // favourites come first
            Assert.Equal(second, accounts.allAccounts[0].name);

            // After the removal and another reload, only the favourite "Home (2)" remains.
            accounts.RemoveStorage("Office");
            accounts.LoadStorage();
            Assert.Single(accounts.allAccounts);
            Directory.Delete(data, true);
        }
    }
}
