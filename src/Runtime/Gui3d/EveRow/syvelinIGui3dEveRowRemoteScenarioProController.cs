/*
 * Declares a row for a recorded scene that holds an ESceneRecorderState value and a play mode and
 * owns a list of child controllers. It raises separate callbacks for state changes, play-mode
 * changes, opening and closing the list, and clicks. The value and mode callbacks carry the new
 * enum, so their handlers need not read it back from the row.
 */
using System.Collections.Generic;

public delegate void syvelinGui3dEveRowRemoteScenarioProEvent(syvelinIGui3dEveRowRemoteScenarioProController sender);
public delegate void syvelinGui3dEveRowRemoteScenarioProValueEvent(syvelinIGui3dEveRowRemoteScenarioProController sender, syvelin.Eden.ESceneRecorderState eState);
public delegate void syvelinGui3dEveRowRemoteScenarioProModeEvent(syvelinIGui3dEveRowRemoteScenarioProController sender, syvelin.Eden.ESceneRecorderPlayMode ePlayMode);

public interface syvelinIGui3dEveRowRemoteScenarioProController : syvelinIGui3dBaseController
{
    // PUBLIC PROPERTIES
    //
    syvelinGui3dEveRowRemoteScenarioProValueEvent onValueChangeCallback { get; set; }
    syvelinGui3dEveRowChildComponentProEvent onClickComponentCallback { get; set; }
    syvelinGui3dEveRowRemoteScenarioProEvent onListButtonClickedCallback { get; set; }
    syvelinGui3dEveRowRemoteScenarioProEvent onCloseListCallback { get; set; }
    syvelinGui3dEveRowRemoteScenarioProModeEvent onPlayModeCallback { get; set; }
    syvelinGui3dEveRowProEvent onClickedCallback { get; set; }
    bool isFeedbackBarVisible { get; set; }
    bool isArrowSubMenuVisible { get; set; }
    bool IsHide { get; set; }
    bool IsDisable { get; set; }
    bool isTimerMode { get; set; }
    /// <summary>
    /// No setter is declared, so through this interface the flag can only be read.
    /// </summary>
    bool isRemoteScenarioListGfxActive { get; }
    syvelinGui3dEveRowProController baseItemRow { get; }
    //
    // ENDOF "PUBLIC PROPERTIES"

    // PUBLIC FUNCTIONS
    //
    syvelin.Eden.ESceneRecorderState GetValue();
    void SetValue(syvelin.Eden.ESceneRecorderState eNewValue);
    void SetIcon(IconModel icon);
    IconModel GetIcon();
    void SetPlayMode(syvelin.Eden.ESceneRecorderPlayMode playMode);
    void DisableAllInteraction(bool value);
    /// <summary>
    /// Items are typed as the base controller, so any row kind can be added. GetItems returns the
    /// same base type, so callers must cast to reach members specific to a row.
    /// </summary>
    void addItemToList(syvelinIGui3dBaseController item);
    void removeItemToList(syvelinIGui3dBaseController item);
    void removeItemsToList();
    List<syvelinIGui3dBaseController> GetItems();
    //
    // ENDOF "PUBLIC FUNCTIONS"
}
