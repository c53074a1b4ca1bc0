/*
 * Binds a scene-graph Image node to a 3D image control. The constructor gets a texture for the
 * node's image data from the resources manager, keyed by the image id. It turns on letterboxing,
 * applies the node's color as a tint, and mirrors hide/disable through the node's GUI-behaviour
 * callback. Destroy has the resources manager remove the texture shown by the control, then clears
 * the references.
 */
using static syvelin.Eden.SceneGraph;
using syvelin.Eden;
using syvelin.Unity;
using syvelin.Unity.Gui;

class imageMVController : IBaseMVController
{
    private syvelin.Eden.SceneGraph.Image _imageNode;
    private IEveClientController _eve;
    private syvelinIGui3dEveImageProController _imageGfx;
	private msSceneController _msSceneController;
	private ResourcesManager _m_resources;
    public imageMVController(syvelin.Eden.SceneGraph.Image imageNode, IEveClientController eve, syvelinIGui3dEveImageProController imageGfx, ResourcesManager m_resources,msSceneController msSceneController = null)
    {
        _imageNode = imageNode;
        _eve = eve;
        _imageGfx = imageGfx;
		_msSceneController = msSceneController;
		_m_resources = m_resources;
        // When both control and node are present, m_resources and _imageNode.image must be
        // non-null, since they are used directly here.
        if (_imageGfx != null && _imageNode != null)
		{
			_imageGfx.letterBox = true;
            // The image id is passed along with the data, so the resources manager can look the
            // texture up by that id.
            _imageGfx.image = m_resources.GetOrCreateTexture2D(_imageNode.image.id,_imageNode.image.data);
            var color  = _imageNode.GetColor();
            // The cast turns byte channels into 0–1 floats; for example, a channel of 255 becomes
            // 1.0 and 51 becomes 0.2.
            _imageGfx.imageColor = (UnityEngine.Color)new UnityEngine.Color32 (color.r,color.g,color.b,color.a);
            _imageNode.onGuiBehaviourChangeCallback += onGuiBehaviourChangeCallback;
            // Runs after subscribing, so the starting hide/disable state reaches the control
            // through the callback.
            _imageNode.ComputeGuiBehaviour();
        }
    }

    public syvelin.Eden.SceneGraph.Image ImageNode
    {
        get
        {
            return _imageNode;
        }
    }
    public IEveClientController Eve
    {
        get
        {
            return _eve;
        }
    }

    public syvelinIGui3dEveImageProController ImageGfx
    {
        get
        {
            return _imageGfx;
        }
    }

    public syvelinIGui3dBaseController baseGfx
    {
        get
        {
            return _imageGfx;
        }
    }

    public string referenceID
    {
        get
        {
            if (_imageNode != null)
                return _imageNode.reference;
            // Fallback when the node is null, as it is after Destroy.
            return "-1";
        }
    }

    public Base nodeBase
    {
        get
        {
            return _imageNode;
        }
    }

    void onGuiBehaviourChangeCallback(syvelin.Eden.SceneGraph.Base sender)
    {
        if (_imageGfx != null)
        {
            _imageGfx.IsHide = sender.isHide;
            _imageGfx.IsDisable = sender.isDisable;
        }
    }

    public void Destroy()
    {
        if (_imageNode != null)
        {
			// Assigning null clears every value-change handler on the node, not just one.
			_imageNode.onValueChangeCallback = null;
        }
		if (_m_resources != null && _imageGfx != null) {
			// The key is looked up from the texture currently on the control, and that texture is
			// then destroyed through the manager.
			_m_resources.DestoryTexture2D (_m_resources.GetTexture2DKey (_imageGfx.image));
		}
        _eve = null;
        _imageNode = null;
        _imageGfx = null;

    }

    public void UpdatePresentation()
    {
        if (_imageGfx != null)
        {
            _imageGfx.Update();
        }
    }
}
