/*
 * Declares a button with a texture and a label that can be zoomed by a float factor, and reports
 * zoom changes through a callback that passes the button.
 */
using UnityEngine;

public delegate void syvelinGui3dEveZoomableButtonProEvent(syvelinIGui3dEveZoomableButtonProController sender);

public interface syvelinIGui3dEveZoomableButtonProController : syvelinIGui3dBaseController
{
    Texture texture { get; set; }
    string label { get; set; }
    bool isZoomed { get; set; }
    float zoomFactor { get; set; }

    syvelinGui3dEveZoomableButtonProEvent onZoomChange { get; set; }
}
