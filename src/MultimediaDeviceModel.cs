/*
 * Bundles one device's navigation pad, keypad, title, icon and an extra model. All five are set
 * only by the constructor and exposed only through getters, so each reference stays fixed for the
 * object's lifetime.
 */
using System;
using UnityEngine;

public class MultimediaDeviceModel
{
    private NavigationPadModel _navigator;
    private KeyPadModel _keyPad;
    private String _title = String.Empty;
    private IconModel _icon;
    /// <summary>
    /// Typed as BaseModel, so any model derived from it, such as ListViewModel or KeyPadModel, can
    /// fill this slot.
    /// </summary>
    private BaseModel _more;


    public MultimediaDeviceModel(NavigationPadModel navigator, KeyPadModel keyPad, String title, IconModel icon, BaseModel more)
    {
        _navigator = navigator;
        _keyPad = keyPad;
        _title = title;
        _icon = icon;
        _more = more;
    }

    public NavigationPadModel Navigator
    {
        get
        {
            return _navigator;
        }
    }
    public KeyPadModel KeyPad
    {
        get
        {
            return _keyPad;
        }
    }
    public String Title
    {
        get
        {
            return _title;
        }
    }
    public IconModel Icon
    {
        get
        {
            return _icon;
        }
    }
    public BaseModel More
    {
        get
        {
            return _more;
        }
    }

}
