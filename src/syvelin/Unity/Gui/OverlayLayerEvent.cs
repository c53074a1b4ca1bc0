// raised when the overlay layer is closed by a tap outside the widget shown on it
public delegate void OverlayLayerEvent();
