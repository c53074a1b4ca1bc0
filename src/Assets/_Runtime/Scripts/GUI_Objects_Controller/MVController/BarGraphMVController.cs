/*
 * Binds a bar-graph scene-graph node to its 3D GUI row and keeps the two in step. The constructor
 * copies min, max, value and formatted text to the graphic and maps the node's integer mode and
 * direction onto the visual enums. It then builds the mesh and subscribes to the node's value and
 * GUI-behaviour events, the static edit-mode event and the graphic's click event. Value changes
 * from the model are passed to the client controller, while changes from Eve refresh the graphic.
 * Destroy must be called to unsubscribe, because the static msUtility event keeps this instance
 * reachable.
 */
using UnityEngine;

public class barGraphMVController : IBaseMVController
{
    syvelin.Eden.SceneGraph.BarGraph _barGraphNode;
    syvelin.Eden.IEveClientController _eve;
    syvelinIGui3dEveRowBarGraphProController _barGraphGfx;
    syvelin.Eden.SceneWeekTimerCollection timers;
    msSceneController _msSceneController;

    public barGraphMVController(syvelin.Eden.SceneGraph.BarGraph barGraphNode, syvelin.Eden.IEveClientController eve, syvelinIGui3dEveRowBarGraphProController barGraphGfx, msSceneController msSceneController = null)
    {
        _barGraphNode = barGraphNode;
        _eve = eve;
        _barGraphGfx = barGraphGfx;
        _msSceneController = msSceneController;

        // Applies the current edit mode at once, because the subscription only reacts to later
        // changes; onChangeEditMode checks for a null graphic itself, so this is done even before
        // the null check below.
        onChangeEditMode(msUtility.editMode);
        msUtility.onChangeEditMode += onChangeEditMode;

        if (_barGraphNode != null && _barGraphGfx != null)
        {
            if (_barGraphNode.scene.isGuiMapStyle)
            {

                // Map-style scenes draw the row without a background; other scenes keep the
                // graphic's own setting.
                _barGraphGfx.baseItemRow.withoutBackground = true;
            }
            barGraphGfx.baseItemRow.boldText = _barGraphNode.boldText;
            _barGraphNode.onGuiBehaviourChangeCallback += onGuiBehaviourChangeCallback;
            _barGraphGfx.baseItemRow.overflowScale = new Vector3(0.8f, 1f);
            // Called once directly so the hide and disable flags match the node before any change
            // event arrives.
            onGuiBehaviourChangeCallback(_barGraphNode);

            _barGraphGfx.min = _barGraphNode.min;
            _barGraphGfx.max = _barGraphNode.max;
            _barGraphGfx.value = _barGraphNode.value;
            // The shown text is the raw value string run through the node's own text format.
            _barGraphGfx.SetTextValue(
                msUtility.AsTextFormatString(
                    _barGraphNode.value.ToString(),
                    msUtility.AsMSTextFormat(_barGraphNode.data.TextFormat)
                )
            );

            // Starts at Square, so a mode that matches no listed case stays Square; for example, a
            // mode equal to (int)EMode.Circle gives Circle.
            var _barGraphVisual = EBarGraphVisual.Square;
            switch (_barGraphNode.mode)
            {
                case (int)syvelin.Eden.SceneGraph.BarGraph.EMode.Square: _barGraphVisual = EBarGraphVisual.Square; break;
                case (int)syvelin.Eden.SceneGraph.BarGraph.EMode.SquareIncrease: _barGraphVisual = EBarGraphVisual.SquareIncrease; break;
                case (int)syvelin.Eden.SceneGraph.BarGraph.EMode.SquareDecrease: _barGraphVisual = EBarGraphVisual.SquareDecrease; break;
                case (int)syvelin.Eden.SceneGraph.BarGraph.EMode.Circle: _barGraphVisual = EBarGraphVisual.Circle; break;
            }

            // Starts at Horizontal, so an unknown direction value draws horizontally.
            var _barGraphDirection = EBarGraphOrientation.Horizontal;
            switch (_barGraphNode.direction)
            {
                case (int)syvelin.Eden.SceneGraph.BarGraph.EDirection.Horizontal: _barGraphDirection = EBarGraphOrientation.Horizontal; break;
                case (int)syvelin.Eden.SceneGraph.BarGraph.EDirection.Vertical: _barGraphDirection = EBarGraphOrientation.Vertical; break;
            }

            // Only map-style scenes keep a vertical direction; in every other scene this overrides
            // the switch above and forces Horizontal.
            if (!_barGraphNode.scene.isGuiMapStyle)
            {
                _barGraphDirection = EBarGraphOrientation.Horizontal;
            }

            // A fixed colour ramp from low to high is used for every bar graph; the node supplies
            // none.
            Color32 _lowColor = Color.blue;
            Color32 _midLowColor = Color.green;
            Color32 _midHighColor = Color.yellow;
            Color32 _highColor = Color.red;

            _barGraphGfx.SetMeshBarGraph(_barGraphVisual, _barGraphDirection, _barGraphNode.bars, _lowColor, _midLowColor, _midHighColor, _highColor);

            _barGraphGfx.baseItemRow.isTimed = _barGraphNode.isTimed;

            _barGraphGfx.onClickComponentCallback += onBuildOptions;

            // Subscribed last, after the graphic holds the initial value, so later changes update
            // a graphic that is already set up.
            _barGraphNode.onValueChangeCallback += onValueChangeCallback;

        }
    }

    public syvelin.Eden.SceneGraph.BarGraph SwitchNode { get { return _barGraphNode; } }
    public syvelin.Eden.IEveClientController Eve { get { return _eve; } }
    public syvelinIGui3dEveRowBarGraphProController SwitchGfx { get { return _barGraphGfx; } }

    public syvelinIGui3dBaseController baseGfx { get { return _barGraphGfx; } }

    public string referenceID
    {
        get
        {
            if (_barGraphNode != null)
            {
                return _barGraphNode.reference;
            }
            // "-1" stands in for the reference once the node is cleared, for example after
            // Destroy.
            return "-1";
        }
    }

    public syvelin.Eden.SceneGraph.Base nodeBase { get { return _barGraphNode; } }

    /// <summary>
    /// Unsubscribes from the static event first, and from the node's events only while a node is
    /// still held. Nulling the fields afterwards makes isValid fail, so any late value-change call
    /// is ignored.
    /// </summary>
    public void Destroy()
    {
        msUtility.onChangeEditMode -= onChangeEditMode;
        if (_barGraphNode != null)
        {

            _barGraphNode.onValueChangeCallback -= onValueChangeCallback;
            _barGraphNode.onGuiBehaviourChangeCallback -= onGuiBehaviourChangeCallback;
        }

        _eve = null;
        _barGraphNode = null;
        _barGraphGfx = null;
    }

    public void UpdatePresentation()
    {
        if (_barGraphGfx != null)
        {
            _barGraphGfx.Update();
        }
    }

    void onGuiBehaviourChangeCallback(syvelin.Eden.SceneGraph.Base sender)
    {
        _barGraphGfx.isHide = sender.isHide;
        _barGraphGfx.isDisable = sender.isDisable;

    }

    /// <summary>
    /// Routes by the change's origin. Model changes forward the sender to the client controller.
    /// Eve changes copy the sender's value into the graphic, and the text is formatted with the
    /// held node's format. Any other origin does nothing.
    /// </summary>
    void onValueChangeCallback(syvelin.Eden.SceneGraph.Base sender, syvelin.Eden.SceneGraph.EChanger eChanger)
    {
        if (!isValid())
        {
            return;
        }

        var node = sender as syvelin.Eden.SceneGraph.BarGraph;

        switch (eChanger)
        {
            case syvelin.Eden.SceneGraph.EChanger.Model:
                _eve.DispatchNodeValue(sender);
                break;

            case syvelin.Eden.SceneGraph.EChanger.Eve:
                if (_barGraphGfx != null)
                {
                    _barGraphGfx.value = node.value;
                    _barGraphGfx.SetTextValue(
                        msUtility.AsTextFormatString(
                            node.value.ToString(),
                            msUtility.AsMSTextFormat(_barGraphNode.data.TextFormat)
                        )
                    );
                }
                break;
        }
    }

    void onChangeEditMode(EEditMode mode)
    {

        // Info, Normal and Recording clear timer mode, while Timer, EditUI, ForceTimer, Favorites
        // and TimerCalendar set it. Any other mode leaves the flag as it was.
        switch (mode)
        {
            case EEditMode.Info:
                if (_barGraphGfx != null)
                {
                    _barGraphGfx.isTimerMode = false;
                }
                break;
            case EEditMode.Normal:
                if (_barGraphGfx != null)
                {
                    _barGraphGfx.isTimerMode = false;
                }
                break;
            case EEditMode.Recording:
                if (_barGraphGfx != null)
                {
                    _barGraphGfx.isTimerMode = false;
                }
                break;
            case EEditMode.Timer:
            case EEditMode.EditUI:
            case EEditMode.ForceTimer:
            case EEditMode.Favorites:
            case EEditMode.TimerCalendar:
                if (_barGraphGfx != null)
                {
                    _barGraphGfx.isTimerMode = true;
                }
                break;
        }
    }

    /// <summary>
    /// All three references must be set; Destroy clears them, so this is false after teardown.
    /// </summary>
    bool isValid()
    {
        return _barGraphNode != null && _eve != null && _barGraphGfx != null;
    }

    void onBuildOptions()
    {

        // Only EditUI acts on a click; Timer and all other modes ignore it.
        switch (msUtility.editMode)
        {
            case EEditMode.Timer:
                break;
            case EEditMode.EditUI:
                editUIMVController editUIMV = new editUIMVController(_barGraphNode, _barGraphGfx, true);

                // Remove detaches the node from its parent, then refreshes the current scene node
                // when a scene controller was supplied.
                editUIMV.onRemoveClicked = _sender =>
                {
                    _barGraphNode.parent.RemoveChild(_barGraphNode);
                    if (_msSceneController != null)
                    {
                        _msSceneController.RefreshCurrentNode();
                    }
                };
                break;
        }
    }
}
