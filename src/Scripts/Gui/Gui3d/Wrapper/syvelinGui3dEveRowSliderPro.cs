/*
 * Unity component that owns one slider-row controller, passes itself to it on Awake with GUI
 * layout switched off, forwards OnDestroy, and exposes the controller through its interface.
 */
using UnityEngine;

public class syvelinGui3dEveRowSliderPro : MonoBehaviour { 
      private syvelinGui3dEveRowSliderProController _controller = new syvelinGui3dEveRowSliderProController();

      public syvelinIGui3dEveRowSliderProController syvelinController {
            get{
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
