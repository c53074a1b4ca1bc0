/*
 * Drives a form row and, on a tap, a popup panel listing the form's components, each with a child
 * controller chosen by the component's type. openPopUp builds the panel and calls createRow for
 * each component, and createRow stores every child controller in _mvcList. UpdatePresentation
 * forwards to those children, and destroyRows disposes of them when the popup closes, the scene
 * reloads or the controller is destroyed. Button 1 dispatches each component's value before
 * closing, while buttons 2 and 3 only close. Server changes to the form node itself are ignored,
 * and only model changes are dispatched.
 */
using System.Collections.Generic;
using System.Linq;
using static syvelin.Eden.SceneGraph;
using syvelin.Unity;
using UnityEngine;

// Joins a Form node and its form row: the row's tap opens the form panel in a popup, titled by the form, with a
// row for each of its components joined by its own MVController (a change there goes to the server as made).
// The first button sends every component's value to the server and closes the form; the others close it.
public class formMVController : IBaseMVController
{
    Form _formNode;
    syvelin.Eden.IEveClientController _eve;
    syvelinIGui3dEveRowFormProController _formRow;
    /// <summary>
    /// Set by openPopUp and cleared by the close handler, onReloadScene and Destroy.
    /// </summary>
    syvelinIGui3dEvePopUpProController _popUpGfx;
    syvelinIGui3dEveFormProController _formPopUp;
    ResourcesManager _m_resources;
    msSceneController _msSceneController;
    /// <summary>
    /// Child controllers for the rows of the open panel; destroyRows empties it on each close,
    /// reload and Destroy.
    /// </summary>
    List<IBaseMVController> _mvcList = new List<IBaseMVController>();

    public formMVController(Form formNode, syvelin.Eden.IEveClientController eve, syvelinIGui3dEveRowFormProController formRow, ResourcesManager m_resources, msSceneController msSceneController = null)
    {
        _formNode = formNode;
        _eve = eve;
        _formRow = formRow;
        _m_resources = m_resources;
        _msSceneController = msSceneController;

        // Applies the current mode before subscribing, since the event only reports later changes.
        onChangeEditMode(msUtility.editMode);
        msUtility.onChangeEditMode += onChangeEditMode;
        msSceneController.onReloadScene += onReloadScene;

        // Without both a node and a row nothing is hooked, and isValid rejects any callback.
        if (_formNode != null && _formRow != null)
        {
            _formRow.baseItemRow.boldText = _formNode.boldText;
            // Only the form node itself is subscribed; component changes are handled by the child
            // controllers.
            _formNode.onValueChangeCallback += onValueChangeCallback;
            _formRow.onClickComponentCallback += onBuildOptions;
            _formRow.onFormPopUpClick += delegate (syvelinIGui3dEveRowFormProController sender)
            {
                openPopUp();
            };
        }
    }

    public Form FormNode { get { return _formNode; } }
    public syvelin.Eden.IEveClientController Eve { get { return _eve; } }
    public syvelinIGui3dEveRowFormProController FormRow { get { return _formRow; } }

    public syvelinIGui3dBaseController baseGfx { get { return _formRow; } }

    public string referenceID
    {
        get
        {
            if (_formNode != null)
            {
                return _formNode.reference;
            }
            // Stands for no node, either because none was given or because Destroy has run.
            return "-1";
        }
    }

    public syvelin.Eden.SceneGraph.Base nodeBase { get { return _formNode; } }

    public void Destroy()
    {
        msUtility.onChangeEditMode -= onChangeEditMode;
        msSceneController.onReloadScene -= onReloadScene;
        if (_formNode != null)
        {
            _formNode.onValueChangeCallback -= onValueChangeCallback;
        }
        if (_popUpGfx != null)
        {
            // The close handler is cleared before closing, so destroyRows is called explicitly
            // below instead of through it.
            _popUpGfx.onClosePopUp = null;
            _popUpGfx.ClosePopUp();
            _popUpGfx = null;
        }
        destroyRows();

        _eve = null;
        _formNode = null;
        _formRow = null;
        _formPopUp = null;
    }

    public void UpdatePresentation()
    {
        if (_formRow != null)
        {
            _formRow.Update();
        }
        // Child rows are redrawn only while the panel is open, because _mvcList is otherwise
        // empty.
        foreach (IBaseMVController mvc in _mvcList)
        {
            mvc.UpdatePresentation();
        }
    }

    void onReloadScene()
    {
        if (_popUpGfx != null)
        {
            // The popup object is destroyed directly, and then the child controllers are destroyed
            // and the list is emptied.
            GameObject.Destroy(_popUpGfx.item.gameObject);
            _popUpGfx = null;
            _formPopUp = null;
        }
        destroyRows();
    }

    void openPopUp()
    {
        _popUpGfx = msFactory.CreatePopUp();
        _popUpGfx.item.size = new Vector3(msScreen.AppWidth, msScreen.AppHeight);
        _popUpGfx.item.AlignToScreen(msScreen.AlignmentMode);
        _popUpGfx.item.transform.localPosition = new Vector3(_popUpGfx.item.transform.localPosition.x, _popUpGfx.item.transform.localPosition.y, -0.05f);
        _popUpGfx.closeOnClick = false;
        // A null or empty title falls back to the node name; e.g. title "" with name "Guest" gives
        // "Guest".
        _popUpGfx.title = string.IsNullOrEmpty(_formNode.title) ? _formNode.name : _formNode.title;

        _formPopUp = msFactory.CreateForm();
        _formPopUp.item.name = "_formPopUp";
        // The panel is one row height shorter than the popup and sits that much lower, leaving one
        // row free at the top; its z is 0.001 less than the popup's.
        _formPopUp.item.size = new Vector3(_popUpGfx.item.size.x, _popUpGfx.item.size.y - msUtility.CalculateHeightRow(0));
        _formPopUp.item.transform.localPosition = new Vector3(_popUpGfx.item.transform.localPosition.x, _popUpGfx.item.transform.localPosition.y - msUtility.CalculateHeightRow(0), _popUpGfx.item.transform.localPosition.z - 0.001f);
        _formPopUp.SetButtons(_formNode.button1Title, _formNode.button2Title, _formNode.button3Title);
        // _formPopUp is assigned before the rows are made because createRow sizes each row to its
        // width.
        foreach (Base component in _formNode.components)
        {
            _formPopUp.addItemToList(createRow(component));
        }

        _formPopUp.onButton1Clicked += delegate (syvelinIGui3dEveFormProController sender)
        {
            foreach (Base component in _formNode.components)
            {
                // For a TextEntry the dispatched node is its infoValue, and the entry is skipped
                // when that is null; any other component is dispatched itself.
                TextEntry entry = component as TextEntry;
                Base valueNode = entry != null ? entry.infoValue : component;
                if (valueNode != null)
                {
                    _eve.DispatchNodeValue(valueNode);
                }
            }
            // The popup is closed only after all dispatches have gone out.
            _popUpGfx.ClosePopUp();
        };
        _formPopUp.onButton2Clicked += delegate (syvelinIGui3dEveFormProController sender)
        {
            _popUpGfx.ClosePopUp();
        };
        _formPopUp.onButton3Clicked += delegate (syvelinIGui3dEveFormProController sender)
        {
            _popUpGfx.ClosePopUp();
        };

        _popUpGfx.list.AddItem(_formPopUp, null);
        _popUpGfx.onClosePopUp = delegate (syvelinIGui3dEvePopUpProController sender)
        {
            // Unlike the clima popup, this one always hides the layer, then disposes of the child
            // controllers and clears both references.
            syvelin.Unity.Gui.System.HideLayerPopUp();
            destroyRows();
            _formPopUp = null;
            _popUpGfx = null;
        };
        syvelin.Unity.Gui.System.ShowLayerPopUp(_popUpGfx);
    }

    // the row of a component, joined by the MVController of its type
    syvelinIGui3dBaseController createRow(Base component)
    {
        syvelinIGui3dBaseController row = null;
        // Each case builds the matching row, creates its controller and records it in _mvcList;
        // any other type gets a plain row with unknownMVController.
        switch (component.eType)
        {
            case EType.TextEntry:
                {
                    syvelinIGui3dEveInputTextProController inputRow = msFactory.CreateInputText(component.name);
                    _mvcList.Add(new inputMVController(component as TextEntry, _eve, inputRow, _msSceneController));
                    row = inputRow;
                    break;
                }
            case EType.DatePicker:
                {
                    syvelinIGui3dEveRowDatePickerProController datePickerRow = msFactory.CreateDatePickerRow(component.name);
                    _mvcList.Add(new datePickerMVController(component as DatePicker, _eve, datePickerRow, _msSceneController));
                    row = datePickerRow;
                    break;
                }
            case EType.Info:
                {
                    syvelinIGui3dEveRowInfoProController infoRow = msFactory.CreateInfo(component.name);
                    _mvcList.Add(new infoMVController(component as Info, _eve, infoRow, _msSceneController));
                    row = infoRow;
                    break;
                }
            default:
                {
                    syvelinIGui3dEveRowProController plainRow = msFactory.CreateRow(component.name);
                    _mvcList.Add(new unknownMVController(component, _eve, plainRow, _msSceneController));
                    row = plainRow;
                    break;
                }
        }
        // Whatever the type, each row's caption is set to the component name and its size to the
        // panel's width by one row height.
        row.text.text = component.name;
        row.text.Update();
        row.item.size = new Vector3(_formPopUp.item.size.x, msUtility.CalculateHeightRow(0f));
        return row;
    }

    void destroyRows()
    {
        // Each child is destroyed before the list is cleared, so none outlives the panel it
        // belonged to.
        foreach (IBaseMVController mvc in _mvcList)
        {
            mvc.Destroy();
        }
        _mvcList.Clear();
    }

    void onValueChangeCallback(syvelin.Eden.SceneGraph.Base sender, EChanger eChanger)
    {
        if (!isValid())
        {
            return;
        }

        switch (eChanger)
        {
            case EChanger.Model:
                // Only model-side changes to the form node are dispatched.
                _eve.DispatchNodeValue(sender);
                break;

            case EChanger.Eve:
                // A server change to the form node updates nothing here.
                break;
        }
    }

    void onChangeEditMode(EEditMode mode)
    {
        if (_formRow != null)
        {
            // The confirm bar is hidden first and comes back only in Favorites mode when this form
            // is already a favourite.
            _formRow.baseItemRow.isConfirmActionBarVisible = false;
        }
        switch (mode)
        {
            case EEditMode.Info:
            case EEditMode.Normal:
            case EEditMode.Recording:
                if (_formRow != null)
                {
                    _formRow.isTimerMode = false;
                }
                break;
            case EEditMode.Timer:
            case EEditMode.EditUI:
            case EEditMode.ForceTimer:
            case EEditMode.TimerCalendar:
                if (_formRow != null)
                {
                    _formRow.isTimerMode = true;
                }
                break;
            case EEditMode.Favorites:
                if (_formRow != null)
                {
                    _formRow.isTimerMode = true;
                    if (_msSceneController != null && _msSceneController.currentFavoriteNode != null && _msSceneController.currentFavoriteNode.favoriteList != null)
                    {
                        // True when at least one entry in the current favourite list has this
                        // form's reference.
                        _formRow.baseItemRow.isConfirmActionBarVisible = _msSceneController.currentFavoriteNode.favoriteList.Where(x => x.reference == _formNode.reference).Count() > 0;
                    }
                }
                break;
        }
    }

    bool isValid()
    {
        return _formNode != null && _eve != null && _formRow != null;
    }

    void onBuildOptions()
    {
        // A row tap acts only in EditUI and Favorites modes.
        switch (msUtility.editMode)
        {
            case EEditMode.EditUI:
                editUIMVController editUIMV = new editUIMVController(_formNode, _formRow, true);

                editUIMV.onRemoveClicked = _sender =>
                {
                    _formNode.parent.RemoveChild(_formNode);
                    if (_msSceneController != null)
                    {
                        _msSceneController.RefreshCurrentNode();
                    }
                };
                break;
            case EEditMode.Favorites:
                if (_msSceneController != null)
                {
                    _msSceneController.AddFavoriteToCurrentNode(_formNode);
                    // The confirm bar is shown at once, without waiting for an edit-mode change.
                    _formRow.baseItemRow.isConfirmActionBarVisible = true;
                }
                break;
        }
    }
}
