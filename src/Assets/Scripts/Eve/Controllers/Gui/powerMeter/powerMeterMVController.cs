/*
 * Binds one PowerMeter scene node to its 3D power-meter widget. The widget shows the active power
 * value, and energy values that arrive as logic-data tunnel messages. Clicking a chart button
 * opens a power or energy chart pop-up. Node changes tagged EChanger.Model are forwarded to the
 * IEveClientController through DispatchNodeValue, and changes tagged EChanger.Eve are pushed into
 * the widget or into an open pop-up. While a chart pop-up is open, its msTimer repeatedly writes 1
 * to the chart's enableDataReceive node. Closing the pop-up, reloading the scene or calling
 * Destroy writes 0 and stops the timer. Destroy must be called to remove the handlers the
 * constructor registers on the node, the scene tunnel and msUtility.
 */
using Assets.ms.Models.EveTimer;
using syvelin.Eden;
using static syvelin.Eden.SceneGraph;
using syvelin.Unity;
using System;
using UnityEngine;

/// <summary>
/// Controller between one PowerMeter node and one power-meter widget. Once constructed it is driven
/// only by callbacks: node value changes, widget clicks, edit-mode changes, tunnel messages and
/// timer ticks.
/// </summary>
class powerMeterMVController : IBaseMVController
{

    /// <summary>
    /// Created only when the power chart has an enableDataReceive node. Each tick runs
    /// refreshPowerChart, which writes 1 again. It runs from a chart-button click until the pop-up
    /// closes, the scene reloads or Destroy is called.
    /// </summary>
    msTimer _powerChartRequestTimer;
    /// <summary>
    /// Energy counterpart of _powerChartRequestTimer, with the same creation condition and the same
    /// lifetime.
    /// </summary>
    msTimer _energyChartRequestTimer;
    /// <summary>
    /// The bound node. It is set to null by Destroy, after which isValid fails and referenceID
    /// returns "-1".
    /// </summary>
    PowerMeter _node;
    IEveClientController _eve;
    syvelinIGui3dEvePowerMeterProController _baseGfx;
    /// <summary>
    /// Used only by the remove action in onBuildOptions. A null value just skips the refresh there.
    /// </summary>
    msSceneController _msSceneController;

    #region LogicData PowerChart
    /// <summary>
    /// Non-null only while the power pop-up is open. It is cleared by onClosePopUp and Destroy. The
    /// Eve-side chart handlers test it before pushing data, so updates that arrive while the pop-up
    /// is closed are not applied here.
    /// </summary>
    syvelinIGui3dEveChartProController _powerChartPopUp;
    /// <summary>
    /// The pop-up shell holding _powerChartPopUp. It is non-null only while that pop-up is open,
    /// and the reload handler and Destroy use it to tell whether a pop-up is showing.
    /// </summary>
    syvelinIGui3dEvePopUpProController _powerPopupGfx;
    #endregion

    #region LogicData EnergyChart
    /// <summary>
    /// Energy counterpart of _powerChartPopUp, with the same open-only lifetime.
    /// </summary>
    syvelinIGui3dEveChartProController _energyChartPopUp;
    /// <summary>
    /// Energy counterpart of _powerPopupGfx.
    /// </summary>
    syvelinIGui3dEvePopUpProController _energyPopupGfx;

    #endregion

    EMsScreenOrientation defaultOrientation;

    /// <summary>
    /// Taken from the chart node's icons[0] at construction, so a chart with no icons fails there.
    /// Its texture, colour and texture transform style the pop-up header each time the pop-up
    /// opens.
    /// </summary>
    syvelin.Eden.SceneGraph.Icon _iconPowerPopUp;
    syvelin.Eden.SceneGraph.Icon _iconEnergyPopUp;

    /// <summary>
    /// The edit-mode setup runs even when node or baseGfx is null. The node wiring below runs only
    /// when both are set. The power and energy chart blocks are built the same way, and each one is
    /// skipped when its chart node is missing.
    /// </summary>
    public powerMeterMVController(
    syvelin.Eden.SceneGraph.PowerMeter node,
    IEveClientController eve,
    syvelinIGui3dEvePowerMeterProController baseGfx,
    syvelin.Unity.ResourcesManager m_resources,
    msSceneController msSceneController = null)
    {
        _node = node;
        _eve = eve;
        _baseGfx = baseGfx;
        _msSceneController = msSceneController;

        // Applies the current edit mode at once, so isTimerMode is correct before any change event
        // arrives. _baseGfx is assigned above because onChangeEditMode checks it.
        onChangeEditMode(msUtility.editMode);

        // Removed again in Destroy.
        msUtility.onChangeEditMode += onChangeEditMode;

        // The scene-reload handler takes every chart back to the closed state: orientation is
        // restored, any pop-up objects are destroyed, data receiving is turned off and the timers
        // are stopped.
        msSceneController.onReloadScene += () =>
        {
            // Portrait followed by Eve is the same pair written wherever a pop-up ends (reload,
            // close, Destroy). It undoes the AutoRotation set when a pop-up opens. The pair is
            // skipped while the screen orientation is forced.
            if (!msScreen.IsForced)
            {
                msScreen.SetOrientation(EMsScreenOrientation.Portrait);
                msScreen.SetOrientation(EMsScreenOrientation.Eve);
            }

            //Power Chart
            if (_powerPopupGfx != null)
            {
                // Destroys the pop-up object directly and clears the reference, so later null
                // checks treat the pop-up as closed.
                UnityEngine.GameObject.Destroy(_powerPopupGfx.item.gameObject);
                _powerPopupGfx = null;
            }

            //Energy Chart
            if (_energyPopupGfx != null)
            {
                UnityEngine.GameObject.Destroy(_energyPopupGfx.item.gameObject);
                _energyPopupGfx = null;
            }

            if (_node != null)
            {
                if (_node.powerChart != null)
                {
                    if (_node.powerChart.enableDataReceive != null)
                    {
                        // 0 is the off value written whenever a chart stops being shown. 1 is
                        // written on open and on every timer tick.
                        _node.powerChart.enableDataReceive.SetValue(0);
                    }
                }

                if (_node.energyChart != null)
                {
                    if (_node.energyChart.enableDataReceive != null)
                    {
                        _node.energyChart.enableDataReceive.SetValue(0);
                    }
                }
            }

            // Stopping the timer prevents refreshPowerChart from writing 1 again after the value
            // was set to 0.
            if (_powerChartRequestTimer != null)
                _powerChartRequestTimer.Stop();

            if (_energyChartRequestTimer != null)
                _energyChartRequestTimer.Stop();
        };


        // Without both a node and a widget, the controller only tracks the edit mode.
        if (_node != null && _baseGfx != null)
        {
            _baseGfx.baseItemRow.boldText = _node.boldText;
            _node.onGuiBehaviourChangeCallback += onGuiBehaviourChangeCallback;

            // The Vector3 built from two arguments has z = 0, so x is scaled to 0.8 and y stays at
            // 1.
            _baseGfx.baseItemRow.overflowScale = new UnityEngine.Vector3(0.8f, 1.0f);

            _baseGfx.maxValue = _node.maxPower;

            // The tunnel is scene-wide. onLogicDataMessage discards messages whose
            // componentReference is not this node's reference.
            _node.scene.logicDataTunnel.onValueChangeCallback += onLogicDataMessage;

            // Sets the initial power display the same way the EChanger.Eve branch of
            // onActivePowerValueChangeCallback does later. Each value goes to the widget twice:
            // once as text and once through the float overload.
            if (_node.activePower != null)
            {
                if (_node.activePower is Info)
                {
                    Info info = _node.activePower as Info;
                    // With a TextFormat, the text is formatted first. The float comes from parsing
                    // the raw value with the current culture. "12.5" gives 12.5f, while text that
                    // does not parse leaves 0, so the numeric display falls back to 0.
                    if (info.TextFormat.Count > 0) //Info possui formatação
                    {
                        _baseGfx.setPowerValue(msUtility.AsTextFormatString(info.value, msUtility.AsMSTextFormat(info.TextFormat)));

                        float fValuePower = 0.0f;
                        float.TryParse(info.value, out fValuePower);
                        _baseGfx.setPowerValue(fValuePower);
                    }
                    else
                    {
                        _baseGfx.setPowerValue(info.value);

                        float fValuePower = 0.0f;
                        float.TryParse(info.value, out fValuePower);
                        _baseGfx.setPowerValue(fValuePower);
                    }
                }
                else if (_node.activePower is Tuner)
                {
                    Tuner tuner = _node.activePower as Tuner;
                    if (tuner.TextFormat.Count > 0) //Tuner possui formatação
                    {
                        _baseGfx.setPowerValue(msUtility.AsTextFormatString(tuner.value.ToString(), msUtility.AsMSTextFormat(tuner.TextFormat)));
                        _baseGfx.setPowerValue(tuner.value);
                    }
                    else
                    {
                        _baseGfx.setPowerValue(tuner.value.ToString());
                        _baseGfx.setPowerValue(tuner.value);
                    }
                }
                // Subscribed after the initial display, so later changes take the same paths
                // through onActivePowerValueChangeCallback.
                _node.activePower.onValueChangeCallback += onActivePowerValueChangeCallback;
            }

            #region PowerChart PopUp
            if (_node.powerChart != null)
            {
                _iconPowerPopUp = _node.powerChart.icons[0];
                _node.powerChart.onValueChangeCallback += onPowerChartValueChangeCallback;

                if (_node.powerChart.enableDataReceive != null)
                {
                    _node.powerChart.enableDataReceive.onValueChangeCallback += powerChartEnableDataReceive_onValueChangeCallback;
                    // The TimeSpan arguments are days, hours, minutes, seconds and milliseconds,
                    // so refreshTime is treated as seconds. For example, refreshTime 5 gives 5000
                    // ms, which means a request every 5 seconds.
                    _powerChartRequestTimer = new msTimer(new TimeSpan(0, 0, 0, 0, _node.powerChart.refreshTime * 1000));
                    _powerChartRequestTimer.onTimerElapsed += refreshPowerChart;
                }

                if (_node.powerChart.viewSelector != null)
                {
                    _node.powerChart.viewSelector.onValueChangeCallback += powerViewSelector_onValueChangeCallback;
                }

                if (_node.powerChart.dateSelector != null)
                {
                    _node.powerChart.dateSelector.onValueChangeCallback += powerDateSelector_onValueChangeCallback;
                }

                // A new pop-up and chart are built on each click. The timer start and the write of
                // 1 happen only when the timer exists, which means the chart had an
                // enableDataReceive node at construction.
                _baseGfx.onPowerChartClick += () =>
                {
                    if (_powerChartRequestTimer != null)
                    {
                        _powerChartRequestTimer.Start();

                        if (_node.powerChart != null)
                        {
                            if (_node.powerChart.enableDataReceive != null)
                            {
                                _node.powerChart.enableDataReceive.SetValue(1);
                            }
                        }
                    }


                    #region Tela PowerChart Pop Up
                    // The pop-up may rotate while it is open. The closing paths write Portrait and
                    // then Eve to undo this.
                    if (!msScreen.IsForced)
                    {
                        msScreen.SetOrientation(EMsScreenOrientation.AutoRotation);
                    }

                    // The pop-up fills the whole app area and is aligned to the screen. Its x and
                    // y are kept from that alignment and its local z is set to -0.05.
                    _powerPopupGfx = msFactory.CreatePopUp();

                    _powerPopupGfx.iconTexture = m_resources.GetTexture2D(_iconPowerPopUp.srcId);

                    _powerPopupGfx.item.size = new UnityEngine.Vector3(msScreen.AppWidth, msScreen.AppHeight);
                    _powerPopupGfx.item.AlignToScreen(msScreen.AlignmentMode);
                    _powerPopupGfx.item.transform.localPosition = new UnityEngine.Vector3(_powerPopupGfx.item.transform.localPosition.x, _powerPopupGfx.item.transform.localPosition.y, -0.05f);

                    if (_iconPowerPopUp.enableColors)
                        _powerPopupGfx.iconColor = new Color32(_iconPowerPopUp.color.r, _iconPowerPopUp.color.g, _iconPowerPopUp.color.b, _iconPowerPopUp.color.a);
                    else
                        _powerPopupGfx.iconColor = UnityEngine.Color.white;

                    _powerPopupGfx.iconTextureOffset = new UnityEngine.Vector2(_iconPowerPopUp.textureTransform.offset[0], _iconPowerPopUp.textureTransform.offset[1]);
                    _powerPopupGfx.iconTextureSize = new UnityEngine.Vector2(_iconPowerPopUp.textureTransform.size[0], _iconPowerPopUp.textureTransform.size[1]);

                    _powerPopupGfx.title = _node.powerChart.name;

                    // The chart sits one row below the pop-up's top. For a pop-up 1000 high with a
                    // row height of 80, the chart is 920 high and its y is lowered by 80. Its z is
                    // 0.001 less than the pop-up's.
                    _powerChartPopUp = msFactory.CreateChart();
                    _powerChartPopUp.IsMapStyle = _node.powerChart.scene.isGuiMapStyle;

                    _powerChartPopUp.item.size = new UnityEngine.Vector3(_powerPopupGfx.item.size.x, _powerPopupGfx.item.size.y - (msUtility.CalculateHeightRow(0)));
                    _powerChartPopUp.item.transform.localPosition = new UnityEngine.Vector3(_powerPopupGfx.item.transform.localPosition.x, _powerPopupGfx.item.transform.localPosition.y - (msUtility.CalculateHeightRow(0)), _powerPopupGfx.item.transform.localPosition.z - 0.001f);

                    // Maps the node's view type to the chart's own enum. A value outside these
                    // four cases leaves the chart's defaultView as created.
                    switch (_node.powerChart.defaultView)
                    {
                        case EChartViewType.Day:
                            _powerChartPopUp.defaultView = EmsChartViewType.Day;
                            break;
                        case EChartViewType.Month:
                            _powerChartPopUp.defaultView = EmsChartViewType.Month;
                            break;
                        case EChartViewType.Week:
                            _powerChartPopUp.defaultView = EmsChartViewType.Week;
                            break;
                        case EChartViewType.Year:
                            _powerChartPopUp.defaultView = EmsChartViewType.Year;
                            break;
                    }
                    _powerChartPopUp.Update();
                    // The chart colour always comes from icons[0], whatever its enableColors flag.
                    // The pop-up icon above uses white when that flag is off.
                    _powerChartPopUp.SetColor(new UnityEngine.Color32(_node.powerChart.icons[0].color.r, _node.powerChart.icons[0].color.g, _node.powerChart.icons[0].color.b, _node.powerChart.icons[0].color.a));

                    // When the chart has no dateSelector, the chart keeps its own default date.
                    if (_node.powerChart.dateSelector != null)
                        _powerChartPopUp.currentDate = _node.powerChart.dateSelector.value;

                    // A date the user picks in the chart is written back to the node. The node's
                    // value-change handler then decides whether it is dispatched.
                    _powerChartPopUp.onDateChange += (syvelinIGui3dEveChartProController senders, DateTime date) =>
                    {
                        if (_node.powerChart.dateSelector != null)
                        {
                            _node.powerChart.dateSelector.SetValue(date);
                        }
                    };

                    // Adds one icon-only item (empty text) per description, taking icons[i] at the
                    // same index. The icons list must therefore have at least as many entries as
                    // descriptions. An icon without enableColors is tinted white.
                    if (_node.powerChart.viewSelector != null)
                    {
                        for (int i = 0; i < _node.powerChart.viewSelector.descriptions.Count; i++)
                        {
                            var textureMV = m_resources.GetTexture2D(_node.powerChart.viewSelector.icons[i].srcId);
                            Color32 cor;
                            if (_node.powerChart.viewSelector.icons[i].enableColors)
                            {
                                cor = new Color32(_node.powerChart.viewSelector.icons[i].color.r,
                                _node.powerChart.viewSelector.icons[i].color.g,
                                _node.powerChart.viewSelector.icons[i].color.b,
                                _node.powerChart.viewSelector.icons[i].color.a);
                            }
                            else
                            {
                                cor = UnityEngine.Color.white;
                            }

                            _powerChartPopUp.viewSelector.AddItem(string.Empty,
                                    cor,
                                    textureMV,
                                    msUtility.textureTransform(_node.powerChart.viewSelector.icons[i].textureTransform.size, _node.powerChart.viewSelector.icons[i].textureTransform.offset));
                        }
                        // Preselects the item matching the node's current view value. The dropdown
                        // then redraws with its items in Auto visual style.
                        _powerChartPopUp.viewSelector.selectedItem = _node.powerChart.viewSelector.value;

                        _powerChartPopUp.viewSelector.eVisualItemsStyle = syvelinGui3dDropDownProController.EVisualItemsStyle.Auto;

                        _powerChartPopUp.viewSelector.Update();

                        // A user selection is written back to the node as a byte.
                        _powerChartPopUp.viewSelector.onSelectionChangedCallback += delegate (syvelinIGui3dDropDownProController senders)
                        {
                            _node.powerChart.viewSelector.SetValue((byte)senders.selectedItem);
                        };
                    }

                    if (_node.powerChart.dateSelector != null)
                    {
                        // The date-picker button is drawn from the dateSelector's icons[0], using
                        // its texture, colour, size, offset and pixel size.
                        _powerChartPopUp.SetDatePickerButton(m_resources.GetTexture2D(_node.powerChart.dateSelector.icons[0].srcId),
new UnityEngine.Color32(_node.powerChart.dateSelector.icons[0].color.r, _node.powerChart.dateSelector.icons[0].color.g, _node.powerChart.dateSelector.icons[0].color.b, _node.powerChart.dateSelector.icons[0].color.a),
new UnityEngine.Vector3(_node.powerChart.dateSelector.icons[0].textureTransform.size[0], _node.powerChart.dateSelector.icons[0].textureTransform.size[1]),
new UnityEngine.Vector3(_node.powerChart.dateSelector.icons[0].textureTransform.offset[0], _node.powerChart.dateSelector.icons[0].textureTransform.offset[1]),
new UnityEngine.Vector2(_node.powerChart.dateSelector.icons[0].textureTransform.pixelSize.x, _node.powerChart.dateSelector.icons[0].textureTransform.pixelSize.y));
                    }

                    // The chart becomes the pop-up's only list item, placed below its header.
                    _powerPopupGfx.list.AddItem(_powerChartPopUp, null);

                    // Closing the pop-up turns data receiving off and stops the timer. It then
                    // restores orientation, hides the pop-up layer and clears both references so
                    // the Eve-side chart handlers stop pushing data.
                    _powerPopupGfx.onClosePopUp = (powerChart) =>
                    {
                        if (_node != null)
                        {
                            if (_node.powerChart != null)
                            {
                                if (_node.powerChart.enableDataReceive != null)
                                {
                                    _node.powerChart.enableDataReceive.SetValue(0);
                                }
                            }
                        }

                        if (_powerChartRequestTimer != null)
                            _powerChartRequestTimer.Stop();


                        if (!msScreen.IsForced)
                        {
                            msScreen.SetOrientation(EMsScreenOrientation.Portrait);
                            msScreen.SetOrientation(EMsScreenOrientation.Eve);
                        }

                        syvelin.Unity.Gui.System.HideLayerPopUp();

                        _powerChartPopUp = null;
                        _powerPopupGfx = null;
                    };

                    // Right after showing, SetData fills the chart with whatever value the node
                    // already holds. Data arriving from then on goes through
                    // onPowerChartValueChangeCallback.
                    syvelin.Unity.Gui.System.ShowLayerPopUp(_powerPopupGfx);
                    _powerChartPopUp.SetData(_node.powerChart.value);

                    #endregion
                };

            }


            #endregion

            #region EnergyChart PopUp
            // Mirrors the power chart block for the energy chart, using its own timer, icon,
            // handlers and pop-up fields.
            if (_node.energyChart != null)
            {
                _iconEnergyPopUp = _node.energyChart.icons[0];
                _node.energyChart.onValueChangeCallback += onEnergyChartValueChangeCallback;

                if (_node.energyChart.enableDataReceive != null)
                {
                    _node.energyChart.enableDataReceive.onValueChangeCallback += energyChartEnableDataReceive_onValueChangeCallback;
                    _energyChartRequestTimer = new msTimer(new TimeSpan(0, 0, 0, 0, _node.energyChart.refreshTime * 1000));
                    _energyChartRequestTimer.onTimerElapsed += refreshEnergyChart;
                }

                if (_node.energyChart.viewSelector != null)
                {
                    _node.energyChart.viewSelector.onValueChangeCallback += energyViewSelector_onValueChangeCallback;
                }

                if (_node.energyChart.dateSelector != null)
                {
                    _node.energyChart.dateSelector.onValueChangeCallback += energyDateSelector_onValueChangeCallback;
                }

                // As with the power chart, a new energy pop-up is built on each click. The timer
                // start and the write of 1 happen only when enableDataReceive existed at
                // construction.
                _baseGfx.onEnergyChartClick += () =>
                {

                    if (_energyChartRequestTimer != null)
                    {
                        _energyChartRequestTimer.Start();

                        if (_node.energyChart != null)
                        {
                            if (_node.energyChart.enableDataReceive != null)
                            {
                                _node.energyChart.enableDataReceive.SetValue(1);
                            }
                        }
                    }

                    #region Tela EnergyChart Pop Up

                    // The energy pop-up may rotate while it is open. Its close handler restores
                    // Portrait and then Eve.
                    if (!msScreen.IsForced)
                    {
                        msScreen.SetOrientation(EMsScreenOrientation.AutoRotation);
                    }

                    // Full-screen pop-up, aligned to the screen, with its local z set to -0.05.
                    // The steps match the power pop-up.
                    _energyPopupGfx = msFactory.CreatePopUp();

                    _energyPopupGfx.iconTexture = m_resources.GetTexture2D(_iconEnergyPopUp.srcId);

                    _energyPopupGfx.item.size = new UnityEngine.Vector3(msScreen.AppWidth, msScreen.AppHeight);
                    _energyPopupGfx.item.AlignToScreen(msScreen.AlignmentMode);
                    _energyPopupGfx.item.transform.localPosition = new UnityEngine.Vector3(_energyPopupGfx.item.transform.localPosition.x, _energyPopupGfx.item.transform.localPosition.y, -0.05f);


                    if (_iconEnergyPopUp.enableColors)
                        _energyPopupGfx.iconColor = new Color32(_iconEnergyPopUp.color.r, _iconEnergyPopUp.color.g, _iconEnergyPopUp.color.b, _iconEnergyPopUp.color.a);
                    else
                        _energyPopupGfx.iconColor = UnityEngine.Color.white;


                    _energyPopupGfx.iconTextureOffset = new UnityEngine.Vector2(_iconEnergyPopUp.textureTransform.offset[0], _iconEnergyPopUp.textureTransform.offset[1]);
                    _energyPopupGfx.iconTextureSize = new UnityEngine.Vector2(_iconEnergyPopUp.textureTransform.size[0], _iconEnergyPopUp.textureTransform.size[1]);

                    _energyPopupGfx.title = _node.energyChart.name;

                    _energyChartPopUp = msFactory.CreateChart();
                    _energyChartPopUp.IsMapStyle = _node.energyChart.scene.isGuiMapStyle;


                    // The chart is one row shorter than the pop-up, one row lower and 0.001 lower
                    // in z, as in the power pop-up.
                    _energyChartPopUp.item.size = new UnityEngine.Vector3(_energyPopupGfx.item.size.x, _energyPopupGfx.item.size.y - (msUtility.CalculateHeightRow(0)));
                    _energyChartPopUp.item.transform.localPosition = new UnityEngine.Vector3(_energyPopupGfx.item.transform.localPosition.x, _energyPopupGfx.item.transform.localPosition.y - (msUtility.CalculateHeightRow(0)), _energyPopupGfx.item.transform.localPosition.z - 0.001f);

                    // Any view type outside these four cases leaves the chart's default view as
                    // created.
                    switch (_node.energyChart.defaultView)
                    {
                        case EChartViewType.Day:
                            _energyChartPopUp.defaultView = EmsChartViewType.Day;
                            break;
                        case EChartViewType.Month:
                            _energyChartPopUp.defaultView = EmsChartViewType.Month;
                            break;
                        case EChartViewType.Week:
                            _energyChartPopUp.defaultView = EmsChartViewType.Week;
                            break;
                        case EChartViewType.Year:
                            _energyChartPopUp.defaultView = EmsChartViewType.Year;
                            break;
                    }
                    _energyChartPopUp.Update();
                    // The chart colour comes from icons[0] whether or not its enableColors flag is
                    // set.
                    _energyChartPopUp.SetColor(new UnityEngine.Color32(_node.energyChart.icons[0].color.r, _node.energyChart.icons[0].color.g, _node.energyChart.icons[0].color.b, _node.energyChart.icons[0].color.a));


                    if (_node.energyChart.dateSelector != null)
                        _energyChartPopUp.currentDate = _node.energyChart.dateSelector.value;

                    // A date the user picks is written back to the energy chart's dateSelector
                    // when one exists.
                    _energyChartPopUp.onDateChange += (syvelinIGui3dEveChartProController senders, DateTime date) =>
                    {
                        if (_node.energyChart.dateSelector != null)
                        {
                            _node.energyChart.dateSelector.SetValue(date);
                        }
                    };

                    // One icon-only dropdown item per description, with icons[i] at the same index
                    // as each description. A user selection is written back as a byte.
                    if (_node.energyChart.viewSelector != null)
                    {
                        for (int i = 0; i < _node.energyChart.viewSelector.descriptions.Count; i++)
                        {
                            var textureMV = m_resources.GetTexture2D(_node.energyChart.viewSelector.icons[i].srcId);
                            UnityEngine.Color32 cor;
                            if (_node.energyChart.viewSelector.icons[i].enableColors)
                            {
                                cor = new Color32(_node.energyChart.viewSelector.icons[i].color.r,
                                _node.energyChart.viewSelector.icons[i].color.g,
                                _node.energyChart.viewSelector.icons[i].color.b,
                                _node.energyChart.viewSelector.icons[i].color.a);
                            }
                            else
                            {
                                cor = UnityEngine.Color.white;
                            }


                            _energyChartPopUp.viewSelector.AddItem(string.Empty,
                                    cor,
                                    textureMV,
                                    msUtility.textureTransform(_node.energyChart.viewSelector.icons[i].textureTransform.size, _node.energyChart.viewSelector.icons[i].textureTransform.offset));
                        }
                        _energyChartPopUp.viewSelector.selectedItem = _node.energyChart.viewSelector.value;

                        _energyChartPopUp.viewSelector.eVisualItemsStyle = syvelinGui3dDropDownProController.EVisualItemsStyle.Auto;

                        _energyChartPopUp.viewSelector.Update();

                        _energyChartPopUp.viewSelector.onSelectionChangedCallback += delegate (syvelinIGui3dDropDownProController senders)
                        {
                            _node.energyChart.viewSelector.SetValue((byte)senders.selectedItem);
                        };
                    }

                    // The date-picker button is styled from the energy dateSelector's icons[0].
                    if (_node.energyChart.dateSelector != null)
                    {
                        _energyChartPopUp.SetDatePickerButton(m_resources.GetTexture2D(_node.energyChart.dateSelector.icons[0].srcId),
new UnityEngine.Color32(_node.energyChart.dateSelector.icons[0].color.r, _node.energyChart.dateSelector.icons[0].color.g, _node.energyChart.dateSelector.icons[0].color.b, _node.energyChart.dateSelector.icons[0].color.a),
new UnityEngine.Vector3(_node.energyChart.dateSelector.icons[0].textureTransform.size[0], _node.energyChart.dateSelector.icons[0].textureTransform.size[1]),
new UnityEngine.Vector3(_node.energyChart.dateSelector.icons[0].textureTransform.offset[0], _node.energyChart.dateSelector.icons[0].textureTransform.offset[1]),
new UnityEngine.Vector2(_node.energyChart.dateSelector.icons[0].textureTransform.pixelSize.x, _node.energyChart.dateSelector.icons[0].textureTransform.pixelSize.y));
                    }

                    _energyPopupGfx.list.AddItem(_energyChartPopUp, null);

                    // Undoes the open steps: data receive 0, timer stopped, orientation restored,
                    // layer hidden and both references cleared.
                    _energyPopupGfx.onClosePopUp = (energyChart) =>
                    {
                        if (_node != null)
                        {
                            if (_node.energyChart != null)
                            {
                                if (_node.energyChart.enableDataReceive != null)
                                {
                                    _node.energyChart.enableDataReceive.SetValue(0);
                                }
                            }
                        }

                        if (_energyChartRequestTimer != null)
                            _energyChartRequestTimer.Stop();

                        if (!msScreen.IsForced)
                        {
                            msScreen.SetOrientation(EMsScreenOrientation.Portrait);
                            msScreen.SetOrientation(EMsScreenOrientation.Eve);
                        }

                        syvelin.Unity.Gui.System.HideLayerPopUp();

                        _energyChartPopUp = null;
                        _energyPopupGfx = null;
                    };

                    // The node's existing value is shown at once. Later data arrives through
                    // onEnergyChartValueChangeCallback.
                    syvelin.Unity.Gui.System.ShowLayerPopUp(_energyPopupGfx);
                    _energyChartPopUp.SetData(_node.energyChart.value);

                    #endregion
                };
            }

            // Each chart button is enabled only when the matching chart node exists.
            _baseGfx.setChartButtons(_node.powerChart != null, _node.energyChart != null);

            #endregion

            // Clicks on the widget itself go to onBuildOptions, which acts according to the
            // current edit mode.
            _baseGfx.onClickComponentCallback += onBuildOptions;

            // Called last, after every subscription above is in place.
            _node.ComputeGuiBehaviour();
        }
    }

    public syvelin.Eden.IEveClientController Eve
    {
        get
        {
            return _eve;
        }
    }

    public syvelinIGui3dEvePowerMeterProController BaseGfx
    {
        get
        {
            return _baseGfx;
        }
    }

    /// <summary>
    /// Returns the same widget as BaseGfx, typed as the base controller.
    /// </summary>
    public syvelinIGui3dBaseController baseGfx
    {
        get
        {
            return _baseGfx;
        }
    }

    /// <summary>
    /// Returns "-1" when no node is bound, which includes any time after Destroy.
    /// </summary>
    public string referenceID
    {
        get
        {
            if (_node != null)
            {
                return _node.reference;
            }
            return "-1";
        }
    }

    public syvelin.Eden.SceneGraph.Base nodeBase
    {
        get
        {
            return _node;
        }
    }

    /// <summary>
    /// The steps run in this order: stop the timers, write 0 while _node is still set, remove every
    /// handler the constructor added to the node and its charts, restore orientation, close any
    /// open pop-up, then null all references.
    /// </summary>
    public void Destroy()
    {
        msUtility.onChangeEditMode -= onChangeEditMode;


        if (_powerChartRequestTimer != null)
        {
            _powerChartRequestTimer.Stop();
            // After Stop, Term is called on each timer, and Destroy then drops the reference.
            _powerChartRequestTimer.Term();
        }

        if (_energyChartRequestTimer != null)
        {
            _energyChartRequestTimer.Stop();
            _energyChartRequestTimer.Term();
        }

        // Writing 0 comes before the enableDataReceive handlers are removed below. Any Model
        // change it raises therefore still reaches those handlers and is dispatched through _eve.
        if (_node != null)
        {

            if (_node.powerChart != null)
            {
                if (_node.powerChart.enableDataReceive != null)
                {
                    _node.powerChart.enableDataReceive.SetValue(0);
                }
            }

            if (_node.energyChart != null)
            {
                if (_node.energyChart.enableDataReceive != null)
                {
                    _node.energyChart.enableDataReceive.SetValue(0);
                }
            }


            if (_node.powerChart != null)
            {
                _node.powerChart.onValueChangeCallback -= onPowerChartValueChangeCallback;

                if (_node.powerChart.viewSelector != null)
                {
                    _node.powerChart.viewSelector.onValueChangeCallback -= powerViewSelector_onValueChangeCallback;
                }

                if (_node.powerChart.dateSelector != null)
                {
                    _node.powerChart.dateSelector.onValueChangeCallback -= powerDateSelector_onValueChangeCallback;
                }

                if (_node.powerChart.enableDataReceive != null)
                {
                    _node.powerChart.enableDataReceive.onValueChangeCallback -= powerChartEnableDataReceive_onValueChangeCallback;
                }
            }

            if (_node.energyChart != null)
            {
                _node.energyChart.onValueChangeCallback -= onEnergyChartValueChangeCallback;

                if (_node.energyChart.viewSelector != null)
                {
                    _node.energyChart.viewSelector.onValueChangeCallback -= energyViewSelector_onValueChangeCallback;
                }

                if (_node.energyChart.dateSelector != null)
                {
                    _node.energyChart.dateSelector.onValueChangeCallback -= energyDateSelector_onValueChangeCallback;
                }

                if (_node.energyChart.enableDataReceive != null)
                {
                    _node.energyChart.enableDataReceive.onValueChangeCallback -= energyChartEnableDataReceive_onValueChangeCallback;
                }
            }



            if (_node.activePower != null)
            {
                _node.activePower.onValueChangeCallback -= onActivePowerValueChangeCallback;
            }

            _node.onGuiBehaviourChangeCallback -= onGuiBehaviourChangeCallback;
            // Matches the tunnel subscription made in the constructor. Without this,
            // onLogicDataMessage would keep firing for every tunnel change in the scene.
            _node.scene.logicDataTunnel.onValueChangeCallback -= onLogicDataMessage;
        }

        if (!msScreen.IsForced)
        {
            msScreen.SetOrientation(EMsScreenOrientation.Portrait);
            msScreen.SetOrientation(EMsScreenOrientation.Eve);
        }
        if (_powerPopupGfx != null)
        {
            // onClosePopUp is cleared before ClosePopUp. If ClosePopUp invokes it, the open-time
            // handler does not run, and its cleanup steps are performed here directly.
            _powerPopupGfx.onClosePopUp = null;
            syvelin.Unity.Gui.System.HideLayerPopUp();
            _powerChartPopUp = null;
            _powerPopupGfx.ClosePopUp();
            _powerPopupGfx = null;

        }

        if (_energyPopupGfx != null)
        {
            _energyPopupGfx.onClosePopUp = null;
            syvelin.Unity.Gui.System.HideLayerPopUp();
            _energyChartPopUp = null;
            _energyPopupGfx.ClosePopUp();
            _energyPopupGfx = null;
        }



        // From here on, isValid returns false and referenceID returns "-1".
        _powerChartRequestTimer = null;
        _energyChartRequestTimer = null;
        _msSceneController = null;

        _powerChartPopUp = null;
        _powerPopupGfx = null;
        _energyChartPopUp = null;
        _energyPopupGfx = null;

        _iconPowerPopUp = null;
        _iconEnergyPopUp = null;
        _eve = null;
        _node = null;
        _baseGfx = null;
    }

    /// <summary>
    /// Redraws the widget. It does nothing once Destroy has cleared _baseGfx.
    /// </summary>
    public void UpdatePresentation()
    {
        if (_baseGfx != null)
        {
            _baseGfx.Update();
        }
    }

    /// <summary>
    /// Copies the node's hide and disable flags onto the widget whenever the node recomputes its
    /// GUI behaviour.
    /// </summary>
    void onGuiBehaviourChangeCallback(syvelin.Eden.SceneGraph.Base sender)
    {
        _baseGfx.IsHide = sender.isHide;
        _baseGfx.IsDisable = sender.isDisable;
    }

    #region Events

    /// <summary>
    /// EChanger.Model forwards the changed node to the client controller. EChanger.Eve redraws the
    /// power value with the same text-plus-float steps as the constructor. Senders that are neither
    /// Info nor Tuner, and any other EChanger value, are ignored.
    /// </summary>
    void onActivePowerValueChangeCallback(syvelin.Eden.SceneGraph.Base sender, EChanger eChanger)
    {
        if (!isValid())
        {
            return;
        }

        if (sender is Info)
        {
            Info info = sender as Info;
            switch (eChanger)
            {
                case EChanger.Model:
                    {
                        _eve.DispatchNodeValue(sender);
                        break;
                    }

                case EChanger.Eve:
                    {
                        // With a TextFormat the text is formatted; otherwise the raw value is
                        // shown. In both cases the float overload gets the parsed value, or 0 when
                        // parsing fails.
                        if (info.TextFormat.Count > 0) //Info possui formatação
                        {
                            _baseGfx.setPowerValue(msUtility.AsTextFormatString(info.value, msUtility.AsMSTextFormat(info.TextFormat)));

                            float fValuePower = 0.0f;
                            float.TryParse(info.value, out fValuePower);
                            _baseGfx.setPowerValue(fValuePower);
                        }
                        else
                        {
                            _baseGfx.setPowerValue(info.value);

                            float fValuePower = 0.0f;
                            float.TryParse(info.value, out fValuePower);
                            _baseGfx.setPowerValue(fValuePower);
                        }
                        break;
                    }
            }
        }
        else if (sender is Tuner)
        {
            Tuner tuner = sender as Tuner;
            switch (eChanger)
            {
                case EChanger.Model:
                    {
                        _eve.DispatchNodeValue(sender);
                        break;
                    }

                case EChanger.Eve:
                    {
                        // Tuner values are numeric, so the numeric overload gets tuner.value
                        // directly and the text comes from its ToString result.
                        if (tuner.TextFormat.Count > 0) //Tuner possui formatação
                        {
                            _baseGfx.setPowerValue(msUtility.AsTextFormatString(tuner.value.ToString(), msUtility.AsMSTextFormat(tuner.TextFormat)));
                            _baseGfx.setPowerValue(tuner.value);
                        }
                        else
                        {
                            _baseGfx.setPowerValue(tuner.value.ToString());
                            _baseGfx.setPowerValue(tuner.value);
                        }
                        break;
                    }
            }
        }
    }



    /// <summary>
    /// Handlers that use _baseGfx, _eve and _node together check this first, so callbacks that
    /// arrive after Destroy return early.
    /// </summary>
    bool isValid()
    {
        return _baseGfx != null && _eve != null && _node != null;
    }

    #endregion Events

    #region Options
    /// <summary>
    /// In Timer mode a click does nothing. In EditUI mode it opens an edit overlay whose remove
    /// action detaches the node from its parent and refreshes the current scene node when a scene
    /// controller was supplied. Other modes are ignored.
    /// </summary>
    void onBuildOptions()
    {
        switch (msUtility.editMode)
        {
            case EEditMode.Timer:
                {
                    break;
                }

            case EEditMode.EditUI:
                {
                    editUIMVController b = new editUIMVController(_node, _baseGfx, true);
                    b.onRemoveClicked = (sender) =>
                    {
                        _node.parent.RemoveChild(_node);
                        if (_msSceneController != null)
                        {
                            _msSceneController.RefreshCurrentNode();
                        }
                    };

                    break;
                }
        }
    }
    #endregion Options

    /// <summary>
    /// Timer tick for the power chart. Writing 1 again on each interval keeps requesting data while
    /// the pop-up is open.
    /// </summary>
    private void refreshPowerChart()
    {
        if (_node != null)
        {
            if (_node.powerChart != null)
            {
                if (_node.powerChart.enableDataReceive != null)
                {
                    _node.powerChart.enableDataReceive.SetValue(1);
                }
            }
        }
    }

    /// <summary>
    /// Timer tick for the energy chart, with the same repeated write of 1.
    /// </summary>
    private void refreshEnergyChart()
    {
        if (_node != null)
        {
            if (_node.energyChart != null)
            {
                if (_node.energyChart.enableDataReceive != null)
                {
                    _node.energyChart.enableDataReceive.SetValue(1);
                }
            }
        }
    }

    #region Logic Data Rt

    /// <summary>
    /// Only EChanger.Eve messages are read. The tunnel JSON is parsed with this app's instance ID.
    /// A message is used only when it targets this node's reference, comes from the PowerMeter
    /// plugin and carries an energyValue parameter, which is Base64-decoded to text.
    /// </summary>
    void onLogicDataMessage(syvelin.Eden.SceneGraph.Base sender_base, EChanger eChanger)
    {
        switch (eChanger)
        {
            case EChanger.Eve:
                {
                    LogicDataTunnelProtocol logicDataProtocol = LogicDataTunnelProtocol.ToLogicDataTunnelProtocol(sender_base.scene.logicDataTunnel.json, msUtility.InstanceID());
                    if (logicDataProtocol != null && logicDataProtocol.componentReference == _node.reference && logicDataProtocol.plugin == ELogicDataTunnelPluginType.PowerMeter && logicDataProtocol.parameters.ContainsKey("energyValue"))
                    {
                        string value = LogicDataTunnelProtocol.DecodeBase64(logicDataProtocol.parameters["energyValue"]);
                        if (_baseGfx != null)
                        {
                            if (_node != null && _node.activeEnergy != null)
                            {
                                // When activeEnergy is a Tuner or an Info, the decoded text is
                                // formatted with that node's TextFormat. For any other type, or
                                // when there is no activeEnergy, the decoded text is shown
                                // unchanged.
                                if (_node.activeEnergy.eType == EType.Tuner || _node.activeEnergy.eType == EType.Info)
                                {
                                    if (_node.activeEnergy.eType == EType.Tuner)
                                    {
                                        Tuner tuner = _node.activeEnergy as Tuner;
                                        // If the cast fails despite a Tuner eType, nothing is
                                        // shown for this message.
                                        if (tuner != null)
                                        {
                                            _baseGfx.setEnergyValue(msUtility.AsTextFormatString(value, msUtility.AsMSTextFormat(tuner.TextFormat)));
                                        }
                                    }
                                    else if (_node.activeEnergy.eType == EType.Info)
                                    {
                                        Info info = _node.activeEnergy as Info;
                                        if (info != null)
                                        {
                                            _baseGfx.setEnergyValue(msUtility.AsTextFormatString(value, msUtility.AsMSTextFormat(info.TextFormat)));
                                        }
                                    }
                                }
                                else
                                {
                                    _baseGfx.setEnergyValue(value);
                                }
                            }
                            else
                            {
                                _baseGfx.setEnergyValue(value);
                            }

                        }

                    }
                    break;
                }
            case EChanger.Model:
                {
                    break;
                }
        }
    }
    #endregion
    #region PowerChart
    /// <summary>
    /// EChanger.Model forwards the view choice to the client controller. EChanger.Eve moves the
    /// open pop-up's dropdown to the new value and redraws it. While the pop-up is closed, the Eve
    /// case changes nothing here, and the next pop-up reads the node's value when it is built.
    /// </summary>
    void powerViewSelector_onValueChangeCallback(syvelin.Eden.SceneGraph.Base sender, EChanger eChanger)
    {
        Combo node = sender as Combo;
        switch (eChanger)
        {
            case EChanger.Model:
                _eve.DispatchNodeValue(sender);
                break;

            case EChanger.Eve:
                if (_powerChartPopUp != null)
                {
                    _powerChartPopUp.viewSelector.selectedItem = node.value;
                    _powerChartPopUp.viewSelector.Update();
                }
                break;
        }
    }

    /// <summary>
    /// EChanger.Model forwards the date. EChanger.Eve sets the open pop-up's current date. Without
    /// an open pop-up, the next pop-up reads the node's value when it opens.
    /// </summary>
    void powerDateSelector_onValueChangeCallback(syvelin.Eden.SceneGraph.Base sender, EChanger eChanger)
    {
        DatePicker node = sender as DatePicker;

        switch (eChanger)
        {
            case EChanger.Model:
                _eve.DispatchNodeValue(sender);
                break;

            case EChanger.Eve:
                if (_powerChartPopUp != null)
                {
                    _powerChartPopUp.currentDate = node.value;
                }
                break;
        }
    }

    /// <summary>
    /// Only EChanger.Model changes are forwarded. The Eve side needs no display update for this
    /// flag.
    /// </summary>
    void powerChartEnableDataReceive_onValueChangeCallback(syvelin.Eden.SceneGraph.Base sender, EChanger eChanger)
    {
        switch (eChanger)
        {
            case EChanger.Model:
                _eve.DispatchNodeValue(sender);
                break;

            case EChanger.Eve:
                break;
        }
    }

    /// <summary>
    /// EChanger.Eve pushes new chart data into the open pop-up. When no pop-up is open, the data
    /// stays on the node and is loaded by SetData the next time the pop-up opens.
    /// </summary>
    void onPowerChartValueChangeCallback(syvelin.Eden.SceneGraph.Base sender, EChanger eChanger)
    {
        if (!isValid())
        {
            return;
        }

        Chart node = sender as Chart;

        switch (eChanger)
        {
            case EChanger.Model:
                _eve.DispatchNodeValue(sender);
                break;

            case EChanger.Eve:
                if (_powerChartPopUp != null)
                {
                    _powerChartPopUp.SetData(node.value);
                }
                break;
        }
    }

    #endregion

    #region EnergyChart
    /// <summary>
    /// Energy counterpart of powerViewSelector_onValueChangeCallback, acting on _energyChartPopUp.
    /// </summary>
    void energyViewSelector_onValueChangeCallback(syvelin.Eden.SceneGraph.Base sender, EChanger eChanger)
    {
        Combo node = sender as Combo;
        switch (eChanger)
        {
            case EChanger.Model:
                _eve.DispatchNodeValue(sender);
                break;

            case EChanger.Eve:
                if (_energyChartPopUp != null)
                {
                    _energyChartPopUp.viewSelector.selectedItem = node.value;
                    _energyChartPopUp.viewSelector.Update();
                }
                break;
        }
    }

    /// <summary>
    /// Energy counterpart of powerDateSelector_onValueChangeCallback. The Eve case acts only when
    /// the energy pop-up is open.
    /// </summary>
    void energyDateSelector_onValueChangeCallback(syvelin.Eden.SceneGraph.Base sender, EChanger eChanger)
    {
        DatePicker node = sender as DatePicker;

        switch (eChanger)
        {
            case EChanger.Model:
                _eve.DispatchNodeValue(sender);
                break;

            case EChanger.Eve:
                if (_energyChartPopUp != null)
                {
                    _energyChartPopUp.currentDate = node.value;
                }
                break;
        }
    }

    /// <summary>
    /// Energy counterpart of powerChartEnableDataReceive_onValueChangeCallback: only EChanger.Model
    /// changes are dispatched.
    /// </summary>
    void energyChartEnableDataReceive_onValueChangeCallback(syvelin.Eden.SceneGraph.Base sender, EChanger eChanger)
    {
        switch (eChanger)
        {
            case EChanger.Model:
                _eve.DispatchNodeValue(sender);
                break;

            case EChanger.Eve:
                break;
        }
    }

    /// <summary>
    /// Energy counterpart of onPowerChartValueChangeCallback. Data is pushed only into an open
    /// energy pop-up.
    /// </summary>
    void onEnergyChartValueChangeCallback(syvelin.Eden.SceneGraph.Base sender, EChanger eChanger)
    {
        if (!isValid())
        {
            return;
        }

        Chart node = sender as Chart;

        switch (eChanger)
        {
            case EChanger.Model:
                _eve.DispatchNodeValue(sender);
                break;

            case EChanger.Eve:
                if (_energyChartPopUp != null)
                {
                    _energyChartPopUp.SetData(node.value);
                }
                break;
        }
    }
    #endregion

    /// <summary>
    /// Info, Normal and Recording turn timer mode off. Timer, EditUI, ForceTimer, Favorites and
    /// TimerCalendar turn it on. Any other mode leaves the flag unchanged, and every case does
    /// nothing when no widget is bound.
    /// </summary>
    void onChangeEditMode(EEditMode mode)
    {
        switch (mode)
        {

            case EEditMode.Info:
                if (_baseGfx != null)
                {
                    _baseGfx.isTimerMode = false;
                }
                break;


            case EEditMode.Normal:
                if (_baseGfx != null)
                {
                    _baseGfx.isTimerMode = false;
                }
                break;

            case EEditMode.Recording:
                if (_baseGfx != null)
                {
                    _baseGfx.isTimerMode = false;
                }
                break;


            case global::EEditMode.Timer:
            case global::EEditMode.EditUI:
            case global::EEditMode.ForceTimer:
            case global::EEditMode.Favorites:
            case EEditMode.TimerCalendar:
                if (_baseGfx != null)
                {
                    _baseGfx.isTimerMode = true;
                }
                break;

        }
    }
}
