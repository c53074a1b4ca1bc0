/*
 * Holds the sixteen icon slots of a navigation pad: four directions, OK, four function keys, six
 * presets and the pad's own icon. The constructor leaves every slot null. Init fills all of them
 * in one call and the getters only read, so every property returns null until Init has run.
 */
using UnityEngine;

public class NavigationPadModel
{
    private IconModel _up;
    private IconModel _down;
    private IconModel _left;
    private IconModel _right;
    private IconModel _Ok;

    private IconModel _F1;
    private IconModel _F2;
    private IconModel _F3;
    private IconModel _F4;

    private IconModel _icon;

    /// <summary>
    /// Preset fields are numbered from zero, while their properties and Init parameters are
    /// numbered from one. _preset0 backs Preset1, and so on up to _preset5, which backs Preset6.
    /// </summary>
    private IconModel _preset0;
    private IconModel _preset1;
    private IconModel _preset2;
    private IconModel _preset3;
    private IconModel _preset4;
    private IconModel _preset5;


    public NavigationPadModel()
    {
        
    }


    public IconModel Icon
    {
        get
        {
            return _icon;
        }
    }
    public IconModel Up
    {
        get
        {
            return _up;
        }
    }
    public IconModel Down
    {
        get
        {
            return _down;
        }
    }
    public IconModel Left
    {
        get
        {
            return _left;
        }
    }
    public IconModel Right
    {
        get
        {
            return _right;
        }
    }
    public IconModel Ok
    {
        get
        {
            return _Ok;
        }
    }
    public IconModel F1
    {
        get
        {
            return _F1;
        }
    }
    public IconModel F2
    {
        get
        {
            return _F2;
        }
    }
    public IconModel F3
    {
        get
        {
            return _F3;
        }
    }
    public IconModel F4
    {
        get
        {
            return _F4;
        }
    }
    
    public IconModel Preset1
    {
        get
        {
            return _preset0;
        }
    }

    public IconModel Preset2
    {
        get
        {
            return _preset1;
        }
    }

    public IconModel Preset3
    {
        get
        {
            return _preset2;
        }
    }

    public IconModel Preset4
    {
        get
        {
            return _preset3;
        }
    }

    public IconModel Preset5
    {
        get
        {
            return _preset4;
        }
    }

    public IconModel Preset6
    {
        get
        {
            return _preset5;
        }
    }

    /// <summary>
    /// The pad's own icon is the last parameter, after the six presets, so a positional call must
    /// put it at the end. Calling Init again overwrites all sixteen slots at once, and passing null
    /// leaves that slot empty.
    /// </summary>
    public void Init(IconModel up, IconModel down, IconModel left, IconModel right, IconModel ok, IconModel F1, IconModel F2, IconModel F3, IconModel F4, IconModel Preset1, IconModel Preset2, IconModel Preset3, IconModel Preset4, IconModel Preset5, IconModel Preset6, IconModel icon)
    {
        this._up = up;
        this._down = down;
        this._left = left;
        this._right = right;
        this._Ok = ok;

        this._F1 = F1;
        this._F2 = F2;
        this._F3 = F3;
        this._F4 = F4;

        this._icon = icon;

        // Each argument lands in the field one index lower, so that property PresetN returns the
        // argument passed as PresetN. For example, Preset3 is stored in _preset2 and read back by
        // Preset3.
        this._preset0 = Preset1;
        this._preset1 = Preset2;
        this._preset2 = Preset3;
        this._preset3 = Preset4;
        this._preset4 = Preset5;
        this._preset5 = Preset6;
    }
}
