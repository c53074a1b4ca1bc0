/*
 * Defines the favorites row. Its children list grows through addItemToList and shrinks through
 * removeItemToList. Callbacks report opening and closing its pop-up and the start and end of
 * recording mode.
 */
using System.Collections.Generic;

public delegate void syvelinGui3dEveFavoritesRowProEvent(syvelinIGui3dEveFavoritesRowProController sender);

public interface syvelinIGui3dEveFavoritesRowProController : syvelinIGui3dBaseController
{
    // PUBLIC PROPERTIES
    //
    syvelinGui3dEveFavoritesRowProEvent onFavoritesPopUpClick { get; set; }
    syvelinGui3dEveFavoritesRowProEvent onFavoritesPopUpClose { get; set; }
    syvelinGui3dEveFavoritesRowProEvent onStartRecordingModeClick { get; set; }
    syvelinGui3dEveFavoritesRowProEvent onEndRecordingModeClick { get; set; }
    /// <summary>
    /// This uses the same child-component delegate type as the other rows, so a single handler can
    /// be assigned to several row kinds.
    /// </summary>
    syvelinGui3dEveRowChildComponentProEvent onClickComponentCallback { get; set; }
    bool isFeedbackBarVisible { get; set; }
    bool isArrowSubMenuVisible { get; set; }
    bool isDisable { get; set; }
    bool isHide { get; set; }
    bool isTimerMode { get; set; }
    syvelinGui3dEveRowProController baseItemRow { get; }
    /// <summary>
    /// children is get-only, but the List it returns is itself mutable.
    /// </summary>
    List<syvelinIGui3dBaseController> children { get; }
    //
    // ENDOF "PUBLIC PROPERTIES"

    // PUBLIC FUNCTIONS
    //
    void SetIcon(IconModel icon);
    void addItemToList(syvelinIGui3dBaseController item);
    void removeItemToList(syvelinIGui3dBaseController item);
    //
    // ENDOF "PUBLIC FUNCTIONS"
}
