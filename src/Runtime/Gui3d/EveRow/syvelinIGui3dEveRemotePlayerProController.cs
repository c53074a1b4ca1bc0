/*
 * Defines the remote player panel. It shows a browse list, a player list and a media control list.
 * It mirrors the player's state, mode, volume, mute, track, position, duration and album image
 * through its Set methods. Most user actions come back through callbacks that pass only the
 * sender. The handler then reads the matching read-only property, such as playerState, playerMode,
 * volumeSlider, muteValue or itemSelected.
 */
using System;

public delegate void syvelinGui3dEveRemotePlayerProEvent(syvelinIGui3dEveRemotePlayerProController sender);
/// <summary>
/// The row and select events carry only an int id, and for select a bool too, with no sender. A
/// handler shared by several panels cannot tell which panel raised them.
/// </summary>
public delegate void syvelinGui3dEveRemotePlayerProRowEvent(int id);
public delegate void syvelinGui3dEveRemotePlayerProSelectEvent(int id, bool value);

public interface syvelinIGui3dEveRemotePlayerProController : syvelinIGui3dBaseController
{
    ERemotePlayerCurrentState playerState { get; }
    ERemotePlayerCurrentMode playerMode { get; }
    float volumeSlider { get; }
    bool muteValue { get; }
    int itemSelected { get; }
    /// <summary>
    /// refreshPlayerInfoTime is the only settable value among the player properties. The others
    /// change only through the Set methods.
    /// </summary>
    float refreshPlayerInfoTime { get; set; }

    syvelinGui3dEveRemotePlayerProEvent onBrowseBackButtonClicked { get; set; }
    syvelinGui3dEveRemotePlayerProEvent onBrowseButtonClicked { get; set; }
    syvelinGui3dEveRemotePlayerProEvent onServicesButtonClicked { get; set; }
    syvelinGui3dEveRemotePlayerProEvent onMediaControlButtonClicked { get; set; }
    syvelinGui3dEveRemotePlayerProEvent onPlayerButtonClicked { get; set; }
    syvelinGui3dEveRemotePlayerProRowEvent onBrowseRowClicked { get; set; }
    syvelinGui3dEveRemotePlayerProSelectEvent onMediaControllerSelected { get; set; }
    syvelinGui3dEveRemotePlayerProEvent onRefreshPlayerSelectedChange { get; set; }
    syvelinGui3dEveRemotePlayerProEvent onVolumeSliderValueChange { get; set; }
    syvelinGui3dEveRemotePlayerProEvent onPlayerChangeState { get; set; }
    syvelinGui3dEveRemotePlayerProEvent onPlayerChangeMode { get; set; }
    syvelinGui3dEveRemotePlayerProEvent onItemSelectedChange { get; set; }
    syvelinGui3dEveRemotePlayerProEvent onMuteValueChange { get; set; }
    syvelinGui3dEveRemotePlayerProEvent onRefreshPlayerInfo { get; set; }
    syvelinGui3dEveRemotePlayerProEvent onNextButtonClicked { get; set; }
    syvelinGui3dEveRemotePlayerProEvent onPreviousButtonClicked { get; set; }

    void CreateBrowseList();
    void ClearItemsInBrowseList();
    /// <summary>
    /// Each browse item carries a name, an ERemotePlayerItemType and an enabled flag.
    /// </summary>
    void AddItemInBrowseList(string name, ERemotePlayerItemType type, bool enabled);
    void ClearItemsInPlayerList();
    void AddItemInPlayerList(string name, bool selected);
    /// <summary>
    /// Names and images come as two separate string arrays, and the selected entry comes as an int.
    /// </summary>
    void AddItemsInMediaControlList(string[] names, int selected, string[] images);
    void OpenPlayer();
    void SetPlayerState(ERemotePlayerCurrentState state);
    void SetPlayerMode(ERemotePlayerCurrentMode mode);
    void SetVolume(float volume);
    void SetMute(bool mute);
    /// <summary>
    /// Position and duration are passed together as TimeSpans in one call.
    /// </summary>
    void SetPositionAndDuration(TimeSpan position, TimeSpan duration);
    void SetTrackInfo(string track, string artist);
    void SetAlbumImageUrl(string url);
}
