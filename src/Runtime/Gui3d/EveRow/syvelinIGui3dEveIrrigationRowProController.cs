/*
 * Defines the irrigation row and its callbacks. It holds garden sub-rows, which are added with
 * AddNewGardenRow, removed with RemoveGardenRow and exposed as garderRows. GetData returns a List
 * of GardenModel. Callbacks report opening and closing the pop-up, the add-row control and
 * component clicks.
 */
using System.Collections.Generic;

public delegate void syvelinGui3dEveIrrigationRowProEvent(syvelinIGui3dEveIrrigationRowProController sender);

public interface syvelinIGui3dEveIrrigationRowProController : syvelinIGui3dBaseController
{
    syvelinGui3dEveRowProController baseItemRow { get; }
    bool isArrowSubMenuVisible { get; set; }
    bool isTimerMode { get; set; }
    bool isHide { get; set; }
    bool isDisable { get; set; }
    List<syvelinIGui3dRowGardenProController> garderRows { get; }

    syvelinGui3dEveIrrigationRowProEvent onIrrigationPopUpClick { get; set; }
    syvelinGui3dEveIrrigationRowProEvent onIrrigationPopUpClose { get; set; }
    syvelinGui3dEveRowChildComponentProEvent onAddRowClickedCallback { get; set; }
    syvelinGui3dEveRowChildComponentProEvent onClickComponentCallback { get; set; }

    void SetIcon(IconModel icon);
    void AddNewGardenRow(syvelinIGui3dRowGardenProController row);
    void RemoveGardenRow(syvelinIGui3dRowGardenProController row);
    List<GardenModel> GetData();
}
