/*
 * Holds a keypad's own icon and an ordered list of key icons. AddKey builds each IconModel from a
 * normal look, a selected look, a caption and switch flags, then appends it, so keys keep the
 * order in which they were added.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class KeyPadModel : BaseModel
{
    /// <summary>
    /// Starts empty with zero capacity. The Keys setter can swap in another list, and AddKey then
    /// appends to that list.
    /// </summary>
    private List<IconModel> _keys = new List<IconModel>(0);
    private IconModel _icon;

    public KeyPadModel(IconModel icon)
    {
        _icon = icon;
    }

    public IconModel Icon
    {
        get
        {
            return _icon;
        }
    }

    public List<IconModel> Keys
    {
        get
        {
            return _keys;
        }
        set
        {
            _keys = value;
        }
    }

    /// <summary>
    /// isSwitch and switchValue default to false, so a key added without them reaches Init as a
    /// non-switch.
    /// </summary>
    public void AddKey(Texture2D icon, Vector3 iconSize, Vector3 iconOffset, Color32 iconColor, Texture2D iconSelected, Vector3 iconSelectedSize, Vector3 iconSelectedOffset, Color32 iconSelectedColor, String text, Boolean isSwitch = false, Boolean switchValue = false)
    {
        IconModel key = new IconModel();
        key.Init
        (
            icon,
            iconSize,
            iconOffset,
            iconColor,

            iconSelected,
            iconSelectedSize,
            iconSelectedOffset,
            iconSelectedColor,

            text,
            isSwitch,
            switchValue
        );
        _keys.Add(key);
    }

}
