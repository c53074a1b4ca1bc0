/*
 * Keeps a clima row and its popup panel in step with a Clima node and the node's linked on/off,
 * temperature, set point, mode and fan speed nodes. The constructor hooks edit-mode, scene-reload,
 * node-value and row events. The row's popup tap runs openPopUp, which builds the panel, fills it
 * through showValues and wires its controls to SetValue on the linked nodes. Value callbacks from
 * the clima and its linked nodes meet in onValueChangeCallback, which either dispatches to the
 * server or refreshes the open panel. Destroy undoes the subscriptions and closes any open popup,
 * and from then on isValid makes callbacks do nothing.
 */
using System.Linq;
using static syvelin.Eden.SceneGraph;
using syvelin.Unity;
using UnityEngine;

// Joins a Clima node and its row: the row's tap opens the clima panel in a popup. The panel's power, set point,
// mode and fan speed set the clima's on/off switch, thermostat and combos (each sent to the server), and the
// server's values of those and of the room temperature show on the panel.
public class climaMVController : IBaseMVController
{
    /// <summary>
    /// Set to null by Destroy; isValid checks it before the value callback acts.
    /// </summary>
    Clima _climaNode;
    syvelin.Eden.IEveClientController _eve;
    syvelinIGui3dEveRowClimaProController _climaRow;
    /// <summary>
    /// _popUpGfx and _climaPopUp are non-null only while the popup is open: openPopUp sets both,
    /// and the close handler, onReloadScene and Destroy clear them.
    /// </summary>
    syvelinIGui3dEvePopUpProController _popUpGfx;
    syvelinIGui3dEveClimaProController _climaPopUp;
    ResourcesManager _m_resources;
    Icon _tmpIcon;
    /// <summary>
    /// When true, closing the popup also hides the popup layer (see the close handler in
    /// openPopUp).
    /// </summary>
    bool _closeLayerOnBack = true;
    /// <summary>
    /// Optional: when it is null, the favourite check in onChangeEditMode, adding favourites and
    /// the page refresh after removal are all skipped.
    /// </summary>
    msSceneController _msSceneController;

    public climaMVController(Clima climaNode, syvelin.Eden.IEveClientController eve, syvelinIGui3dEveRowClimaProController climaRow, ResourcesManager m_resources, Icon tmpIcon, bool closeLayerOnBack = true, msSceneController msSceneController = null)
    {
        _climaNode = climaNode;
        _eve = eve;
        _climaRow = climaRow;
        _m_resources = m_resources;
        _tmpIcon = tmpIcon;
        _closeLayerOnBack = closeLayerOnBack;
        _msSceneController = msSceneController;

        // Applies the current edit mode to the row at once, since the subscription below only
        // reports later changes.
        onChangeEditMode(msUtility.editMode);
        msUtility.onChangeEditMode += onChangeEditMode;
        msSceneController.onReloadScene += onReloadScene;

        // Without both a node and a row nothing is hooked, and isValid rejects any callback that
        // still arrives.
        if (_climaNode != null && _climaRow != null)
        {
            _climaRow.baseItemRow.boldText = _climaNode.boldText;
            _climaNode.onValueChangeCallback += onValueChangeCallback;
            // The same handler serves the clima and each of its non-null linked nodes, so a server
            // update to any of them refreshes the open panel.
            foreach (Base node in linkedNodes())
            {
                node.onValueChangeCallback += onValueChangeCallback;
            }
            _climaRow.onClickComponentCallback += onBuildOptions;
            _climaRow.onClimaPopUpClick += delegate (syvelinIGui3dEveRowClimaProController sender)
            {
                openPopUp();
            };
        }
    }

    public Clima ClimaNode { get { return _climaNode; } }
    public syvelin.Eden.IEveClientController Eve { get { return _eve; } }
    public syvelinIGui3dEveRowClimaProController ClimaRow { get { return _climaRow; } }

    public syvelinIGui3dBaseController baseGfx { get { return _climaRow; } }

    public string referenceID
    {
        get
        {
            if (_climaNode != null)
            {
                return _climaNode.reference;
            }
            // Stands for no node, either because none was given or because Destroy has run.
            return "-1";
        }
    }

    public syvelin.Eden.SceneGraph.Base nodeBase { get { return _climaNode; } }

    public void Destroy()
    {
        msUtility.onChangeEditMode -= onChangeEditMode;
        msSceneController.onReloadScene -= onReloadScene;
        if (_climaNode != null)
        {
            // The linked nodes are unhooked here, before _climaNode is nulled below, because
            // linkedNodes reads them from it.
            _climaNode.onValueChangeCallback -= onValueChangeCallback;
            foreach (Base node in linkedNodes())
            {
                node.onValueChangeCallback -= onValueChangeCallback;
            }
        }
        if (_popUpGfx != null)
        {
            // Cleared before ClosePopUp so that this close cannot run the handler set in
            // openPopUp.
            _popUpGfx.onClosePopUp = null;
            _popUpGfx.ClosePopUp();
            _popUpGfx = null;
        }

        _eve = null;
        _climaNode = null;
        _climaRow = null;
        _climaPopUp = null;
    }

    public void UpdatePresentation()
    {
        // The row and panel are each redrawn only if present; both are null after Destroy, and the
        // panel is also null while no popup is open.
        if (_climaRow != null)
        {
            _climaRow.Update();
        }
        if (_climaPopUp != null)
        {
            _climaPopUp.Update();
        }
    }

    // the clima's nodes that the panel shows
    Base[] linkedNodes()
    {
        // Dropping nulls lets a clima without, say, a fan speed node subscribe and unsubscribe
        // without a null reference.
        return new Base[] { _climaNode.onOffSwitch, _climaNode.temperature, _climaNode.setPoint, _climaNode.mode, _climaNode.fanSpeed }.Where(x => x != null).ToArray();
    }

    void onReloadScene()
    {
        if (_popUpGfx != null)
        {
            // The popup object is destroyed directly, and both references are dropped so
            // showValues and UpdatePresentation stop touching the destroyed panel.
            GameObject.Destroy(_popUpGfx.item.gameObject);
            _popUpGfx = null;
            _climaPopUp = null;
        }
    }

    void openPopUp()
    {
        _popUpGfx = msFactory.CreatePopUp();
        _popUpGfx.iconTexture = _m_resources.GetTexture2D(_tmpIcon.srcId);
        // The icon's stored RGBA bytes tint the icon only when enableColors is set; otherwise the
        // tint is white.
        _popUpGfx.iconColor = _tmpIcon.enableColors ? (Color)new Color32(_tmpIcon.color.r, _tmpIcon.color.g, _tmpIcon.color.b, _tmpIcon.color.a) : Color.white;
        _popUpGfx.item.size = new Vector3(msScreen.AppWidth, msScreen.AppHeight);
        _popUpGfx.item.AlignToScreen(msScreen.AlignmentMode);
        // Only z changes, to -0.05; x and y stay as AlignToScreen left them.
        _popUpGfx.item.transform.localPosition = new Vector3(_popUpGfx.item.transform.localPosition.x, _popUpGfx.item.transform.localPosition.y, -0.05f);
        _popUpGfx.closeOnClick = false;
        _popUpGfx.title = _climaNode.name;

        _climaPopUp = msFactory.CreateClima();
        _climaPopUp.item.name = "_climaPopUp";
        // The panel is one row height shorter than the popup and moved down by that height,
        // leaving one row free at the top; e.g. a popup 1000 high with rows 80 high gives a panel
        // 920 high with y lowered by 80.
        _climaPopUp.item.size = new Vector3(_popUpGfx.item.size.x, _popUpGfx.item.size.y - msUtility.CalculateHeightRow(0));
        // Its z is 0.001 less than the popup's.
        _climaPopUp.item.transform.localPosition = new Vector3(_popUpGfx.item.transform.localPosition.x, _popUpGfx.item.transform.localPosition.y - msUtility.CalculateHeightRow(0), _popUpGfx.item.transform.localPosition.z - 0.001f);

        // Range and step are set before showValues so the tuner takes the server's set point with
        // its limits already in place.
        if (_climaNode.setPoint != null)
        {
            _climaPopUp.Tuner.minValue = _climaNode.setPoint.min;
            _climaPopUp.Tuner.maxValue = _climaNode.setPoint.max;
            _climaPopUp.Tuner.increment = _climaNode.setPoint.step;
        }
        if (_climaNode.mode != null)
        {
            // The mode and fan speed lists come from the nodes' descriptions before showValues, so
            // the numeric values it sets have entries to select.
            _climaPopUp.SetModes(_climaNode.mode.descriptions);
        }
        if (_climaNode.fanSpeed != null)
        {
            _climaPopUp.SetFanSpeeds(_climaNode.fanSpeed.descriptions);
        }
        // Fills the panel with the current values as soon as it exists; later server updates
        // arrive through onValueChangeCallback.
        showValues();

        // Each control handler writes only if the clima has the matching node; for power, on
        // writes 1 and off writes 0.
        _climaPopUp.onPowerChange += delegate (syvelinIGui3dEveClimaProController sender)
        {
            if (_climaNode.onOffSwitch != null)
            {
                _climaNode.onOffSwitch.SetValue((byte)(sender.power ? 1 : 0));
            }
        };
        _climaPopUp.onSetPointChange += delegate (syvelinIGui3dEveClimaProController sender)
        {
            if (_climaNode.setPoint != null)
            {
                _climaNode.setPoint.SetValue((float)sender.Tuner.GetValue());
            }
        };
        _climaPopUp.onModeChange += delegate (syvelinIGui3dEveClimaProController sender)
        {
            if (_climaNode.mode != null)
            {
                // Mode and fan speed indexes are narrowed to byte when written.
                _climaNode.mode.SetValue((byte)sender.mode);
            }
        };
        _climaPopUp.onFanSpeedChange += delegate (syvelinIGui3dEveClimaProController sender)
        {
            if (_climaNode.fanSpeed != null)
            {
                _climaNode.fanSpeed.SetValue((byte)sender.fanSpeed);
            }
        };

        _popUpGfx.list.AddItem(_climaPopUp, null);
        // On a user close the layer is hidden only when _closeLayerOnBack is set, and both
        // references are cleared so showValues returns early until the next open.
        _popUpGfx.onClosePopUp = delegate (syvelinIGui3dEvePopUpProController sender)
        {
            if (_closeLayerOnBack)
            {
                syvelin.Unity.Gui.System.HideLayerPopUp();
            }
            _climaPopUp = null;
            _popUpGfx = null;
        };
        syvelin.Unity.Gui.System.ShowLayerPopUp(_popUpGfx);
    }

    // the clima's values on the panel
    void showValues()
    {
        // With no open panel a server update is skipped here; openPopUp calls this again once the
        // panel exists, so the panel never starts with stale values.
        if (_climaPopUp == null)
        {
            return;
        }
        if (_climaNode.onOffSwitch != null)
        {
            // Any non-zero switch value shows as on; e.g. 2 shows the power on.
            _climaPopUp.power = _climaNode.onOffSwitch.value != 0;
        }
        if (_climaNode.temperature != null)
        {
            _climaPopUp.temperature = msUtility.AsTextFormatString(_climaNode.temperature.value, msUtility.AsMSTextFormat(_climaNode.temperature.TextFormat));
        }
        if (_climaNode.setPoint != null)
        {
            // The set point is rounded to the node's step before the tuner shows it.
            _climaPopUp.Tuner.SetValue(msUtility.RoundWithStep(_climaNode.setPoint.value, _climaNode.setPoint.step, 1));
        }
        if (_climaNode.mode != null)
        {
            _climaPopUp.mode = _climaNode.mode.value;
        }
        if (_climaNode.fanSpeed != null)
        {
            _climaPopUp.fanSpeed = _climaNode.fanSpeed.value;
        }
        // One Update after all fields are set redraws the panel.
        _climaPopUp.Update();
    }

    // the clima's and its linked nodes' changes: a person's go to the server, the server's show in the open panel
    void onValueChangeCallback(syvelin.Eden.SceneGraph.Base sender, EChanger eChanger)
    {
        if (!isValid())
        {
            return;
        }

        switch (eChanger)
        {
            case EChanger.Model:
                // The sender, which may be a linked node rather than the clima, is the node that
                // gets dispatched.
                _eve.DispatchNodeValue(sender);
                break;

            case EChanger.Eve:
                showValues();
                break;
        }
    }

    void onChangeEditMode(EEditMode mode)
    {
        // The confirm bar is hidden first and comes back only in Favorites mode when this clima is
        // already a favourite.
        if (_climaRow != null)
        {
            _climaRow.baseItemRow.isConfirmActionBarVisible = false;
        }
        // Modes not listed here leave isTimerMode as it was.
        switch (mode)
        {
            case EEditMode.Info:
            case EEditMode.Normal:
            case EEditMode.Recording:
                if (_climaRow != null)
                {
                    _climaRow.isTimerMode = false;
                }
                break;
            case EEditMode.Timer:
            case EEditMode.EditUI:
            case EEditMode.ForceTimer:
            case EEditMode.TimerCalendar:
                if (_climaRow != null)
                {
                    _climaRow.isTimerMode = true;
                }
                break;
            case EEditMode.Favorites:
                if (_climaRow != null)
                {
                    _climaRow.isTimerMode = true;
                    if (_msSceneController != null && _msSceneController.currentFavoriteNode != null && _msSceneController.currentFavoriteNode.favoriteList != null)
                    {
                        // True when at least one entry in the current favourite list has this
                        // clima's reference.
                        _climaRow.baseItemRow.isConfirmActionBarVisible = _msSceneController.currentFavoriteNode.favoriteList.Where(x => x.reference == _climaNode.reference).Count() > 0;
                    }
                }
                break;
        }
    }

    bool isValid()
    {
        return _climaNode != null && _eve != null && _climaRow != null;
    }

    void onBuildOptions()
    {
        // A row tap acts only in EditUI and Favorites modes; other modes ignore it.
        switch (msUtility.editMode)
        {
            case EEditMode.EditUI:
                // The options popup is built by this constructor; only the remove callback is
                // attached here.
                editUIMVController editUIMV = new editUIMVController(_climaNode, _climaRow, true);

                editUIMV.onRemoveClicked = _sender =>
                {
                    _climaNode.parent.RemoveChild(_climaNode);
                    if (_msSceneController != null)
                    {
                        _msSceneController.RefreshCurrentNode();
                    }
                };
                break;
            case EEditMode.Favorites:
                if (_msSceneController != null)
                {
                    // The confirm bar is shown at once, without waiting for an edit-mode change to
                    // recompute it.
                    _msSceneController.AddFavoriteToCurrentNode(_climaNode);
                    _climaRow.baseItemRow.isConfirmActionBarVisible = true;
                }
                break;
        }
    }
}
