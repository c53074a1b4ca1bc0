/*
 * Defines one configurable row whose kind is an EEditLoginRow. Its bool switches turn it into a
 * text field, a password field, plain text, a flag, a drop-down or an auto-search row. Edits come
 * back through onTextChange and onFlagValueChange, which carry the new value. Clicks on the row or
 * on its component carry only the sender.
 */
using UnityEngine;

public delegate void syvelinGui3dEveCustomRowProEvent(syvelinIGui3dEveCustomRowProController sender);
public delegate void syvelinGui3dEveCustomRowProTextEvent(syvelinIGui3dEveCustomRowProController sender, string value);
public delegate void syvelinGui3dEveCustomRowProFlagEvent(syvelinIGui3dEveCustomRowProController sender, bool value);

public interface syvelinIGui3dEveCustomRowProController : syvelinIGui3dBaseController
{
    // PUBLIC PROPERTIES
    //
    syvelinGui3dEveRowProController baseItemRow { get; }
    /// <summary>
    /// value has no setter. Text is written only through setText, which sets the placeholder and
    /// the TextAnchor alignment in the same call.
    /// </summary>
    string value { get; }
    EEditLoginRow rowType { get; set; }

    bool isTextEditable { get; set; }
    bool isPassword { get; set; }
    bool isOnlyText { get; set; }
    bool isRequiredField { get; set; }
    bool isArrowSubMenuVisible { get; set; }
    bool withoutIcon { get; set; }
    bool flag { get; set; }
    bool isDropDown { get; set; }
    bool isAutoSearchRow { get; set; }
    syvelinIGui3dDropDownProController dropDown { get; }

    syvelinGui3dEveCustomRowProEvent onClickedRow { get; set; }
    syvelinGui3dEveCustomRowProEvent onClickedComponent { get; set; }
    syvelinGui3dEveCustomRowProTextEvent onTextChange { get; set; }
    syvelinGui3dEveCustomRowProFlagEvent onFlagValueChange { get; set; }
    //
    // ENDOF "PUBLIC PROPERTIES"

    // PUBLIC FUNCTIONS
    //
    void setText(string value, string placeholder, TextAnchor anchor);
    string getText();
    void setComponentIcon(IconModel icon, float scale);
    /// <summary>
    /// setFlagValue is the way in for the flag, beside the settable flag property.
    /// </summary>
    void setFlagValue(bool value);
    //
    // ENDOF "PUBLIC FUNCTIONS"
}
