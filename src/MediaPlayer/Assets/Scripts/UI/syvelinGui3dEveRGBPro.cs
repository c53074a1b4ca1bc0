/*
 * Hosts a controller on a Unity component. Awake turns off the OnGUI layout pass and hands the
 * component to the controller, and OnDestroy releases it.
 */
using UnityEngine;

public class syvelinGui3dEveRGBPro : MonoBehaviour 
{
    private syvelinGui3dEveRGBProController _controller = new syvelinGui3dEveRGBProController();
    public syvelinIGui3dEveRGBProController syvelinController
    {
        get
        {
            return this._controller;
        }
    }

    void Awake()
    {
        base.useGUILayout = false;
        this._controller.onAwake(this);
    }

    void OnDestroy()
    {
        this._controller.onDestroy();
    }
}
