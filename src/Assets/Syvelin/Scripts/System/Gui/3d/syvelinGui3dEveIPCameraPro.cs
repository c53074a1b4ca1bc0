/*
 * Unity component that builds one IP camera controller with itself, hands it this behaviour on
 * Awake so it can create its child meshes, and tells it to tear down on OnDestroy; other code
 * reaches the camera through syvelinController.
 */
using UnityEngine;

public class syvelinGui3dEveIPCameraPro : MonoBehaviour
{
    #region Instance variables

    private syvelinGui3dEveIPCameraProController _controller = new syvelinGui3dEveIPCameraProController();

    #endregion Instance variables

    #region Constructors

    /// <summary>
    /// Empty syvelinGui3dEveIPCameraPro constructor.
    /// </summary>
    public syvelinGui3dEveIPCameraPro()
    {
    }

    #endregion Constructors

    #region Public properties

    /// <summary>
    /// Interface for conexion with syvelin API.
    /// </summary>
    public syvelinIGui3dEveIPCameraProController syvelinController
    {
        get { return _controller; }
    }

    #endregion Public properties

    #region Private functions

    void Awake()
    {
        // Turns off IMGUI layout for this behaviour before the controller builds its children.
        useGUILayout = false;
        _controller.onAwake(this);
    }

    void OnDestroy()
    {
        _controller.onDestroy();
    }

    #endregion Private functions
}
