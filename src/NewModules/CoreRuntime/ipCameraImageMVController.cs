using static syvelin.Eden.SceneGraph;
using syvelin.Unity;

// Joins an IPCameraImage node and its camera widget: the still image at the node's address (gui/imagepath),
// fetched again each refresh through MediaStreamManager, shows on the widget; it stops when the row goes.
public class ipCameraImageMVController : ipCameraMVController
{
    public ipCameraImageMVController(IPCameraImage ipCameraNode, syvelin.Eden.IEveClientController eve, syvelinIGui3dEveIPCameraProController ipCameraGfx, ResourcesManager m_resources, msSceneController msSceneController = null)
        : base(ipCameraNode, eve, ipCameraGfx, msSceneController)
    {
    }

    public new IPCameraImage IPCameraNode { get { return _ipCameraNode as IPCameraImage; } }

    protected override void startStream()
    {
        IPCameraImage image = (IPCameraImage)_ipCameraNode;
        if (string.IsNullOrEmpty(image.url))
        {
            return;
        }
        _streamUrl = image.url;
        _ipCameraGfx.ShowLoader();
        MediaStreamManager.AddStreaming(_streamUrl, _ipCameraGfx);
    }
}
