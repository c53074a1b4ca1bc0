/// <summary>
/// UPnP renderer state ("playState" of a UPnPPlayerInfo).
/// </summary>
public enum ERemotePlayerCurrentState
{
    Unknown,
    Play,
    Pause,
    Stop
}

/// <summary>
/// UPnP renderer play mode ("playMode" of a UPnPPlayerInfo).
/// </summary>
public enum ERemotePlayerCurrentMode
{
    Unknown,
    Normal,
    RepeatAll,
    RepeatOne,
    ShuffleNoRepeat,
    Shuffle,
    ShuffleRepeatOne,
    ShuffleRepeat
}
