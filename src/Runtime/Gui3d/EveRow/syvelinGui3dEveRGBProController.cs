/*
 * Keeps the picked colour as a hue scaled to full brightness (_color) plus a separate brightness,
 * and joins the two only in picked(), which Update shows on the "_current" swatch and pick() sends
 * to listeners. onAwake builds the children in a fixed order: palette, presets, then the slider.
 * Update does nothing until the slider exists. Each preset stores its own hue and brightness, so a
 * preset tap restores both into the panel and a long press copies both back into the preset.
 */
using System.Collections.Generic;
using UnityEngine;

// The RGB colour panel: a palette of colours (each a button named by its colour), the twelve
// colour presets ("_preset0".."_preset11") and, withBrightness, the brightness slider.
// A tap on a colour picks it (onColorChangeCallback, then onMouseUpCallback on the release);
// a tap on a preset picks its colour (onColorPresetClickCallback); a long press on a preset
// keeps the colour picked in it (onColorPresetChangeCallback).
public class syvelinGui3dEveRGBProController : syvelinGui3dBaseProController, syvelinIGui3dEveRGBProController
{
    public const int PRESETS = 12;

    /// <summary>
    /// Parallel to _paletteColors: the name at index i names the button painted with the colour at
    /// index i, and the count of names sets the layout's six columns.
    /// </summary>
    private static readonly string[] _paletteNames = { "red", "orange", "yellow", "lime", "green", "cyan", "azure", "blue", "violet", "magenta", "pink", "white" };
    private static readonly Color[] _paletteColors =
    {
        new Color(1f, 0f, 0f, 1f), new Color(1f, 0.5f, 0f, 1f), new Color(1f, 1f, 0f, 1f), new Color(0.5f, 1f, 0f, 1f),
        new Color(0f, 1f, 0f, 1f), new Color(0f, 1f, 1f, 1f), new Color(0f, 0.5f, 1f, 1f), new Color(0f, 0f, 1f, 1f),
        new Color(0.5f, 0f, 1f, 1f), new Color(1f, 0f, 1f, 1f), new Color(1f, 0f, 0.5f, 1f), new Color(1f, 1f, 1f, 1f)
    };

    private List<syvelinIGui3dButtonProController> _palette = new List<syvelinIGui3dButtonProController>();
    private List<syvelinGui3dEveRGBPresetProController> _presets = new List<syvelinGui3dEveRGBPresetProController>();
    private syvelinIGui3dSliderProController _brightnessSlider;
    private syvelinIGui3dButtonProController _current;
    private Color _color = Color.white;      // the colour picked, at full brightness
    /// <summary>
    /// Held within the slider's 0.01 to 1 range by SetBrightness; it changes the output only while
    /// withBrightness is set.
    /// </summary>
    private float _brightness = 1f;
    private bool _withBrightness = false;

    public syvelinGui3dEveRGBProEvent onColorChangeCallback { get; set; }
    public syvelinGui3dEveRGBProEvent onMouseUpCallback { get; set; }
    public syvelinGui3dEveRGBProPresetEvent onColorPresetClickCallback { get; set; }
    public syvelinGui3dEveRGBProPresetEvent onColorPresetChangeCallback { get; set; }

    public bool withBrightness
    {
        get { return _withBrightness; }
        set { _withBrightness = value; Update(); }
    }

    public override void onAwake(MonoBehaviour behaviour)
    {
        base.onAwake(behaviour);
        _item.mesh.color = syvelin.Unity.Gui.System.skin.eveBackgroundColorA;
        _item.onSizeChangedCallback += (syvelinIGui3dItem o, Vector3 n, Vector3 p) => { Update(); };
        _item.onLayerChangedCallback += (GameObject o, int previous) =>
        {
            foreach (Transform child in _item.transform)
                child.gameObject.layer = o.layer;
        };

        // A swatch taps can't reach; Update paints it with the picked colour and labels it with
        // that colour's hex code.
        _current = child(syvelin.Unity.Gui.System.CreateButton(), "_current");
        _current.item.isInteractive = false;
        _current.text.text = string.Empty;

        for (int i = 0; i < _paletteNames.Length; i++)
        {
            Color c = _paletteColors[i];
            syvelinIGui3dButtonProController b = child(syvelin.Unity.Gui.System.CreateButton(), _paletteNames[i]);
            b.text.text = string.Empty;
            b.item.mesh.texture = null;
            b.item.mesh.color = c;
            // Each lambda captures its own copy of c; a press reports the colour at once, and the
            // click reports it again along with the release event.
            b.onDownCallback += (syvelinIGui3dButtonProController sender) => { pick(c, false); };
            b.onClickedCallback += (syvelinIGui3dButtonProController sender) => { pick(c, true); };
            _palette.Add(b);
        }

        for (int i = 0; i < PRESETS; i++)
        {
            // Each preset is its own GameObject, and buttonId i is the index the tap and
            // long-press handlers use to find it in _presets.
            syvelinGui3dEveRGBPresetProController p = new GameObject("preset").AddComponent<syvelinGui3dPro<syvelinGui3dEveRGBPresetProController>>().syvelinController;
            child(p, "_preset" + i);
            p.buttonId = i;
            // Restores the hue and brightness the preset was kept with; the slider exists by the
            // time a tap can arrive, since onAwake creates it before returning.
            p.onClickedPreset = (int id) =>
            {
                _color = _presets[id].color;
                _brightness = _presets[id].shadeAlpha;
                _brightnessSlider.SetValue(_brightness);
                Update();
                // the preset's colour: its hue at the brightness it was kept with
                Color kept = _presets[id].color * _presets[id].shadeAlpha;
                if (onColorPresetClickCallback != null)
                    onColorPresetClickCallback(this, id, new Color(kept.r, kept.g, kept.b, 1f));
            };
            p.onLongDownPreset = (int id) =>
            {
                // SetColor recomputes shadeAlpha from the colour, so the panel's brightness must
                // be written after it; listeners get only the full-brightness hue.
                _presets[id].SetColor(_color);
                _presets[id].shadeAlpha = _brightness;
                if (onColorPresetChangeCallback != null)
                    onColorPresetChangeCallback(this, id, _color);
            };
            _presets.Add(p);
        }

        _brightnessSlider = child(syvelin.Unity.Gui.System.CreateSlider(), "_brightness");
        _brightnessSlider.min = 0.01f;
        _brightnessSlider.max = 1f;
        _brightnessSlider.step = 0.01f;
        _brightnessSlider.SetValue(_brightness);
        // Dragging only redraws; listeners hear the new brightness when the handle is released,
        // through pick.
        _brightnessSlider.onChangeCallback += (syvelinIGui3dSliderProController sender) =>
        {
            _brightness = sender.value;
            Update();
        };
        _brightnessSlider.handler.onUpCallback += (syvelinIGui3dButtonProController sender) => { pick(_color, true); };
        Update();
    }

    // the colour shown: its hue and, when the panel has the brightness, its brightness
    public void SetColor(Color color)
    {
        // Splits a colour into hue and brightness: (0.5, 0.25, 0) gives hue (1, 0.5, 0) and, with
        // the brightness on, brightness 0.5; black falls back to white and leaves the brightness
        // as it was.
        float max = Mathf.Max(color.r, Mathf.Max(color.g, color.b));
        _color = max > 0 ? new Color(color.r / max, color.g / max, color.b / max, 1f) : Color.white;
        if (_withBrightness)
        {
            _brightness = max > 0 ? max : _brightness;
            _brightnessSlider.SetValue(_brightness);
        }
        Update();
    }

    public void SetBrightness(float brightness)
    {
        _brightness = Mathf.Clamp(brightness, 0.01f, 1f);
        _brightnessSlider.SetValue(_brightness);
        Update();
    }

    public void SetPresetColor(int id, Color color)
    {
        // An id outside 0 to 11 is ignored here, whereas GetPresetButton indexes the list directly
        // and the list throws for such an id.
        if (id >= 0 && id < _presets.Count)
        {
            float max = Mathf.Max(color.r, Mathf.Max(color.g, color.b));
            // Stored like a long press: the hue at full brightness, then the colour's largest
            // channel as shadeAlpha, written after SetColor because SetColor overwrites it; black
            // is kept as given, with shadeAlpha 0.
            _presets[id].SetColor(max > 0 ? new Color(color.r / max, color.g / max, color.b / max, 1f) : color);
            if (max > 0)
                _presets[id].shadeAlpha = max;
        }
    }

    public syvelinGui3dEveRGBPresetProController GetPresetButton(int id)
    {
        return _presets[id];
    }

    public override void Update()
    {
        // Until onAwake has built the slider, its last child, the children are incomplete, so
        // layout is skipped.
        if (_brightnessSlider == null)
            return;

        // palette on two rows, presets on two rows, the colour picked and the brightness below
        float w = _item.size.x;
        // Six cells span the width: at a width of 600 a cell is 100, so preset 7 sits at x 100, y
        // -(2 + 1) * 100 - 20 = -320.
        float cell = w / (_paletteNames.Length / 2);
        for (int i = 0; i < _palette.Count; i++)
            place(_palette[i], (i % 6) * cell, -(i / 6) * cell, cell);
        for (int i = 0; i < _presets.Count; i++)
            place(_presets[i], (i % 6) * cell, -(2 + i / 6) * cell - cell * 0.2f, cell);
        place(_current, 0, -4.4f * cell, cell);
        Color color = picked();
        _current.item.mesh.color = color;
        Color32 shown = color;
        // Converting to Color32 turns each 0 to 1 channel into a byte, so pure red reads #FF0000.
        _current.text.text = string.Format("#{0:X2}{1:X2}{2:X2}", shown.r, shown.g, shown.b);
        _current.text.Update();
        _current.item.mesh.Update();
        _brightnessSlider.item.isActive = _withBrightness;
        // The slider fills the width to the right of the swatch (never a negative width) and sits
        // slightly below the swatch's top.
        _brightnessSlider.item.size = new Vector3(Mathf.Max(0, w - cell * 1.2f), cell * 0.6f);
        _brightnessSlider.item.transform.localPosition = new Vector3(cell * 1.2f, -4.6f * cell, -0.001f);
        base.Update();
    }

    private T child<T>(T c, string name) where T : syvelinIGui3dBaseController
    {
        // Parents a widget to the panel with its name and the panel's current layer; later layer
        // changes reach it through the handler in onAwake.
        c.item.name = name;
        c.item.transform.parent = _item.transform;
        c.item.layer = _item.layer;
        return c;
    }

    private static void place(syvelinIGui3dBaseController c, float x, float y, float cell)
    {
        // Each widget takes 90% of its cell with a 5% margin, set just in front of the background.
        c.item.size = new Vector3(cell * 0.9f, cell * 0.9f);
        c.item.transform.localPosition = new Vector3(x + cell * 0.05f, y - cell * 0.05f, -0.001f);
        c.item.mesh.Update();
    }

    private Color picked()
    {
        // Without the brightness option the hue goes out at full brightness, whatever the slider
        // holds.
        float b = _withBrightness ? _brightness : 1f;
        return new Color(_color.r * b, _color.g * b, _color.b * b, 1f);
    }

    // a colour of the palette, or the brightness, picked: raised as it changes and on the release
    private void pick(Color color, bool released)
    {
        // Palette colours already have a largest channel of 1, so _color stays in its
        // full-brightness form.
        _color = color;
        Update();
        Color c = picked();
        if (onColorChangeCallback != null)
            onColorChangeCallback(this, c);
        if (released && onMouseUpCallback != null)
            onMouseUpCallback(this, c);
    }
}
