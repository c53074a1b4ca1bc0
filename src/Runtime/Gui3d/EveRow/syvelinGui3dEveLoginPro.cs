using UnityEngine;

// Hosts the login page: it fills the app's screen and follows its changes.
public class syvelinGui3dEveLoginPro : MonoBehaviour
{
    // PRIVATE MEMBERS
    //
    syvelinGui3dEveLoginProController _controller = new syvelinGui3dEveLoginProController();
    //
    // ENDOF "PRIVATE MEMBERS"

    // PUBLIC FUNCTIONS
    //
    public syvelinIGui3dEveLoginProController syvelinController
    {
        get { return _controller; }
    }

    void Awake()
    {
        useGUILayout = false;
        _controller.onAwake(this);
        _controller.item.onScreenChangedCallback += (float w, float h) => fill_screen();
        fill_screen();
    }

    void OnDestroy()
    {
        _controller.onDestroy();
    }
    //
    // ENDOF "PUBLIC FUNCTIONS"

    void fill_screen()
    {
        _controller.item.size = new Vector3(msScreen.AppWidth, msScreen.AppHeight);
        _controller.item.AlignToScreen(msScreen.AlignmentMode);
    }
}
