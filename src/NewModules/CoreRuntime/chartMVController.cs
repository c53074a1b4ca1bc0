/*
 * Wires one chart node to its on-screen widgets for the controller's lifetime. The constructor
 * subscribes to edit-mode changes, scene reloads, the node's own change and GUI-behaviour
 * callbacks, and the change callbacks of its enableDataReceive, viewSelector and dateSelector
 * links. Destroy removes those subscriptions, stops the data pulse, ends the timer and closes any
 * open popup. Changes tagged Model are forwarded to the server through DispatchNodeValue, while
 * those tagged Eve are pushed into the panel when one exists. The list-style panel lives only
 * while its popup is open, so the change handlers check _chartGfx for null before touching it.
 */
using Assets.ms.Models.EveTimer;
using System;
using System.Linq;
using static syvelin.Eden.SceneGraph;
using syvelin.Unity;
using UnityEngine;

// Joins a Chart node and its chart panel: in the list style the chart row opens the panel in a popup, in the
// map style the panel is the widget itself. The panel draws the node's value (the chart JSON the server makes);
// the panel's view and date set the node's view selector and date selector, and while the panel shows, the
// node's enableDataReceive pulse asks the server for data every refreshTime seconds.
public class chartMVController : IBaseMVController
{
    Chart _chartNode;
    syvelin.Eden.IEveClientController _eve;
    syvelinIGui3dEveRowChartProController _chartRow;
    /// <summary>
    /// In the list style this is null except while the popup is open; in the map style it stays the
    /// chartMap passed in until Destroy.
    /// </summary>
    syvelinIGui3dEveChartProController _chartGfx;
    syvelinIGui3dEvePopUpProController _popupGfx;
    ResourcesManager _m_resources;
    msSceneController _msSceneController;
    /// <summary>
    /// Created only when the node has an enableDataReceive link; otherwise it is null and every
    /// timer call is skipped.
    /// </summary>
    msTimer _chartRequestTimer;

    /// <summary>
    /// When both chartRow and chartMap are given, the row wins and chartMap is ignored;
    /// msSceneController may be null, which skips the favourites list check and the refresh after a
    /// remove.
    /// </summary>
    public chartMVController(Chart chartNode, syvelin.Eden.IEveClientController eve, syvelinIGui3dEveRowChartProController chartRow, ResourcesManager m_resources, syvelinIGui3dEveChartProController chartMap, msSceneController msSceneController = null)
    {
        _chartNode = chartNode;
        _eve = eve;
        _chartRow = chartRow;
        _m_resources = m_resources;
        _msSceneController = msSceneController;

        // Applies the current edit mode at once, before listening for later changes, so the row
        // starts in the right state.
        onChangeEditMode(msUtility.editMode);
        msUtility.onChangeEditMode += onChangeEditMode;

        msSceneController.onReloadScene += onReloadScene;

        if (_chartNode != null)
        {
            _chartNode.onGuiBehaviourChangeCallback += onGuiBehaviourChangeCallback;
            _chartNode.onValueChangeCallback += onValueChangeCallback;

            if (_chartNode.enableDataReceive != null)
            {
                _chartNode.enableDataReceive.onValueChangeCallback += onLinkedValueChangeCallback;
                // refreshTime is in seconds and the TimeSpan takes milliseconds, so a refreshTime
                // of 30 gives a 30000 ms interval; the timer is only created here, and
                // startDataReceive starts it.
                _chartRequestTimer = new msTimer(new TimeSpan(0, 0, 0, 0, _chartNode.refreshTime * 1000));
                _chartRequestTimer.onTimerElapsed += refreshChart;
            }
            if (_chartNode.viewSelector != null)
            {
                _chartNode.viewSelector.onValueChangeCallback += viewSelector_onValueChangeCallback;
            }
            if (_chartNode.dateSelector != null)
            {
                _chartNode.dateSelector.onValueChangeCallback += dateSelector_onValueChangeCallback;
            }

            // In the list style the row shows the chart, and each popup click builds a fresh panel
            // inside a new popup.
            if (_chartRow != null)
            {
                _chartRow.baseItemRow.boldText = _chartNode.boldText;
                _chartRow.onClickComponentCallback += onBuildOptions;
                _chartRow.onChartPopUpClick += delegate (syvelinIGui3dEveRowChartProController sender)
                {
                    openPopUp();
                };
            }
            else if (chartMap != null)
            {
                _chartGfx = chartMap;
                setupChart();
                startDataReceive();
            }

            // Runs after onGuiBehaviourChangeCallback is attached, so any callback it raises
            // already reaches the row.
            _chartNode.ComputeGuiBehaviour();
        }
    }

    public Chart ChartNode { get { return _chartNode; } }
    public syvelin.Eden.IEveClientController Eve { get { return _eve; } }
    public syvelinIGui3dEveChartProController ChartGfx { get { return _chartGfx; } }

    /// <summary>
    /// The row in the list style and the panel in the map style; null after Destroy.
    /// </summary>
    public syvelinIGui3dBaseController baseGfx
    {
        get
        {
            if (_chartRow != null)
            {
                return _chartRow;
            }
            return _chartGfx;
        }
    }

    public string referenceID
    {
        get
        {
            if (_chartNode != null)
            {
                return _chartNode.reference;
            }
            // "-1" stands for a controller with no node, including one already destroyed.
            return "-1";
        }
    }

    public syvelin.Eden.SceneGraph.Base nodeBase { get { return _chartNode; } }

    public void Destroy()
    {
        msUtility.onChangeEditMode -= onChangeEditMode;
        msSceneController.onReloadScene -= onReloadScene;
        // Must run while _chartNode is still set, since it sets enableDataReceive to 0; the node
        // is cleared only further down.
        stopDataReceive();
        if (_chartRequestTimer != null)
        {
            _chartRequestTimer.Term();
            _chartRequestTimer = null;
        }

        if (_chartNode != null)
        {
            _chartNode.onValueChangeCallback -= onValueChangeCallback;
            _chartNode.onGuiBehaviourChangeCallback -= onGuiBehaviourChangeCallback;
            if (_chartNode.enableDataReceive != null)
            {
                _chartNode.enableDataReceive.onValueChangeCallback -= onLinkedValueChangeCallback;
            }
            if (_chartNode.viewSelector != null)
            {
                _chartNode.viewSelector.onValueChangeCallback -= viewSelector_onValueChangeCallback;
            }
            if (_chartNode.dateSelector != null)
            {
                _chartNode.dateSelector.onValueChangeCallback -= dateSelector_onValueChangeCallback;
            }
        }

        if (_popupGfx != null)
        {
            // The close handler is detached first so that, if ClosePopUp raises onClosePopUp, it
            // cannot stop the pulse or clear fields a second time.
            _popupGfx.onClosePopUp = null;
            _popupGfx.ClosePopUp();
            _popupGfx = null;
        }

        _eve = null;
        _chartNode = null;
        _chartRow = null;
        _chartGfx = null;
    }

    /// <summary>
    /// Refreshes whichever of the row and the panel exist; in the list style with an open popup,
    /// that is both.
    /// </summary>
    public void UpdatePresentation()
    {
        if (_chartRow != null)
        {
            _chartRow.Update();
        }
        if (_chartGfx != null)
        {
            _chartGfx.Update();
        }
    }

    /// <summary>
    /// A reload destroys the popup's game object directly rather than closing it, and drops the
    /// panel with it; a map-style panel has no popup and is kept. The data pulse stops in both
    /// cases.
    /// </summary>
    void onReloadScene()
    {
        if (_popupGfx != null)
        {
            UnityEngine.Object.Destroy(_popupGfx.item.gameObject);
            _popupGfx = null;
            _chartGfx = null;
        }
        stopDataReceive();
    }

    void openPopUp()
    {
        // Expects at least one icon; the first icon gives the popup its texture and, when its
        // colours are enabled, its tint, otherwise white.
        Icon icon = _chartNode.icons[0];

        _popupGfx = msFactory.CreatePopUp();
        _popupGfx.iconTexture = _m_resources.GetTexture2D(icon.srcId);
        _popupGfx.item.size = new Vector3(msScreen.AppWidth, msScreen.AppHeight);
        _popupGfx.item.AlignToScreen(msScreen.AlignmentMode);
        _popupGfx.item.transform.localPosition = new Vector3(_popupGfx.item.transform.localPosition.x, _popupGfx.item.transform.localPosition.y, -0.05f);
        _popupGfx.iconColor = icon.enableColors ? (Color)new Color32(icon.color.r, icon.color.g, icon.color.b, icon.color.a) : Color.white;
        _popupGfx.title = _chartNode.name;

        _chartGfx = msFactory.CreateChart();
        // The panel is one row height shorter than the popup and sits that much lower, with its z
        // 0.001 less: with a popup 1080 high and a row of 120, the panel is 960 high and 120
        // lower.
        _chartGfx.item.size = new Vector3(_popupGfx.item.size.x, _popupGfx.item.size.y - msUtility.CalculateHeightRow(0));
        _chartGfx.item.transform.localPosition = new Vector3(_popupGfx.item.transform.localPosition.x, _popupGfx.item.transform.localPosition.y - msUtility.CalculateHeightRow(0), _popupGfx.item.transform.localPosition.z - 0.001f);
        setupChart();

        _popupGfx.list.AddItem(_chartGfx, null);
        // On close the pulse stops and both references are dropped, so later Eve changes skip the
        // panel and the next click builds a new popup.
        _popupGfx.onClosePopUp = delegate (syvelinIGui3dEvePopUpProController sender)
        {
            stopDataReceive();
            syvelin.Unity.Gui.System.HideLayerPopUp();
            _chartGfx = null;
            _popupGfx = null;
        };

        syvelin.Unity.Gui.System.ShowLayerPopUp(_popupGfx);
        // Started once the popup is shown, so data is requested while the panel is on screen.
        startDataReceive();
    }

    // the panel's style, view, date and data from the node; the person's view and date go to the node
    void setupChart()
    {
        _chartGfx.IsMapStyle = _chartNode.scene.isGuiMapStyle;
        // Maps the node's view type onto the panel's; a value outside these four leaves the
        // panel's defaultView as it was.
        switch (_chartNode.defaultView)
        {
            case EChartViewType.Day:
                _chartGfx.defaultView = EmsChartViewType.Day;
                break;
            case EChartViewType.Month:
                _chartGfx.defaultView = EmsChartViewType.Month;
                break;
            case EChartViewType.Week:
                _chartGfx.defaultView = EmsChartViewType.Week;
                break;
            case EChartViewType.Year:
                _chartGfx.defaultView = EmsChartViewType.Year;
                break;
        }
        _chartGfx.Update();
        // Tinted only when the node has an icon with colours enabled; otherwise the panel keeps
        // its own colour.
        if (_chartNode.icons.Count > 0 && _chartNode.icons[0].enableColors)
        {
            _chartGfx.SetColor(new Color32(_chartNode.icons[0].color.r, _chartNode.icons[0].color.g, _chartNode.icons[0].color.b, _chartNode.icons[0].color.a));
        }

        if (_chartNode.dateSelector != null)
        {
            _chartGfx.currentDate = _chartNode.dateSelector.value;
        }
        // Added once per panel: the map panel gets it once, and each popup gets it on its new
        // panel. The null checks cover a date change arriving after Destroy.
        _chartGfx.onDateChange += (syvelinIGui3dEveChartProController sender, DateTime date) =>
        {
            if (_chartNode != null && _chartNode.dateSelector != null)
            {
                _chartNode.dateSelector.SetValue(date);
            }
        };

        if (_chartNode.viewSelector != null)
        {
            Combo view = _chartNode.viewSelector;
            for (int i = 0; i < view.descriptions.Count; i++)
            {
                // Icons pair with descriptions by index; with four descriptions and two icons, the
                // last two entries get no texture, white and a zero transform.
                Texture2D texture = i < view.icons.Count ? _m_resources.GetTexture2D(view.icons[i].srcId) : null;
                Color32 color = Color.white;
                Vector4 transform = new Vector4();
                if (i < view.icons.Count)
                {
                    if (view.icons[i].enableColors)
                    {
                        color = new Color32(view.icons[i].color.r, view.icons[i].color.g, view.icons[i].color.b, view.icons[i].color.a);
                    }
                    transform = msUtility.textureTransform(view.icons[i].textureTransform.size, view.icons[i].textureTransform.offset);
                }
                _chartGfx.viewSelector.AddItem(view.descriptions[i], color, texture, transform);
            }
            // The node's value is used as the index of the selected description.
            _chartGfx.viewSelector.selectedItem = view.value;
            _chartGfx.viewSelector.Update();
            _chartGfx.viewSelector.onSelectionChangedCallback += delegate (syvelinIGui3dDropDownProController sender)
            {
                if (_chartNode != null && _chartNode.viewSelector != null)
                {
                    // The selected index goes back to the combo as a byte; any Model change this
                    // raises then reaches viewSelector_onValueChangeCallback and the server.
                    _chartNode.viewSelector.SetValue((byte)sender.selectedItem);
                }
            };
        }

        // The data is set last, after the view and the date are in place.
        _chartGfx.SetData(_chartNode.value);
    }

    void startDataReceive()
    {
        if (_chartRequestTimer != null)
        {
            // Starts the repeating request and also sets 1 at once, so the first data is asked for
            // without waiting a whole refreshTime.
            _chartRequestTimer.Start();
        }
        if (_chartNode.enableDataReceive != null)
        {
            _chartNode.enableDataReceive.SetValue(1);
        }
    }

    void stopDataReceive()
    {
        if (_chartRequestTimer != null)
        {
            _chartRequestTimer.Stop();
        }
        // The node is null-checked because Destroy, reloads and popup closes can all reach this
        // after the node is gone.
        if (_chartNode != null && _chartNode.enableDataReceive != null)
        {
            _chartNode.enableDataReceive.SetValue(0);
        }
    }

    void refreshChart()
    {
        if (_chartNode != null && _chartNode.enableDataReceive != null)
        {
            // Each timer tick sets enableDataReceive to 1 again; any Model change this raises goes
            // out through onLinkedValueChangeCallback.
            _chartNode.enableDataReceive.SetValue(1);
        }
    }

    void onGuiBehaviourChangeCallback(syvelin.Eden.SceneGraph.Base sender)
    {
        // Only the row reflects hiding and disabling; a map-style panel ignores them.
        if (_chartRow != null)
        {
            _chartRow.IsHide = sender.isHide;
            _chartRow.IsDisable = sender.isDisable;
        }
    }

    void onValueChangeCallback(syvelin.Eden.SceneGraph.Base sender, EChanger eChanger)
    {
        // Guards against callbacks arriving after Destroy has cleared the node or the client.
        if (!isValid())
        {
            return;
        }

        switch (eChanger)
        {
            case EChanger.Model:
                // A local edit of the chart node goes to the server.
                _eve.DispatchNodeValue(sender);
                break;

            case EChanger.Eve:
                if (_chartGfx != null)
                {
                    // New chart JSON from the server redraws the panel when one exists, either in
                    // an open popup or in the map style.
                    _chartGfx.SetData(_chartNode.value);
                }
                break;
        }
    }

    void onLinkedValueChangeCallback(syvelin.Eden.SceneGraph.Base sender, EChanger eChanger)
    {
        // Only Model-tagged changes go out, so a value that came from the server is not sent back
        // to it; after Destroy the null client is skipped.
        if (eChanger == EChanger.Model && _eve != null)
        {
            _eve.DispatchNodeValue(sender);
        }
    }

    void viewSelector_onValueChangeCallback(syvelin.Eden.SceneGraph.Base sender, EChanger eChanger)
    {
        switch (eChanger)
        {
            case EChanger.Model:
                onLinkedValueChangeCallback(sender, eChanger);
                break;

            case EChanger.Eve:
                if (_chartGfx != null)
                {
                    // A server change of the view moves the panel's dropdown to the matching
                    // entry.
                    _chartGfx.viewSelector.selectedItem = (sender as Combo).value;
                    _chartGfx.viewSelector.Update();
                }
                break;
        }
    }

    void dateSelector_onValueChangeCallback(syvelin.Eden.SceneGraph.Base sender, EChanger eChanger)
    {
        switch (eChanger)
        {
            case EChanger.Model:
                onLinkedValueChangeCallback(sender, eChanger);
                break;

            case EChanger.Eve:
                if (_chartGfx != null)
                {
                    // A server change of the date moves the panel to that date.
                    _chartGfx.currentDate = (sender as DatePicker).value;
                }
                break;
        }
    }

    void onChangeEditMode(EEditMode mode)
    {
        if (_chartRow == null)
        {
            return;
        }
        // The confirm bar is hidden first and shown again only in Favorites, when the node is
        // already a favourite.
        _chartRow.baseItemRow.isConfirmActionBarVisible = false;
        // Modes not listed here leave isTimerMode unchanged.
        switch (mode)
        {
            case EEditMode.Info:
            case EEditMode.Normal:
            case EEditMode.Recording:
                _chartRow.isTimerMode = false;
                break;
            case EEditMode.Timer:
            case EEditMode.EditUI:
            case EEditMode.ForceTimer:
            case EEditMode.TimerCalendar:
                _chartRow.isTimerMode = true;
                break;
            case EEditMode.Favorites:
                _chartRow.isTimerMode = true;
                if (_msSceneController != null && _msSceneController.currentFavoriteNode != null && _msSceneController.currentFavoriteNode.favoriteList != null)
                {
                    // The bar shows when any entry of the current favourite list has this node's
                    // reference.
                    _chartRow.baseItemRow.isConfirmActionBarVisible = _msSceneController.currentFavoriteNode.favoriteList.Where(x => x.reference == _chartNode.reference).Count() > 0;
                }
                break;
        }
    }

    bool isValid()
    {
        return _chartNode != null && _eve != null;
    }

    void onBuildOptions()
    {
        switch (msUtility.editMode)
        {
            case EEditMode.EditUI:
                // In EditUI a row click builds an edit controller whose remove action detaches the
                // node from its parent and refreshes the current node view.
                editUIMVController editUIMV = new editUIMVController(_chartNode, _chartRow, true);

                editUIMV.onRemoveClicked = _sender =>
                {
                    _chartNode.parent.RemoveChild(_chartNode);
                    if (_msSceneController != null)
                    {
                        _msSceneController.RefreshCurrentNode();
                    }
                };
                break;
            case EEditMode.Favorites:
                if (_msSceneController != null)
                {
                    // In Favorites a row click adds the node and shows the confirm bar at once; in
                    // other modes a click does nothing here.
                    _msSceneController.AddFavoriteToCurrentNode(_chartNode);
                    _chartRow.baseItemRow.isConfirmActionBarVisible = true;
                }
                break;
        }
    }
}
