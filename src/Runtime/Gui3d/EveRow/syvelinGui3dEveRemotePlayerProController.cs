/*
 * Drives a three-page player view: a tab bar across the top, a player block shown only on the
 * Player page, and one scrollable list whose rows depend on the current page. Callers push data
 * in: browse items, players, media items, state, volume, track and time. A tap updates local state
 * and redraws what it affects before the matching event is raised. fill_list rebuilds the list
 * from the stored data for _page, update_presentation recomputes all geometry, and both return at
 * once until onAwake has created the children. A coroutine started in onAwake raises
 * onRefreshPlayerInfo at intervals while the Player page is shown.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

// The UPnP remote player of a MediaController node: the browse page (servers, folders, files,
// services and radios), the list of players (renderers) to pick, and the player page (track,
// position, play/pause, stop, previous, next, play mode, mute and volume). Each of the person's
// choices raises its event; the MVController sends it through the logic data tunnel.
public class syvelinGui3dEveRemotePlayerProController : syvelinGui3dBaseProController, syvelinIGui3dEveRemotePlayerProController
{
    /// <summary>
    /// Browse shows the browse rows, Players shows the player picks, and Player shows the player
    /// block above the media items.
    /// </summary>
    private enum EPage { Browse, Players, Player }

    // PRIVATE MEMBERS
    //
    private syvelinIGui3dListProController _list;
    /// <summary>
    /// Holds the player controls as rows, added in this order: track and time text, the four
    /// transport buttons, mode, mute and volume.
    /// </summary>
    private syvelinIGui3dListProController _player;
    private syvelinIGui3dButtonProController _playButton;
    private syvelinIGui3dButtonProController _modeButton;
    private syvelinIGui3dButtonProController _muteButton;
    private syvelinIGui3dSliderProController _volume;
    private syvelinIGui3dTextProController _track;
    private syvelinIGui3dTextProController _time;
    /// <summary>
    /// The tab buttons along the top, spread evenly across the width.
    /// </summary>
    private List<syvelinIGui3dButtonProController> _bar = new List<syvelinIGui3dButtonProController>();

    private EPage _page = EPage.Browse;
    /// <summary>
    /// Parallel to _browseEnabled: entry i of that list says whether row i takes taps, and the two
    /// are cleared and added together so they stay aligned.
    /// </summary>
    private List<string> _browseItems = new List<string>();
    private List<bool> _browseEnabled = new List<bool>();
    /// <summary>
    /// Parallel to _playersSelected: player names and whether each one is picked.
    /// </summary>
    private List<string> _players = new List<string>();
    private List<bool> _playersSelected = new List<bool>();
    /// <summary>
    /// Labels for the Player page's rows, rebuilt whole by AddItemsInMediaControlList.
    /// </summary>
    private string[] _mediaItems = new string[0];

    private ERemotePlayerCurrentState _playerState = ERemotePlayerCurrentState.Unknown;
    private ERemotePlayerCurrentMode _playerMode = ERemotePlayerCurrentMode.Unknown;
    private float _volumeValue;
    private bool _mute;
    /// <summary>
    /// Index into _mediaItems of the marked item; -1 marks none.
    /// </summary>
    private int _itemSelected = -1;
    private string _albumImageUrl = string.Empty;
    //
    // ENDOF "PRIVATE MEMBERS"

    // PUBLIC FUNCTIONS
    //
    public ERemotePlayerCurrentState playerState { get { return _playerState; } }
    public ERemotePlayerCurrentMode playerMode { get { return _playerMode; } }
    public float volumeSlider { get { return _volumeValue; } }
    public bool muteValue { get { return _mute; } }
    public int itemSelected { get { return _itemSelected; } }
    /// <summary>
    /// Seconds between refresh requests; at zero or less no requests are raised, though the
    /// coroutine still wakes every second.
    /// </summary>
    public float refreshPlayerInfoTime { get; set; }

    public syvelinGui3dEveRemotePlayerProEvent onBrowseBackButtonClicked { get; set; }
    public syvelinGui3dEveRemotePlayerProEvent onBrowseButtonClicked { get; set; }
    public syvelinGui3dEveRemotePlayerProEvent onServicesButtonClicked { get; set; }
    public syvelinGui3dEveRemotePlayerProEvent onMediaControlButtonClicked { get; set; }
    public syvelinGui3dEveRemotePlayerProEvent onPlayerButtonClicked { get; set; }
    public syvelinGui3dEveRemotePlayerProRowEvent onBrowseRowClicked { get; set; }
    public syvelinGui3dEveRemotePlayerProSelectEvent onMediaControllerSelected { get; set; }
    public syvelinGui3dEveRemotePlayerProEvent onRefreshPlayerSelectedChange { get; set; }
    public syvelinGui3dEveRemotePlayerProEvent onVolumeSliderValueChange { get; set; }
    public syvelinGui3dEveRemotePlayerProEvent onPlayerChangeState { get; set; }
    public syvelinGui3dEveRemotePlayerProEvent onPlayerChangeMode { get; set; }
    public syvelinGui3dEveRemotePlayerProEvent onItemSelectedChange { get; set; }
    public syvelinGui3dEveRemotePlayerProEvent onMuteValueChange { get; set; }
    public syvelinGui3dEveRemotePlayerProEvent onRefreshPlayerInfo { get; set; }
    public syvelinGui3dEveRemotePlayerProEvent onNextButtonClicked { get; set; }
    public syvelinGui3dEveRemotePlayerProEvent onPreviousButtonClicked { get; set; }

    public override void onAwake(MonoBehaviour behaviour)
    {
        base.onAwake(behaviour);
        _item.onSizeChangedCallback += (syvelinIGui3dItem oObj, Vector3 newSize, Vector3 previousSize) => { update_presentation(); };

        // The Back and Player tabs only raise events and leave _page unchanged; the page changes
        // when the caller calls CreateBrowseList or OpenPlayer.
        _bar.Add(button(_item.transform, "_backButton", "Back", () => { raise(onBrowseBackButtonClicked); }));
        _bar.Add(button(_item.transform, "_browseButton", "Browse", () => { _page = EPage.Browse; raise(onBrowseButtonClicked); update_presentation(); }));
        _bar.Add(button(_item.transform, "_servicesButton", "Services", () => { _page = EPage.Browse; raise(onServicesButtonClicked); update_presentation(); }));
        // The Players tab switches page and rebuilds the rows from the stored player list, so
        // picks survive page changes.
        _bar.Add(button(_item.transform, "_playerButton", "Players", () => { _page = EPage.Players; raise(onPlayerButtonClicked); fill_list(); }));
        _bar.Add(button(_item.transform, "_mediaControlButton", "Player", () => { raise(onMediaControlButtonClicked); }));

        _list = syvelin.Unity.Gui.System.CreateList();
        _list.item.name = "_list";
        _list.item.transform.parent = _item.transform;
        _list.scrollable = true;

        _player = syvelin.Unity.Gui.System.CreateList();
        _player.item.name = "_player";
        _player.item.transform.parent = _item.transform;
        _track = text_row("_track");
        _time = text_row("_time");
        button(_player, "_previousButton", "Previous", () => { raise(onPreviousButtonClicked); });
        _playButton = button(_player, "_playButton", "Play", () =>
        {
            // Toggles only between Play and Pause; from Stop or Unknown it goes to Play.
            _playerState = _playerState == ERemotePlayerCurrentState.Play ? ERemotePlayerCurrentState.Pause : ERemotePlayerCurrentState.Play;
            update_player();
            // The state is changed and the label redrawn before the event, so handlers read the
            // new playerState.
            raise(onPlayerChangeState);
        });
        button(_player, "_stopButton", "Stop", () =>
        {
            _playerState = ERemotePlayerCurrentState.Stop;
            update_player();
            raise(onPlayerChangeState);
        });
        button(_player, "_nextButton", "Next", () => { raise(onNextButtonClicked); });
        _modeButton = button(_player, "_modeButton", string.Empty, () =>
        {
            // normal, repeat all, repeat one, shuffle, and round again
            switch (_playerMode)
            {
                case ERemotePlayerCurrentMode.Normal: _playerMode = ERemotePlayerCurrentMode.RepeatAll; break;
                case ERemotePlayerCurrentMode.RepeatAll: _playerMode = ERemotePlayerCurrentMode.RepeatOne; break;
                case ERemotePlayerCurrentMode.RepeatOne: _playerMode = ERemotePlayerCurrentMode.Shuffle; break;
                // Shuffle and Unknown both land here and go back to Normal.
                default: _playerMode = ERemotePlayerCurrentMode.Normal; break;
            }
            update_player();
            raise(onPlayerChangeMode);
        });
        _muteButton = button(_player, "_muteButton", string.Empty, () =>
        {
            _mute = !_mute;
            update_player();
            raise(onMuteValueChange);
        });
        // The volume slider is the last row of the player block.
        _volume = syvelin.Unity.Gui.System.CreateSlider();
        _volume.item.name = "_volume";
        // Range 0 to 100 in whole steps; the slider's value is copied to _volumeValue before the
        // event is raised.
        _volume.min = 0;
        _volume.max = 100;
        _volume.step = 1;
        _volume.onChangeCallback += (syvelinIGui3dSliderProController sender) =>
        {
            _volumeValue = sender.value;
            raise(onVolumeSliderValueChange);
        };
        _player.AddItem(_volume);

        // The refresh loop runs on the hosting MonoBehaviour, so it stops when that object is
        // destroyed or deactivated.
        _behaviour.StartCoroutine(refresh_player_info());
        update_player();
        update_presentation();
    }

    public override void Update()
    {
        update_presentation();
        base.Update();
    }

    public void CreateBrowseList()
    {
        _page = EPage.Browse;
        // ClearItemsInBrowseList refills after the page is set, so the list ends empty on the
        // Browse page.
        ClearItemsInBrowseList();
        update_presentation();
    }

    public void ClearItemsInBrowseList()
    {
        _browseItems.Clear();
        _browseEnabled.Clear();
        fill_list();
    }

    public void AddItemInBrowseList(string name, ERemotePlayerItemType type, bool enabled)
    {
        // Folders and devices get a " >" suffix, so "Music" becomes "Music >"; other types keep
        // their name.
        _browseItems.Add(type == ERemotePlayerItemType.Folder || type == ERemotePlayerItemType.Device ? name + " >" : name);
        _browseEnabled.Add(enabled);
        // The row is drawn live only on the Browse page; otherwise it is stored and drawn by the
        // next fill_list on that page.
        if (_list != null && _page == EPage.Browse)
        {
            browse_row(_browseItems.Count - 1);
            update_presentation();
        }
    }

    public void ClearItemsInPlayerList()
    {
        _players.Clear();
        _playersSelected.Clear();
        fill_list();
    }

    public void AddItemInPlayerList(string name, bool selected)
    {
        _players.Add(name);
        _playersSelected.Add(selected);
        // As for browse rows: drawn now only on the Players page, otherwise on the next fill_list
        // there.
        if (_list != null && _page == EPage.Players)
        {
            player_row(_players.Count - 1);
            update_presentation();
        }
    }

    // the items the players play, the one at selected marked; a tap picks one
    public void AddItemsInMediaControlList(string[] names, int selected, string[] images)
    {
        _mediaItems = new string[names.Length];
        // The label falls back from the name, to the matching image entry, to the 1-based
        // position; names {"", "B"} with no images give "1" and "B".
        for (int i = 0; i < names.Length; i++)
            _mediaItems[i] = !string.IsNullOrEmpty(names[i]) ? names[i] : (images != null && i < images.Length && !string.IsNullOrEmpty(images[i]) ? images[i] : (i + 1).ToString());
        // selected is not range-checked; an index that matches no row simply marks nothing.
        _itemSelected = selected;
        fill_list();
    }

    public void OpenPlayer()
    {
        _page = EPage.Player;
        fill_list();
    }

    /// <summary>
    /// These caller-side setters redraw the labels but raise no events.
    /// </summary>
    public void SetPlayerState(ERemotePlayerCurrentState state) { _playerState = state; update_player(); }
    public void SetPlayerMode(ERemotePlayerCurrentMode mode) { _playerMode = mode; update_player(); }
    public void SetMute(bool mute) { _mute = mute; update_player(); }
    public void SetAlbumImageUrl(string url) { _albumImageUrl = url ?? string.Empty; }

    public void SetVolume(float volume)
    {
        _volumeValue = volume;
        _volume.SetValue(volume);
    }

    public void SetPositionAndDuration(TimeSpan position, TimeSpan duration)
    {
        // Shows both times as hh:mm:ss, so 75 s of a 3-minute track gives "00:01:15 / 00:03:00";
        // the hh field holds the hours component only, without days.
        _time.text.text = position.ToString(@"hh\:mm\:ss") + " / " + duration.ToString(@"hh\:mm\:ss");
        _time.Update();
    }

    public void SetTrackInfo(string track, string artist)
    {
        // The artist is appended after " - " only when it is present.
        _track.text.text = string.IsNullOrEmpty(artist) ? track : track + " - " + artist;
        _track.Update();
    }
    //
    // ENDOF "PUBLIC FUNCTIONS"

    private void raise(syvelinGui3dEveRemotePlayerProEvent e)
    {
        if (e != null)
            e(this);
    }

    /// <summary>
    /// Creates a labelled button under parent and maps its click to the parameterless action; this
    /// overload adds it to no list.
    /// </summary>
    private syvelinIGui3dButtonProController button(Transform parent, string name, string label, Action onClick)
    {
        syvelinIGui3dButtonProController b = syvelin.Unity.Gui.System.CreateButton();
        b.item.name = name;
        b.item.transform.parent = parent;
        b.text.text = label;
        b.Update();
        b.onClickedCallback += (syvelinIGui3dButtonProController sender) => { onClick(); };
        return b;
    }

    /// <summary>
    /// This overload also adds the button to the list, so Reorder lays it out.
    /// </summary>
    private syvelinIGui3dButtonProController button(syvelinIGui3dListProController list, string name, string label, Action onClick)
    {
        syvelinIGui3dButtonProController b = button(list.item.transform, name, label, onClick);
        list.AddItem(b);
        return b;
    }

    private syvelinIGui3dTextProController text_row(string name)
    {
        syvelinIGui3dTextProController t = syvelin.Unity.Gui.System.CreateText();
        t.item.name = name;
        // Text rows ignore taps.
        t.item.isInteractive = false;
        _player.AddItem(t);
        return t;
    }

    // the rows of the page shown: browse rows, players (ticked when picked) or the player's items
    private void fill_list()
    {
        if (_list == null)
            return;
        // Rebuilds from scratch each time, so the rows always reflect the stored data for _page.
        _list.RemoveAllItems(true);
        switch (_page)
        {
            case EPage.Browse:
                for (int i = 0; i < _browseItems.Count; i++)
                    browse_row(i);
                break;
            case EPage.Players:
                for (int i = 0; i < _players.Count; i++)
                    player_row(i);
                break;
            case EPage.Player:
                for (int i = 0; i < _mediaItems.Length; i++)
                {
                    // Copied on each pass so each row's lambda keeps its own index rather than the
                    // loop's final value.
                    int id = i;
                    // The marked item gets a "> " prefix; with _itemSelected 2, the third row
                    // reads "> " plus its label.
                    button(_list, "_mediaItem" + i, (i == _itemSelected ? "> " : string.Empty) + _mediaItems[i], () =>
                    {
                        _itemSelected = id;
                        // Rebuilds before raising, so the mark has already moved when handlers
                        // run.
                        fill_list();
                        raise(onItemSelectedChange);
                    });
                }
                break;
        }
        update_presentation();
    }

    private void browse_row(int id)
    {
        syvelinIGui3dButtonProController b = button(_list, "_browseRow" + id, _browseItems[id], () =>
        {
            if (onBrowseRowClicked != null)
                onBrowseRowClicked(id);
        });
        // Disabled browse entries are still shown but ignore taps.
        b.item.isInteractive = _browseEnabled[id];
    }

    private void player_row(int id)
    {
        // The check box is shown in text: "[x] " when picked and "[ ] " otherwise.
        button(_list, "_playerRow" + id, (_playersSelected[id] ? "[x] " : "[ ] ") + _players[id], () =>
        {
            // Flips the pick locally, then passes the row index and new value to
            // onMediaControllerSelected, raises onRefreshPlayerSelectedChange, and finally
            // rebuilds the rows.
            _playersSelected[id] = !_playersSelected[id];
            if (onMediaControllerSelected != null)
                onMediaControllerSelected(id, _playersSelected[id]);
            raise(onRefreshPlayerSelectedChange);
            fill_list();
        });
    }

    private void update_player()
    {
        // Returns until onAwake has made the buttons.
        if (_playButton == null)
            return;
        // The button names the action it will take: "Pause" while playing, "Play" otherwise.
        _playButton.text.text = _playerState == ERemotePlayerCurrentState.Play ? "Pause" : "Play";
        _playButton.Update();
        // The mode label is the enum name as it stands.
        _modeButton.text.text = _playerMode.ToString();
        _modeButton.Update();
        _muteButton.text.text = _mute ? "Muted" : "Mute";
        _muteButton.Update();
    }

    private IEnumerator refresh_player_info()
    {
        while (true)
        {
            // Waits the set interval, or one second when it is unset; at 0 it waits 1 s and raises
            // nothing.
            yield return new WaitForSeconds(refreshPlayerInfoTime > 0 ? refreshPlayerInfoTime : 1f);
            if (refreshPlayerInfoTime > 0 && _page == EPage.Player)
                raise(onRefreshPlayerInfo);
        }
    }

    private void update_presentation()
    {
        if (_player == null)
            return;
        Vector3 size = _item.size;
        float row = msUtility.CalculateHeightRow(0);
        for (int i = 0; i < _bar.Count; i++)
        {
            // The tabs share the width equally: five tabs over 500 are 100 wide each, at x 0, 100,
            // 200, 300 and 400.
            _bar[i].item.size = new Vector3(size.x / _bar.Count, row);
            _bar[i].item.transform.localPosition = new Vector3(i * size.x / _bar.Count, 0, -0.001f);
        }
        _player.item.isActive = _page == EPage.Player;
        // Nine rows on the Player page, one for each player row (track, time, four transport
        // buttons, mode, mute and volume), and none otherwise.
        float playerHeight = _page == EPage.Player ? row * 9 : 0;
        _player.item.size = new Vector3(size.x, playerHeight);
        _player.item.transform.localPosition = new Vector3(0, -row, -0.001f);
        foreach (syvelinIGui3dBaseController c in _player.children)
            c.item.size = new Vector3(size.x, row);
        _player.Reorder();
        // The list fills what is left under the tab row and the player block, clamped at zero; on
        // the Player page, height 600 with row 40 gives a 360 block at y -40 and a 200 list at y
        // -400.
        _list.item.size = new Vector3(size.x, Mathf.Max(0, size.y - row - playerHeight));
        _list.item.transform.localPosition = new Vector3(0, -row - playerHeight, -0.001f);
        foreach (syvelinIGui3dBaseController c in _list.children)
            c.item.size = new Vector3(size.x, row);
        _list.Reorder();
    }
}
