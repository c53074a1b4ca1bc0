using UnityEngine;
using Xunit;

namespace Eve.Tests
{
    // The Eve rows through the framework's selection path: the person's taps on their buttons.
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
            PlayerLoop.Frame();
            Assert.Equal(6.0, tuner.GetValue());
            Assert.Equal(0, raised);
            Input.Release();
            PlayerLoop.Frame();
            Assert.Equal(1, raised);

            // at the top the value stays
            GuiPlayer.Tap(plus);
            Assert.Equal(6.0, tuner.GetValue());
            Assert.Equal(2, raised);

            GuiPlayer.Tap(minus);
            GuiPlayer.Tap(minus);
            GuiPlayer.Tap(minus);
            Assert.Equal(5.0, tuner.GetValue());
            Assert.Equal(5, raised);

            Object.Destroy(tuner.item.gameObject);
        }
    }
}
