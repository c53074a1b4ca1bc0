/*
 * Defines a camera view. setImage pushes a frame in, and cameraTexture exposes a frame.
 * ShowLoader, HideLoader, ShowError and HideError toggle the loading and error overlays, and
 * errorOnLoadCamera reports a load error.
 */
using UnityEngine;

public delegate void syvelinGui3dEveIPCameraProControllerEvent(syvelinIGui3dEveIPCameraProController sender);

public interface syvelinIGui3dEveIPCameraProController : syvelinIGui3dBaseController
{
    bool loaderIsHide { get; set; }
    bool isInteractive { get; set; }
    /// <summary>
    /// cameraTexture has no setter, so within this contract the frame changes only through
    /// setImage.
    /// </summary>
    Texture2D cameraTexture { get; }
    syvelinGui3dEveIPCameraProControllerEvent onDestroyCamera { get; set; }
    syvelinGui3dEveIPCameraProControllerEvent onClickCamera { get; set; }
    syvelinGui3dEveRowChildComponentProEvent onClickComponentCallback { get; set; }
    bool errorOnLoadCamera { get; }
    bool IsHide { get; set; }
    bool IsDisable { get; set; }
    bool isTimerMode { get; set; }
    string label { get; set; }
    syvelinIGui3dItem letterBoxImage { get; }
    void setImage(Texture2D texture);
    void ShowLoader();
    void HideLoader();
    void HideError();
    void ShowError();
    void setIcon(IconModel icon);
}
