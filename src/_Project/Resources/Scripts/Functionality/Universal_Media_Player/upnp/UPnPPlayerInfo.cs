/*
 * Holds a snapshot of a remote UPnP player's state and builds it from JSON. GetPlayerInfo expects
 * a JSON array of small objects, each normally carrying one field. For each object it checks the
 * keys in a fixed order, applies only the first key found, and converts the value to a TimeSpan,
 * an enum, a float, a bool or a string. Fields with no matching object keep their defaults. A
 * parsing exception is logged, and the partly filled object is still returned.
 */
using System;
using System.Collections.Generic;

/// <summary>
/// UP nP player info.
/// </summary>
public class UPnPPlayerInfo
{
    #region Private members
    private bool _mute;
    private string _udn = string.Empty;
    private string _trackName = string.Empty;
    private string _artistName = string.Empty;
    private string _albumArtURI = string.Empty;
    /// <summary>
    /// Position and duration stay zero unless a trackPosition or trackDuration object is read.
    /// </summary>
    private TimeSpan _position = new TimeSpan(0, 0, 0, 0);
    private TimeSpan _duration = new TimeSpan(0, 0, 0, 0);
    /// <summary>
    /// Volume stays -1 until a volumeValue object is read; after that it holds the parsed value, or
    /// 0 when parsing fails.
    /// </summary>
    private float _volume = -1;
    /// <summary>
    /// Both state and mode start as Unknown and stay so unless a matching object supplies a
    /// recognized value.
    /// </summary>
    private ERemotePlayerCurrentState _playerState = ERemotePlayerCurrentState.Unknown;
    private ERemotePlayerCurrentMode _playerMode = ERemotePlayerCurrentMode.Unknown;
    #endregion

    #region Constructor
    /// <summary>
    /// Initializes a new instance of the <see cref="UPnPPlayerInfo"/> class.
    /// </summary>
    public UPnPPlayerInfo()
    {
    }
    #endregion

    #region Properties

    /// <summary>
    /// Gets or sets the UDN.
    /// </summary>
    /// <value>The UDN.</value>
    public string UDN
    {
        get
        {
            return _udn;
        }
        set
        {
            _udn = value;
        }
    }

    /// <summary>
    /// Gets or sets the name of the track.
    /// </summary>
    /// <value>The name of the track.</value>
    public string TrackName
    {
        get
        {
            return _trackName;
        }
        set
        {
            _trackName = value;
        }
    }

    /// <summary>
    /// Gets or sets the name of the artist.
    /// </summary>
    /// <value>The name of the artist.</value>
    public string ArtistName
    {
        get
        {
            return _artistName;
        }
        set
        {
            _artistName = value;
        }
    }

    /// <summary>
    /// Gets or sets the album art UR.
    /// </summary>
    /// <value>The album art UR.</value>
    public string AlbumArtURI
    {
        get
        {
            return _albumArtURI;
        }
        set
        {
            _albumArtURI = value;
        }
    }

    /// <summary>
    /// Gets or sets the position.
    /// </summary>
    /// <value>The position.</value>
    public TimeSpan Position
    {
        get
        {
            return _position;
        }
        set
        {
            _position = value;
        }
    }

    /// <summary>
    /// Gets or sets the duration.
    /// </summary>
    /// <value>The duration.</value>
    public TimeSpan Duration
    {
        get
        {
            return _duration;
        }
        set
        {
            _duration = value;
        }
    }

    /// <summary>
    /// Gets or sets a value indicating whether this <see cref="UPnPPlayerInfo"/> is mute.
    /// </summary>
    /// <value><c>true</c> if mute; otherwise, <c>false</c>.</value>
    public bool Mute
    {
        get
        {
            return _mute;
        }
        set
        {
            _mute = value;
        }
    }

    /// <summary>
    /// Gets or sets the volume.
    /// </summary>
    /// <value>The volume.</value>
    public float Volume
    {
        get
        {
            return _volume;
        }
        set
        {
            _volume = value;
        }
    }

    /// <summary>
    /// Set by GetPlayerInfo from playState; values it does not recognize become Unknown.
    /// </summary>
    public ERemotePlayerCurrentState PlayerState
    {
        get { return _playerState; }
        set { _playerState = value; }
    }

    /// <summary>
    /// Set by GetPlayerInfo from playMode; values it does not recognize become Unknown.
    /// </summary>
    public ERemotePlayerCurrentMode PlayerMode
    {
        get { return _playerMode; }
        set { _playerMode = value; }
    }
    #endregion

    /// <summary>
    /// Gets the player info.
    /// </summary>
    /// <returns>The player info.</returns>
    /// <param name="json">Json.</param>
    /// <param name="udn">Unique device name.</param>
    public static UPnPPlayerInfo GetPlayerInfo(string json, string udn)
    {
        // A new object is always returned; if json or udn is null or empty, every field keeps its
        // default, including an empty UDN.
        UPnPPlayerInfo result = new UPnPPlayerInfo();
        if (!string.IsNullOrEmpty(json) && !string.IsNullOrEmpty(udn))
        {
            // UDN is assigned before parsing, so the result carries it even when parsing throws.
            result.UDN = udn;
            try
            {
                // A null parse result skips the loop, leaving everything except UDN at its
                // defaults.
                List<object> objects = syvelin.syvelinJson.ParseAsArray(json);

                if (objects != null)
                {
                    // Each element is cast to a dictionary; a non-object element throws
                    // InvalidCastException, which the catch below handles, and values read before
                    // it are kept.
                    foreach (Dictionary<string, object> playerInfo in objects)
                    {
                        // Because this is an else-if chain, an object holding both trackPosition
                        // and trackDuration sets only Position, so each field needs its own
                        // object. For example,
                        // [{"trackPosition":"0:01:30"},{"trackDuration":"0:04:00"}] gives 90
                        // seconds and 4 minutes, and a later object with the same key overwrites
                        // the earlier one.
                        if (playerInfo.ContainsKey("trackPosition"))
                        {
                            TimeSpan position = new TimeSpan(0, 0, 0, 0);
                            // On failure TryParse writes TimeSpan.Zero to the out value, so a
                            // malformed string resets Position to zero rather than keeping the
                            // earlier value.
                            TimeSpan.TryParse(playerInfo["trackPosition"].ToString(), out position);
                            result.Position = position;
                        }
                        else if (playerInfo.ContainsKey("trackDuration"))
                        {
                            TimeSpan duration = new TimeSpan(0, 0, 0, 0);
                            TimeSpan.TryParse(playerInfo["trackDuration"].ToString(), out duration);
                            result.Duration = duration;
                        }
                        else if (playerInfo.ContainsKey("playMode"))
                        {
                            // The match is case-insensitive: "RepeatAll" maps to RepeatAll, but a
                            // spelling with a separator such as "REPEAT_ALL" falls through to
                            // Unknown.
                            switch (playerInfo["playMode"].ToString().ToLower())
                            {
                                case "normal": { result.PlayerMode = ERemotePlayerCurrentMode.Normal; break; }
                                case "repeatall": { result.PlayerMode = ERemotePlayerCurrentMode.RepeatAll; break; }
                                case "repeatone": { result.PlayerMode = ERemotePlayerCurrentMode.RepeatOne; break; }
                                case "shufflenorepeat": { result.PlayerMode = ERemotePlayerCurrentMode.ShuffleNoRepeat; break; }
                                case "shuffle": { result.PlayerMode = ERemotePlayerCurrentMode.Shuffle; break; }
                                case "shufflerepeatone": { result.PlayerMode = ERemotePlayerCurrentMode.ShuffleRepeatOne; break; }
                                case "shufflerepeat": { result.PlayerMode = ERemotePlayerCurrentMode.ShuffleRepeat; break; }
                                default: { result.PlayerMode = ERemotePlayerCurrentMode.Unknown; break; }
                            }
                        }
                        else if (playerInfo.ContainsKey("playState"))
                        {
                            // Both transitioning and playing map to Play; an unrecognized state
                            // becomes Unknown.
                            switch (playerInfo["playState"].ToString().ToLower())
                            {
                                case "stopped": { result.PlayerState = ERemotePlayerCurrentState.Stop; break; }
                                case "transitioning": { result.PlayerState = ERemotePlayerCurrentState.Play; break; }
                                case "playing": { result.PlayerState = ERemotePlayerCurrentState.Play; break; }
                                case "paused": { result.PlayerState = ERemotePlayerCurrentState.Pause; break; }
                                default: { result.PlayerState = ERemotePlayerCurrentState.Unknown; break; }
                            }
                        }
                        else if (playerInfo.ContainsKey("volumeValue"))
                        {
                            float tmpVolume = -1;
                            // float.TryParse writes 0 on failure, so an unparsable value sets
                            // Volume to 0, not -1; it also parses with the current culture, so
                            // "0.5" and "0,5" are read according to the device locale.
                            float.TryParse(playerInfo["volumeValue"].ToString(), out tmpVolume);
                            result.Volume = tmpVolume;
                        }
                        else if (playerInfo.ContainsKey("muteValue"))
                        {
                            bool mute = false;
                            // bool.TryParse accepts only true or false, ignoring case and
                            // surrounding whitespace; values such as "1" or "yes" leave mute
                            // false.
                            bool.TryParse(playerInfo["muteValue"].ToString(), out mute);
                            result.Mute = mute;
                        }
                        else if (playerInfo.ContainsKey("trackName"))
                        {
                            // The string keys are copied as-is with no trimming or validation.
                            result.TrackName = playerInfo["trackName"].ToString();
                        }
                        else if (playerInfo.ContainsKey("artistName"))
                        {
                            result.ArtistName = playerInfo["artistName"].ToString();
                        }
                        else if (playerInfo.ContainsKey("albumArtURI"))
                        {
                            result.AlbumArtURI = playerInfo["albumArtURI"].ToString();
                        }
                    }
                }
            }
            catch (Exception e)
            {
                // Only the message is logged, without the stack trace, and the method still
                // returns the partly filled result.
                syvelin.Console.WriteLine(e.Message);
            }
        }

        return result;
    }
}
