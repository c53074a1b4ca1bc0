/*
 * Taps the drop-down row and the RGB colour panel made by msFactory, then checks the values their
 * callbacks raise. GuiPlayer.Start runs before each test, and each test destroys its item at the
 * end.
 */
using UnityEngine;
using Xunit;

namespace Eve.Tests
{
    // The drop-down row and the RGB colour panel through the person's taps.
    [Collection("Gui")]
    public class GuiValueRowTests
    {
        public GuiValueRowTests()
        {
            GuiPlayer.Start();
        }

        [Fact]
        public void DropDownRaisesTheIndexChosen()
        {
            syvelinIGui3dEveRowDropDownProController row = msFactory.CreateDropDown("combo");
            row.item.size = new Vector3(3f, 0.3f, 0);
            row.AddItem("Off");
            row.AddItem("Low");
            row.AddItem("High");
            // Update runs after the items are added. Indexes follow the order added from 0, so
            // High is 2.
            row.Update();
            int raised = -1;
            row.onSelectionChangedCallback += (syvelinIGui3dEveRowDropDownProController sender) => { raised = sender.selectedItem; };

            // The first tap opens the list, and the second picks the entry by its shown text.
            GuiPlayer.Tap(row.item.transform, "_dropDown");
            GuiPlayer.TapText(row.item.transform, "High");
            Assert.Equal(2, raised);
            Assert.Equal(2, row.selectedItem);

            Object.Destroy(row.item.gameObject);
        }

        [Fact]
        public void ColorPanelRaisesTheColourAndPresetChosen()
        {
            syvelinIGui3dEveRGBProController panel = msFactory.CreateColor("color");
            panel.item.size = new Vector3(3f, 4f, 0);
            panel.withBrightness = true;
            // Brightness 0.5 scales the palette colour tapped below, and preset slot 3 is set to
            // pure green for the preset tap.
            panel.SetBrightness(0.5f);
            panel.SetPresetColor(3, new Color(0f, 1f, 0f, 1f));
            Color up = Color.clear;
            int presetId = -1;
            Color preset = Color.clear;
            panel.onMouseUpCallback += (syvelinIGui3dEveRGBProController sender, Color color) => { up = color; };
            panel.onColorPresetClickCallback += (syvelinIGui3dEveRGBProController sender, int id, Color color) => { presetId = id; preset = color; };

            // a colour of the palette, at the panel's brightness
            GuiPlayer.Tap(panel.item.transform, "blue");
            // Blue at brightness 0.5: red plus green is 0, and blue is 0.5 to three decimal
            // places.
            Assert.Equal(0f, up.r + up.g);
            Assert.Equal(0.5f, up.b, 3);

            // The preset tap raises the slot's id with the colour stored in it, not scaled by the
            // brightness.
            GuiPlayer.Tap(panel.item.transform, "_preset3");
            Assert.Equal(3, presetId);
            Assert.Equal(new Color(0f, 1f, 0f, 1f), preset);

            Object.Destroy(panel.item.gameObject);
        }
    }
}
