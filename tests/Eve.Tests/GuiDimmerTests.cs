/*
 * Taps the dimmer row's switch in the normal and SendOnlyOff modes. The test checks the switch
 * value, how many changes are raised, and that the slider keeps the value it was given.
 */
using UnityEngine;
using Xunit;

namespace Eve.Tests
{
    [Collection("Gui")]
    public class GuiDimmerTests
    {
        public GuiDimmerTests()
        {
            GuiPlayer.Start();
        }

        // the switch's tap toggles in the normal mode, sends off only in SendOnlyOff, and raises its change
        [Fact]
        public void DimmerSwitchFollowsItsModeAndRaisesTheChange()
        {
            syvelinIGui3dEveRowWidgetDimmerProController dimmer = msFactory.CreateRowWidgetDimmer("dimmer");
            dimmer.item.size = new Vector3(3f, 0.3f, 0);
            dimmer.SetSliderValue(40);
            int raised = 0;
            dimmer.onSwitchValueChangeCallback += (syvelinIGui3dEveRowWidgetDimmerProController sender) => { raised++; };

            GuiPlayer.Tap(dimmer.item.transform, "_switch");
            Assert.True(dimmer.GetSwitchValue());
            GuiPlayer.Tap(dimmer.item.transform, "_switch");
            Assert.False(dimmer.GetSwitchValue());

            dimmer.switchMode = EGfxSwitchMode.SendOnlyOff;
            // In SendOnlyOff the tap leaves the switch off yet still raises the change, so three
            // taps give three changes and the slider stays at 40.
            GuiPlayer.Tap(dimmer.item.transform, "_switch");
            Assert.False(dimmer.GetSwitchValue());
            Assert.Equal(3, raised);
            Assert.Equal(40f, dimmer.GetSliderValue());

            Object.Destroy(dimmer.item.gameObject);
        }
    }
}
