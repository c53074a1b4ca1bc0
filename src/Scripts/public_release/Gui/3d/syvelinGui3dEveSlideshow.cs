/*
 * Unity component that owns a slideshow controller, passes itself to it on Awake with GUI layout
 * switched off, forwards OnDestroy, and exposes the controller through its interface.
 */
using UnityEngine;

public class syvelinGui3dEveSlideshowPro : MonoBehaviour { 
    private syvelinGui3dEveSlideshowProController _controller = new syvelinGui3dEveSlideshowProController();

    public syvelinIGui3dEveSlideshowProController syvelinController {
        get {
            return _controller;
        }
    }

    void Awake() {
        useGUILayout = false;
        _controller.onAwake(this);
    }

    void OnDestroy() {
        _controller.onDestroy();
    }

}
