/*
 * Builds and lays out a 3D GUI power-meter row: a base row item with two value texts (power and
 * energy), two chart buttons and a circle bar graph, all parented under the base item. onAwake
 * must run before anything else, because it creates these children and subscribes to the base
 * item's screen, layer, size and transparency callbacks. update_presentation sizes and places
 * every child from the base item's size and visual style. It runs on each Update, on screen or
 * size change, when IsDisable or IsHide changes, and after setChartButtons. Clicks on the buttons
 * and on the graph are forwarded to the assignable events unless timer mode is on.
 */
using System.Collections.Generic;
using UnityEngine;

public class syvelinGui3dEvePowerMeterProController : syvelinIGui3dEvePowerMeterProController, syvelinIGui3dBaseController
{
    /// <summary>
    /// Root row controller: its item owns the transform every child is parented to, its size drives
    /// all layout, and its text is the row label.
    /// </summary>
    private syvelinGui3dEveRowProController _baseItem = new syvelinGui3dEveRowProController();
    private syvelinIGui3dTextProController _powerText;
    private syvelinIGui3dTextProController _energyText;
    private syvelinIGui3dButtonProController _powerChart;
    private syvelinIGui3dButtonProController _energyChart;
    private syvelinIGui3dBarGraphProController _barGraph;
    /// <summary>
    /// Stores the flags last passed to setChartButtons; layout itself tests the buttons' isActive.
    /// </summary>
    private bool _isPowerChartVisible = true;
    private bool _isEnergyChartVisible = true;
    /// <summary>
    /// Called with no arguments when the bar graph is clicked while timer mode is off.
    /// </summary>
    private syvelinGui3dEveRowChildComponentProEvent _onClickComponentCallback;
    private syvelinGui3dEvePowerMeterProEvent _onPowerChartClick;
    private syvelinGui3dEvePowerMeterProEvent _onEnergyChartClick;
    /// <summary>
    /// While true, clicks on both chart buttons and on the bar graph are not forwarded to any
    /// event.
    /// </summary>
    private bool _isTimerMode = false;
    private bool _isDisable = false;
    private bool _isHide = false;
    private float _minValue = 0f;
    /// <summary>
    /// Pushed to the bar graph's max when set after onAwake; before that the graph is null and only
    /// this field changes.
    /// </summary>
    private float _maxValue = 1f;
    /// <summary>
    /// Set once at the end of onAwake to the z of oOffset, -0.001.
    /// </summary>
    private float _zHeight;

    #region Declaration
    public syvelinGui3dEveRowChildComponentProEvent onClickComponentCallback
    {
        get
        {
            return (_onClickComponentCallback);
        }
        set
        {
            _onClickComponentCallback = value;
        }
    }

    public syvelinGui3dEvePowerMeterProEvent onPowerChartClick
    {
        get
        {
            return (_onPowerChartClick);
        }
        set
        {
            _onPowerChartClick = value;
        }
    }

    public syvelinGui3dEvePowerMeterProEvent onEnergyChartClick
    {
        get
        {
            return (_onEnergyChartClick);
        }
        set
        {
            _onEnergyChartClick = value;
        }
    }

    public bool isArrowSubMenuVisible { get => _baseItem.isArrowSubMenuVisible; set => _baseItem.isArrowSubMenuVisible = value; }
    public bool isTimerMode { get => _isTimerMode; set => _isTimerMode = value; }
    /// <summary>
    /// Acts only on a real change: the flag is forwarded to the base row and the layout is rebuilt,
    /// so assigning the current value does nothing.
    /// </summary>
    public bool IsDisable
    {
        get => _isDisable;
        set
        {
            if (_isDisable != value)
            {
                _isDisable = value;
                _baseItem.IsDisable = value;
                update_presentation();
            }
        }
    }
    /// <summary>
    /// Same change-only rule as IsDisable: forwards to the base row, then rebuilds the layout.
    /// </summary>
    public bool IsHide
    {
        get => _isHide;
        set
        {
            if (_isHide != value)
            {
                _isHide = value;
                _baseItem.IsHide = value;
                update_presentation();
            }
        }
    }

    public float maxValue { get => _maxValue; set { _maxValue = value; if (_barGraph != null) { _barGraph.max = value; } } }
    public syvelinGui3dEveRowProController baseItemRow { get => _baseItem; }
    public syvelinIGui3dItem item { get => _baseItem.item; }
    public syvelinIGui3dMeshText text { get => _baseItem.text; }
    public float zHeight { get => _zHeight; }

    #endregion
    #region ISyvelinGuiController

    /// <summary>
    /// Rebuilds the whole layout on every call, not only when something changed.
    /// </summary>
    public void Update()
    {
        update_presentation();
    }

    /// <summary>
    /// The base row must wake first, because its item and text are read straight afterwards to
    /// attach the callbacks and create the children.
    /// </summary>
    public void onAwake(MonoBehaviour behaviour)
    {
        _baseItem.onAwake(behaviour);
        _baseItem.item.onScreenChangedCallback += onScreenChanged;
        _baseItem.item.onLayerChangedCallback += onLayerChanged;
        _baseItem.item.onSizeChangedCallback += onSizeChanged;
        _baseItem.item.onTransparencyCallback += onTransparencyChanged;

        // The label sits on the left; both value texts are anchored right later, so they share the
        // row without overlapping anchors.
        _baseItem.text.anchor = TextAnchor.MiddleLeft;
        _baseItem.item.mesh.textureSize = new Vector2(1.0f, 2.0f);
        // Only the z of this offset is used, and only to set zHeight.
        Vector3 oOffset = new Vector3(0.0f, 0.0f, -0.001f);
        
        // Buttons start with no text and no texture; setIcons supplies the image later.
        _powerChart = syvelin.Unity.Gui.System.CreateButton();
        _powerChart.item.name = "_powerChart";
        _powerChart.item.gameObject.transform.parent = _baseItem.item.transform;
        _powerChart.text.text = string.Empty;
        _powerChart.item.mesh.texture = null;
        _powerChart.onGfxStateCallback += delegate (syvelinIGui3dButtonProController a, syvelinGui3dButtonProController.EGfxState b)
        {
        };
        // Forwarded only when timer mode is off and a handler is assigned; otherwise the click is
        // dropped.
        _powerChart.onClickedCallback += delegate (syvelinIGui3dButtonProController a)
        {
            if ((!_isTimerMode && _onPowerChartClick != null))
            {
               _onPowerChartClick();
            }
        };

        _energyChart = syvelin.Unity.Gui.System.CreateButton();
        _energyChart.item.name = "_energyChart";
        _energyChart.item.gameObject.transform.parent = _baseItem.item.transform;
        _energyChart.text.text = string.Empty;
        _energyChart.item.mesh.texture = null;
        _energyChart.onGfxStateCallback += delegate (syvelinIGui3dButtonProController a, syvelinGui3dButtonProController.EGfxState b)
        {
        };
        _energyChart.onClickedCallback += delegate (syvelinIGui3dButtonProController a)
        {
        if ((!_isTimerMode && _onEnergyChartClick != null))
        {
            _onEnergyChartClick();
        }
        };

        // Value texts get a clear background mesh so only the glyphs show, in the skin's text
        // colour.
        _powerText = syvelin.Unity.Gui.System.CreateText();
        _powerText.item.name = "_powerText";
        _powerText.text.text = string.Empty;
        _powerText.item.mesh.color = Color.clear;
        _powerText.text.color = syvelinGui3dSystem.skin.textColor;
        _powerText.item.transform.parent = _baseItem.item.transform;
        _powerText.text.anchor = TextAnchor.MiddleRight;
        // The power text wraps with AddNewLineWithoutBreak, while the energy text below uses
        // Continue.
        _powerText.text.eOverflow = syvelinGui3dMeshText.EOverFlow.AddNewLineWithoutBreak;
        _powerText.text.text = string.Empty;
        _powerText.Update();

        _energyText = syvelin.Unity.Gui.System.CreateText();
        _energyText.item.name = "_energyText";
        _energyText.text.text = string.Empty;
        _energyText.item.mesh.color = Color.clear;
        _energyText.text.color = syvelinGui3dSystem.skin.textColor;
        _energyText.item.transform.parent = _baseItem.item.transform;
        _energyText.text.anchor = TextAnchor.MiddleRight;
        _energyText.text.eOverflow = syvelinGui3dMeshText.EOverFlow.Continue;
        _energyText.text.text = string.Empty;
        _energyText.Update();

        // The bar graph's clicks go to onClickComponentCallback under the same timer-mode rule as
        // the buttons.
        _barGraph = syvelin.Unity.Gui.System.CreateBarGraph();
        _barGraph.item.gameObject.transform.parent = _baseItem.item.transform;
        _barGraph.text.text = string.Empty;
        _barGraph.item.selectionCallbacks.onClickedCallback += delegate (syvelinSelectionManager.SelectionData oData)
        {
            if ((!_isTimerMode && _onClickComponentCallback != null))
            {
                _onClickComponentCallback();
            }
        };
        syvelinIGui3dMeshBarGraph graph = _barGraph.meshBarGraph;
        // Fifty circle elements laid out horizontally.
        graph.Rebuild(50, EBarGraphVisual.Circle, EBarGraphOrientation.Horizontal);
        graph.SetAlpha(0.1f, 1);
        // Colours and positions are passed as two six-entry arrays; positions rise from 0 to 1,
        // with 0.3 listed twice beside the green entries and 0.8 twice beside the yellow ones.
        Color[] colors = new Color[6]
        {
                Color.blue,
                Color.green,
                Color.green,
                Color.yellow,
                Color.yellow,
                Color.red
        };
        float[] datum = new float[6]
        {
                0f,
                0.3f,
                0.3f,
                0.8f,
                0.8f,
                1f
        };
        graph.SetColors(colors, datum, false);
        // Circles touch (no spacing). The 0.1 circle size is reused by the IconStyle layout as the
        // inset fraction when it computes oAdjust.
        graph.barCircleSpace = 0.0f;
        graph.barCircleSize = 0.1f;
        graph.Update();
        _barGraph.Update();

        _zHeight = oOffset.z;
    }

    /// <summary>
    /// Only the base row is torn down here; children are reached only through their parenting under
    /// its item.
    /// </summary>
    public void onDestroy()
    {
        _baseItem.onDestroy();
    }

    #endregion
    #region Private Methods

    private void onScreenChanged(float w, float h)
    {
        update_presentation();
    }

    /// <summary>
    /// The chained assignment evaluates right to left, so every child and the base item end up on
    /// oObj.layer.
    /// </summary>
    private void onLayerChanged(GameObject oObj, int previousLayer)
    {
        _powerText.item.layer = _energyText.item.layer = _powerChart.item.layer = _energyChart.item.layer = _barGraph.item.layer = _baseItem.item.layer = oObj.layer;
    }

    private void onSizeChanged(syvelinIGui3dItem oObj, Vector3 newSize, Vector3 previousSize)
    {
        update_presentation();
    }

    /// <summary>
    /// When disabled, children get (1 - transparency) * (1 - disableFactor). For example,
    /// transparency 0.2 and disableFactor 0.5 give 0.8 * 0.5 = 0.4. When enabled, the value is
    /// copied as is, and the base item is set too.
    /// </summary>
    private void onTransparencyChanged(float transparency)
    {
        
        if (_isDisable)
        {
            float c = (1.0f - transparency) * (1.0f - syvelin.Unity.Gui.System.skin.disableFactor);
            _powerText.item.transparency = _energyText.item.transparency = _powerChart.item.transparency = _energyChart.item.transparency = _barGraph.item.transparency = c;
        }
        else
        {
            float c = transparency;
            _powerText.item.transparency = _energyText.item.transparency = _powerChart.item.transparency = _energyChart.item.transparency = _barGraph.item.transparency = _baseItem.item.transparency = c;
        }
    }

    /// <summary>
    /// Lays out the children for one of three visual styles; any other style skips child layout and
    /// only refreshes the base row. The base item's current size is read fresh on each call, so
    /// resizes take effect at once.
    /// </summary>
    private void update_presentation()
    {
        switch (_baseItem.item.eVisualStyle)
        {
            // Chart buttons are squares half the row's shorter side. Power goes top-right and
            // energy bottom-right, with local y growing downward as negative values. For a 4x1 row
            // each button is 0.5x0.5, power sits at (3.5, 0) and energy at (3.5, -0.5).
            case syvelinGui3dItem.EVisualStyle.RowStyle:
                {
                    Vector3 oSize = _baseItem.item.size;
                    
                    //Chart Button Power
                    if (_baseItem.item.size.x > _baseItem.item.size.y)
                    {
                        _powerChart.item.size = new Vector3(_baseItem.item.size.y / 2, _baseItem.item.size.y / 2);
                        
                    }
                    else
                    {
                        _powerChart.item.size = new Vector3(_baseItem.item.size.x / 2, _baseItem.item.size.x / 2);
                    }
                    // The 0.75 mesh scale draws the icon smaller than the button's hit area.
                    _powerChart.item.mesh.scale = new Vector3(0.75f, 0.75f);
                    _powerChart.item.mesh.Update();
                    _powerChart.item.gameObject.transform.localPosition = new Vector3(oSize.x - _powerChart.item.size.x, 0.0f, -0.005f);
                    // Keeps the RGB set by setIcons but forces full opacity; IconStyle sets alpha
                    // 0.5 instead.
                    _powerChart.item.mesh.color = new Color(_powerChart.item.mesh.color.r, _powerChart.item.mesh.color.g, _powerChart.item.mesh.color.b, 1f);


                    //Chart Button Energy
                    if (_baseItem.item.size.x > _baseItem.item.size.y)
                    {
                        _energyChart.item.size = new Vector3(_baseItem.item.size.y / 2, _baseItem.item.size.y / 2);
                    }
                    else
                    {
                        _energyChart.item.size = new Vector3(_baseItem.item.size.x / 2, _baseItem.item.size.x / 2);
                    }
                    _energyChart.item.mesh.scale = new Vector3(0.75f, 0.75f);
                    _energyChart.item.mesh.Update();
                    _energyChart.item.gameObject.transform.localPosition = new Vector3(oSize.x - _energyChart.item.size.x, -(oSize.y - _energyChart.item.size.y), -0.005f);
                    _energyChart.item.mesh.color = new Color(_energyChart.item.mesh.color.r, _energyChart.item.mesh.color.g, _energyChart.item.mesh.color.b, 1f);


                    //PowerTxT
                    if (_powerChart.item.isActive == false)
                    {
                        _powerText.item.size = new Vector3((_baseItem.item.size.x / 2), _baseItem.item.size.y / 2);
                        _powerText.item.transform.localPosition = new Vector3(_baseItem.item.size.x - _powerText.item.size.x, 0.0f, -0.001f);
                        // With no button to its right, the text is shifted left by a third of
                        // msUtility.CalculateHeightRow(0) so it keeps a margin from the row edge.
                        _powerText.text.offset = new Vector3(-msUtility.CalculateHeightRow(0.0f) / 3, 0.0f);
                        _powerText.text.Update();
                    }
                    else
                    {
                        _powerText.item.size = new Vector3((_baseItem.item.size.x / 2) - _powerChart.item.size.x, _baseItem.item.size.y / 2);
                        _powerText.item.transform.localPosition = new Vector3(_baseItem.item.size.x - _powerText.item.size.x - _powerChart.item.size.x, 0.0f, -0.001f);
                        _powerText.text.offset = new Vector3(0.0f, 0.0f);
                        _powerText.text.Update();
                    }
                    // The container size and font are taken from the item size just computed, so
                    // they must follow the size assignment above.
                    _powerText.text.containerSize = _powerText.item.size;
                    _powerText.text.fontSize = msUtility.CalculateFontSize(_powerText.item.size, msUtility.EFontSize.large, 1.0f);
                    _powerText.text.anchor = TextAnchor.MiddleRight;
                    _powerText.text.overflow = false;
                    _powerText.text.Update();

                    //EnergyTxT
                    if (_energyChart.item.isActive == false)
                    {
                        _energyText.item.size = new Vector3((_baseItem.item.size.x / 2), _baseItem.item.size.y / 2);
                        _energyText.item.transform.localPosition = new Vector3(_baseItem.item.size.x - _energyText.item.size.x, -(_baseItem.item.size.y - _energyText.item.size.y), -0.001f);
                        _energyText.text.offset = new Vector3(-msUtility.CalculateHeightRow(0.0f) / 3, 0.0f);
                        _energyText.text.Update();
                    }
                    else
                    {
                        _energyText.item.size = new Vector3((_baseItem.item.size.x / 2) - _energyChart.item.size.x, _baseItem.item.size.y / 2);
                        _energyText.item.transform.localPosition = new Vector3(_baseItem.item.size.x - _energyText.item.size.x- _energyChart.item.size.x, -(_baseItem.item.size.y - _energyText.item.size.y), -0.001f);
                        _energyText.text.offset = new Vector3(0.0f, 0.0f);
                        _energyText.text.Update();
                    }
                    _energyText.text.containerSize = _energyText.item.size;
                    _energyText.text.fontSize = msUtility.CalculateFontSize(_energyText.item.size, msUtility.EFontSize.large, 1f);
                    _energyText.text.anchor = TextAnchor.MiddleRight;
                    _energyText.text.overflow = false;
                    _energyText.text.Update();

                    //BarGraph
                    _barGraph.item.size = _baseItem.item.size;
                    _barGraph.item.transform.localPosition = new Vector3((_baseItem.item.size.x - _barGraph.item.size.x) / 2, -(_baseItem.item.size.y - _barGraph.item.size.y) / 2, -0.001f);
                    _barGraph.item.isActive = false;

                    // The label's left offset, the power text width and the power button width are
                    // passed with the row width. The result becomes the base row's overflowScale
                    // before its label is refreshed, so it must run after the widths above are
                    // final.
                    List<float> oWidth = new List<float>();
                    oWidth.Add(_baseItem.text.offset.x);
                    oWidth.Add(_powerText.item.size.x);
                    oWidth.Add(_powerChart.item.size.x);
                    _baseItem.overflowScale = msUtility.TextOverFlowScale(oWidth, _baseItem.item.size.x);
                    _baseItem.text.Update();
                    break;
                }
            // The graph is shown at 90% scale and centred. For a 2x2 row its visual size is 1.8,
            // so it sits at ((2 - 1.8) / 2, -(2 - 1.8) / 2) = (0.1, -0.1).
            case syvelinGui3dItem.EVisualStyle.IconStyle:
                {
                    Vector3 oSize = _baseItem.item.size;

                    //BarGraph
                    _barGraph.item.isActive =true;
                    _barGraph.item.size = new Vector3(_baseItem.item.size.x, _baseItem.item.size.y);
                    _barGraph.item.transform.localScale = new Vector3(0.9f, 0.9f);
                    _barGraph.item.transform.localPosition = new Vector3((_baseItem.item.size.x - _barGraph.item.size.x * _barGraph.item.transform.localScale.x) / 2, -(_baseItem.item.size.y - _barGraph.item.size.y * _barGraph.item.transform.localScale.y) / 2, -0.001f);

                    // oSizeGraph is the graph's drawn size (1.8x1.8 in the 2x2 example). oAdjust
                    // is that size times barCircleSize, so 0.18 per axis, keeping the texts clear
                    // of the circle ring.
                    Vector2 oSizeGraph = new Vector2(_barGraph.item.size.x * _barGraph.item.transform.localScale.x, _barGraph.item.size.y * _barGraph.item.transform.localScale.y);
                    Vector2 oAdjust = new Vector2(_barGraph.item.size.x * _barGraph.item.transform.localScale.x * _barGraph.meshBarGraph.barCircleSize, _barGraph.item.size.y * _barGraph.item.transform.localScale.y * _barGraph.meshBarGraph.barCircleSize);

                    //Chart Button Power
                    if (_baseItem.item.size.x > _baseItem.item.size.y)
                    {
                        _powerChart.item.size = new Vector3(_baseItem.item.size.y * 0.25f, _baseItem.item.size.y * 0.25f);
                    }
                    else
                    {
                        _powerChart.item.size = new Vector3(_baseItem.item.size.x * 0.25f, _baseItem.item.size.x * 0.25f);
                    }
                    _powerChart.item.gameObject.transform.localPosition = new Vector3((oSize.x / 2) - _powerChart.item.size.y,- (oSize.y - _powerChart.item.size.y), -0.005f);
                    _powerChart.item.mesh.color = new Color(_powerChart.item.mesh.color.r, _powerChart.item.mesh.color.g, _powerChart.item.mesh.color.b, 0.5f);

                    //Chart Button Energy
                    if (_baseItem.item.size.x > _baseItem.item.size.y)
                    {
                        _energyChart.item.size = new Vector3(_baseItem.item.size.y * 0.25f, _baseItem.item.size.y * 0.25f);
                    }
                    else
                    {
                        _energyChart.item.size = new Vector3(_baseItem.item.size.x * 0.25f, _baseItem.item.size.x * 0.25f);
                    }
                    _energyChart.item.gameObject.transform.localPosition = new Vector3((oSize.x / 2), -(oSize.y - _energyChart.item.size.y), -0.005f);
                    _energyChart.item.mesh.color = new Color(_energyChart.item.mesh.color.r, _energyChart.item.mesh.color.g, _energyChart.item.mesh.color.b, 0.5f);

                    //Text 
                    _powerText.item.size = new Vector3(oSizeGraph.x - oAdjust.x, (oSizeGraph.y - oAdjust.y - _powerChart.item.size.y / 2) * 0.5f);
                    _powerText.item.transform.localPosition = new Vector3(_barGraph.item.transform.localPosition.x + oAdjust.x / 2, _barGraph.item.transform.localPosition.y - oAdjust.y / 2, -0.001f);
                    _powerText.text.fontSize = msUtility.CalculateFontSize(_powerText.item.size, msUtility.EFontSize.medium, 1.5f);
                    _powerText.text.anchor = TextAnchor.LowerCenter;
                    _powerText.text.offset = new Vector3(0.0f, 0.0f);
                    _powerText.text.overflow = true;
                    _powerText.text.Update();

                    _energyText.item.size = new Vector3(oSizeGraph.x - oAdjust.x, (oSizeGraph.y - oAdjust.y - _energyChart.item.size.y / 2) * 0.5f);
                    // Stacked directly under the power text: y = -0.19 - 0.685 = -0.875 in the 2x2
                    // example, with a smaller font.
                    _energyText.item.transform.localPosition = new Vector3(_powerText.item.transform.localPosition.x, _powerText.item.transform.localPosition.y - _powerText.item.size.y, -0.001f);
                    _energyText.text.fontSize = msUtility.CalculateFontSize(_energyText.item.size, msUtility.EFontSize.small, 1.5f);
                    _energyText.text.anchor = TextAnchor.MiddleCenter;
                    _energyText.text.offset = new Vector3(0.0f, 0.0f);
                    _energyText.text.overflow = true;

                    break;
                }
            // Lays out exactly like RowStyle. The two blocks are separate copies, so a change to
            // one must be repeated in the other to keep both styles matching.
            case syvelinGui3dItem.EVisualStyle.SummaryStyle:
                {
                    Vector3 oSize = _baseItem.item.size;

                    //Chart Button Power
                    if (_baseItem.item.size.x > _baseItem.item.size.y)
                    {
                        _powerChart.item.size = new Vector3(_baseItem.item.size.y / 2, _baseItem.item.size.y / 2);

                    }
                    else
                    {
                        _powerChart.item.size = new Vector3(_baseItem.item.size.x / 2, _baseItem.item.size.x / 2);
                    }
                    _powerChart.item.mesh.scale = new Vector3(0.75f, 0.75f);
                    _powerChart.item.mesh.Update();
                    _powerChart.item.gameObject.transform.localPosition = new Vector3(oSize.x - _powerChart.item.size.x, 0.0f, -0.005f);
                    _powerChart.item.mesh.color = new Color(_powerChart.item.mesh.color.r, _powerChart.item.mesh.color.g, _powerChart.item.mesh.color.b, 1f);


                    //Chart Button Energy
                    if (_baseItem.item.size.x > _baseItem.item.size.y)
                    {
                        _energyChart.item.size = new Vector3(_baseItem.item.size.y / 2, _baseItem.item.size.y / 2);
                    }
                    else
                    {
                        _energyChart.item.size = new Vector3(_baseItem.item.size.x / 2, _baseItem.item.size.x / 2);
                    }
                    _energyChart.item.mesh.scale = new Vector3(0.75f, 0.75f);
                    _energyChart.item.mesh.Update();
                    _energyChart.item.gameObject.transform.localPosition = new Vector3(oSize.x - _energyChart.item.size.x, -(oSize.y - _energyChart.item.size.y), -0.005f);
                    _energyChart.item.mesh.color = new Color(_energyChart.item.mesh.color.r, _energyChart.item.mesh.color.g, _energyChart.item.mesh.color.b, 1f);


                    //PowerTxT
                    if (_powerChart.item.isActive == false)
                    {
                        _powerText.item.size = new Vector3((_baseItem.item.size.x / 2), _baseItem.item.size.y / 2);
                        _powerText.item.transform.localPosition = new Vector3(_baseItem.item.size.x - _powerText.item.size.x, 0.0f, -0.001f);
                        _powerText.text.offset = new Vector3(-msUtility.CalculateHeightRow(0.0f) / 3, 0.0f);
                        _powerText.text.Update();
                    }
                    else
                    {
                        _powerText.item.size = new Vector3((_baseItem.item.size.x / 2) - _powerChart.item.size.x, _baseItem.item.size.y / 2);
                        _powerText.item.transform.localPosition = new Vector3(_baseItem.item.size.x - _powerText.item.size.x - _powerChart.item.size.x, 0.0f, -0.001f);
                        _powerText.text.offset = new Vector3(0.0f, 0.0f);
                        _powerText.text.Update();
                    }
                    _powerText.text.containerSize = _powerText.item.size;
                    _powerText.text.fontSize = msUtility.CalculateFontSize(_powerText.item.size, msUtility.EFontSize.large, 1.0f);
                    _powerText.text.anchor = TextAnchor.MiddleRight;
                    _powerText.text.overflow = false;
                    _powerText.text.Update();

                    //EnergyTxT
                    if (_energyChart.item.isActive == false)
                    {
                        _energyText.item.size = new Vector3((_baseItem.item.size.x / 2), _baseItem.item.size.y / 2);
                        _energyText.item.transform.localPosition = new Vector3(_baseItem.item.size.x - _energyText.item.size.x, -(_baseItem.item.size.y - _energyText.item.size.y), -0.001f);
                        _energyText.text.offset = new Vector3(-msUtility.CalculateHeightRow(0.0f) / 3, 0.0f);
                        _energyText.text.Update();
                    }
                    else
                    {
                        _energyText.item.size = new Vector3((_baseItem.item.size.x / 2) - _energyChart.item.size.x, _baseItem.item.size.y / 2);
                        _energyText.item.transform.localPosition = new Vector3(_baseItem.item.size.x - _energyText.item.size.x- _energyChart.item.size.x, -(_baseItem.item.size.y - _energyText.item.size.y), -0.001f);
                        _energyText.text.offset = new Vector3(0.0f, 0.0f);
                        _energyText.text.Update();
                    }
                    _energyText.text.containerSize = _energyText.item.size;
                    _energyText.text.fontSize = msUtility.CalculateFontSize(_energyText.item.size, msUtility.EFontSize.large, 1f);
                    _energyText.text.anchor = TextAnchor.MiddleRight;
                    _energyText.text.overflow = false;
                    _energyText.text.Update();

                    //BarGraph
                    _barGraph.item.size = _baseItem.item.size;
                    _barGraph.item.transform.localPosition = new Vector3((_baseItem.item.size.x - _barGraph.item.size.x) / 2, -(_baseItem.item.size.y - _barGraph.item.size.y) / 2, -0.001f);
                    _barGraph.item.isActive = false;

                    List<float> oWidth = new List<float>();
                    oWidth.Add(_baseItem.text.offset.x);
                    oWidth.Add(_powerText.item.size.x);
                    oWidth.Add(_powerChart.item.size.x);
                    _baseItem.overflowScale = msUtility.TextOverFlowScale(oWidth, _baseItem.item.size.x);
                    _baseItem.text.Update();
                    break;
                }
        }

        _baseItem.item.eVisualStyle = item.eVisualStyle;
        // The base row is refreshed after the children in every style, including styles with no
        // case above.
        _baseItem.Update();
    }

    #endregion
    #region Public Methods

    /// <summary>
    /// Both models must be non-null and onAwake must have run, as the buttons are used without
    /// checks. The alpha from IconTextureColor lasts only until the next layout, which forces 1 or
    /// 0.5.
    /// </summary>
    public void setIcons(IconModel energyIcon,IconModel powerIcon)
    {
       
            _energyChart.item.mesh.texture = energyIcon.Icon;
            _energyChart.item.mesh.textureSize = energyIcon.IconTextureSize;
            _energyChart.item.mesh.textureOffset = energyIcon.IconTextureOffset;
            _energyChart.item.mesh.color = energyIcon.IconTextureColor;

            //powerChart
            _powerChart.item.mesh.texture = powerIcon.Icon;
            _powerChart.item.mesh.textureSize = powerIcon.IconTextureSize;
            _powerChart.item.mesh.textureOffset = powerIcon.IconTextureOffset;
            _powerChart.item.mesh.color = powerIcon.IconTextureColor;
        
    }


    /// <summary>
    /// Ignored before onAwake. Only the text mesh is refreshed; sizes and positions wait for the
    /// next update_presentation.
    /// </summary>
    public void setEnergyValue(string text)
    {
        if (_energyText != null)
        {
            _energyText.text.text = text;
            _energyText.text.Update();
        }
    }

    /// <summary>
    /// Ignored before onAwake; like setEnergyValue, it refreshes only the text and not the layout.
    /// </summary>
    public void setPowerValue(string text)
    {
        if (_powerText != null)
        {
           
                _powerText.text.text = text;
                _powerText.text.Update();
            

        }
    }
    /// <summary>
    /// This overload drives the bar graph's value, not the power text; before onAwake it is
    /// ignored.
    /// </summary>
    public void setPowerValue(float value)
    {
        if (_barGraph != null)
        {
            _barGraph.value = value;
        }
    }

    /// <summary>
    /// Shows or hides the buttons, then rebuilds the layout. In Row and Summary style a hidden
    /// button lets its value text widen into the freed space.
    /// </summary>
    public void setChartButtons(bool isPowerButtonVisible, bool isEnergyButtonVisible)
    {
        _isPowerChartVisible = isPowerButtonVisible;
        _isEnergyChartVisible = isEnergyButtonVisible;
        if (_powerChart != null)
        {
            _powerChart.item.isActive = isPowerButtonVisible;
        }
        if (_energyChart != null)
        {
            _energyChart.item.isActive = isEnergyButtonVisible;
        }
        update_presentation();
    }
    #endregion
}
