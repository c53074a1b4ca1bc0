/*
 * Declares private instance fields for scene-graph node references, GUI graphics controllers, a
 * resources manager and a scene controller, none initialised here.
 */
using UnityEngine;

public partial class remoteControlMVController : IBaseMVController
{
    syvelin.Eden.SceneGraph.RemoteControl _remoteNode;
    syvelin.Eden.IEveClientController _eve;
    syvelinIGui3dEveRowRemoteControlProController _remoteRowGfx;
    syvelinIGui3dEveRemoteControlProController _remotePopUpGfx;
    syvelinIGui3dEvePopUpProController _popUpGfx;
    syvelin.Eden.SceneGraph.Base _baseNode;
    /// <summary>
    /// Defaults to false until assigned.
    /// </summary>
    bool rowBkgColorA;
    syvelin.Eden.SceneGraph.Icon tmpIcon;

    syvelin.Unity.ResourcesManager _m_resources;
    msSceneController _msSceneController;
}
