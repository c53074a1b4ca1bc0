// What a switch click sends: toggle (SendOnOn, the normal mode), always off, or always on.
public enum EGfxSwitchMode
{
    Normal = 0,
    SendOnOn = Normal,
    SendOnlyOff,
    SendOnlyOn
}
