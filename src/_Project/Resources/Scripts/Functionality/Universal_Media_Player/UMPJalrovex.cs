/*
 * A Unity component that extends UniversalMediaPlayer and passes the base player's state callbacks
 * on to serialized UMPJalrovexEvent fields that can be wired up in the Inspector. Start calls
 * Init, which mutes the player, registers one private handler with each base Add*Event method and
 * prepares the media when Path is set. Each handler drops whatever argument the base callback
 * carries, such as a texture, a buffering value, a time, a snapshot path or a position. It then
 * invokes the matching event with no payload, but only while the component still exists and the
 * event field is not null.
 */
using UnityEngine;
using System;
using syvelin;
using UnityEngine.Events;

public class UMPJalrovex : UniversalMediaPlayer
{
    #region Private Members
    /// <summary>
    /// Each event field is serialized so listeners can be assigned in the Inspector; when a field
    /// is null, its handler below does nothing.
    /// </summary>
    [SerializeField] private UMPJalrovexEvent _onPlayerPause;
    [SerializeField] private UMPJalrovexEvent _onPlayerOpening;
    [SerializeField] private UMPJalrovexEvent _onPlayerStopped;
    [SerializeField] private UMPJalrovexEvent _onPlayerPlaying;
    [SerializeField] private UMPJalrovexEvent _onPlayerPrepared;
    [SerializeField] private UMPJalrovexEvent _onPlayerBuffering;
    [SerializeField] private UMPJalrovexEvent _onPlayerEndReached;
    [SerializeField] private UMPJalrovexEvent _onPlayerTimeChanged;
    [SerializeField] private UMPJalrovexEvent _onPlayerSnapshotTaken;
    [SerializeField] private UMPJalrovexEvent _onPlayerPositionChanged;
    [SerializeField] private UMPJalrovexEvent _onPlayerEncounteredError;
    /// <summary>
    /// Serialized settings with Inspector defaults of true and 500; this class only stores them and
    /// exposes them through UseTCP and BufferLength.
    /// </summary>
    [SerializeField] private bool _useTCP = true;
    [SerializeField] private int _bufferLength = 500;
    #endregion

    #region Public Members
    /// <summary>
    /// These setters let code swap an event instance at runtime; the handlers read the field at
    /// call time, so the new instance receives later callbacks, and setting null silences that
    /// callback.
    /// </summary>
    public UMPJalrovexEvent onPlayerPause
    {
        get { return _onPlayerPause; }
        set { _onPlayerPause = value; }
    }

    public UMPJalrovexEvent onPlayerOpening
    {
        get { return _onPlayerOpening; }
        set { _onPlayerOpening = value; }
    }

    public UMPJalrovexEvent onPlayerStopped
    {
        get { return _onPlayerStopped; }
        set { _onPlayerStopped = value; }
    }

    public UMPJalrovexEvent onPlayerPlaying
    {
        get { return _onPlayerPlaying; }
        set { _onPlayerPlaying = value; }
    }

    public UMPJalrovexEvent onPlayerPrepared
    {
        get { return _onPlayerPrepared; }
        set { _onPlayerPrepared = value; }
    }

    public UMPJalrovexEvent onPlayerBuffering
    {
        get { return _onPlayerBuffering; }
        set { _onPlayerBuffering = value; }
    }

    public UMPJalrovexEvent onPlayerEndReached
    {
        get { return _onPlayerEndReached; }
        set { _onPlayerEndReached = value; }
    }

    public UMPJalrovexEvent onPlayerTimeChanged
    {
        get { return _onPlayerTimeChanged; }
        set { _onPlayerTimeChanged = value; }
    }

    public UMPJalrovexEvent onPlayerSnapshotTaken
    {
        get { return _onPlayerSnapshotTaken; }
        set { _onPlayerSnapshotTaken = value; }
    }

    public UMPJalrovexEvent onPlayerPositionChanged
    {
        get { return _onPlayerPositionChanged; }
        set { _onPlayerPositionChanged = value; }
    }

    public UMPJalrovexEvent onPlayerEncounteredError
    {
        get { return _onPlayerEncounteredError; }
        set { _onPlayerEncounteredError = value; }
    }

    public bool UseTCP
    {
        get { return _useTCP; }
        set { _useTCP = value; }
    }

    public int BufferLength
    {
        get { return _bufferLength; }
        set { _bufferLength = value; }
    }
    #endregion

    #region Unity LifeCycle
    /// <summary>
    /// Start is called on the frame when a script is enabled just before
    /// any of the Update methods is called the first time.
    /// </summary>
    private void Start()
    {
        // Registration happens once, on the component's first enabled frame; calling Init from
        // elsewhere as well repeats every Add*Event registration.
        Init();
    }
    #endregion

    #region Public Methods
    /// <summary>
    /// Initialises UMPJalrovex
    /// </summary>
    public void Init()
    {
        try
        {
            // The player is muted before any handler is registered or any media is prepared.
            Mute = true;
            // The handlers are registered before Prepare, so any event the base player raises
            // while preparing already has a handler.
            AddPausedEvent(ump_OnPlayerPaused);
            AddOpeningEvent(ump_OnPlayerOpening);
            AddPlayingEvent(ump_OnPlayerPlaying);
            AddStoppedEvent(ump_OnPlayerStopped);
            AddPreparedEvent(ump_OnPlayerPrepared);
            AddBufferingEvent(ump_OnPlayerBuffering);
            AddEndReachedEvent(ump_OnPlayerEndReached);
            AddTimeChangedEvent(ump_OnPlayerTimeChanged);
            AddSnapshotTakenEvent(ump_OnPlayerSnapshotTaken);
            AddPositionChangedEvent(ump_OnPlayerPositionChanged);
            AddEncounteredErrorEvent(ump_OnPlayerEncounteredError);
            // Prepare is only attempted when Path is non-empty; otherwise the player is left
            // unprepared and Init only mutes and registers.
            if (!string.IsNullOrEmpty(Path))
            {
                Prepare();
            }
        }
        catch (Exception e)
        {
            // Any exception from registration or Prepare is logged with its message and stack
            // trace and then swallowed, so Start never throws; handlers added before the failure
            // stay registered.
            syvelin.Console.WriteLine("Exception in UMPJalrovex: " + e.Message + " " + e.StackTrace);
        }
    }
    #endregion

    #region Private Methods
    /// <summary>
    /// `this != null` uses Unity's overloaded equality, which is false once the component has been
    /// destroyed, so callbacks that arrive after destruction are ignored rather than reaching
    /// listeners.
    /// </summary>
    private void ump_OnPlayerPaused()
    {
        //Check if the object is destroyed before invoking
        if (this != null && _onPlayerPause != null)
        {
            //Invoke
            _onPlayerPause.Invoke();
        }
    }

    private void ump_OnPlayerOpening()
    {
        //Check if the object is destroyed before invoking
        if (this != null && _onPlayerOpening != null)
        {
            //Invoke
            _onPlayerOpening.Invoke();
        }
    }

    private void ump_OnPlayerStopped()
    {
        //Check if the object is destroyed before invoking
        if (this != null && _onPlayerStopped != null)
        {
            //Invoke
            _onPlayerStopped.Invoke();
        }
    }

    private void ump_OnPlayerPlaying()
    {
        //Check if the object is destroyed before invoking
        if (this != null && _onPlayerPlaying != null)
        {
            //Invoke
            _onPlayerPlaying.Invoke();
        }
    }
    
    /// <summary>
    /// The prepared texture argument is discarded; listeners are told that preparation finished but
    /// get no texture.
    /// </summary>
    private void ump_OnPlayerPrepared(Texture2D arg0)
    {
        //Check if the object is destroyed before invoking
        if (this != null && _onPlayerPrepared != null)
        {
            //Invoke
            _onPlayerPrepared.Invoke();
        }
    }

    /// <summary>
    /// The buffering value is discarded, so listeners cannot read buffering progress from this
    /// event.
    /// </summary>
    private void ump_OnPlayerBuffering(float buffering)
    {
        //Check if the object is destroyed before invoking
        if (this != null && _onPlayerBuffering != null)
        {
            //Invoke
            _onPlayerBuffering.Invoke();
        }
    }

    private void ump_OnPlayerEndReached()
    {
        //Check if the object is destroyed before invoking
        if (this != null && _onPlayerEndReached != null)
        {
            //Invoke
            _onPlayerEndReached.Invoke();
        }
    }

    /// <summary>
    /// The time argument is discarded; listeners must query the player themselves if they need the
    /// current time.
    /// </summary>
    private void ump_OnPlayerTimeChanged(long time)
    {
        //Check if the object is destroyed before invoking
        if (this != null && _onPlayerTimeChanged != null)
        {
            //Invoke
            _onPlayerTimeChanged.Invoke();
        }
    }

    /// <summary>
    /// The snapshot path is discarded; listeners only learn that a snapshot was taken.
    /// </summary>
    private void ump_OnPlayerSnapshotTaken(string path)
    {
        //Check if the object is destroyed before invoking
        if (this != null && _onPlayerSnapshotTaken != null)
        {
            //Invoke
            _onPlayerSnapshotTaken.Invoke();
        }
    }

    /// <summary>
    /// The position argument is discarded, as with the time handler.
    /// </summary>
    private void ump_OnPlayerPositionChanged(float position)
    {
        //Check if the object is destroyed before invoking
        if (this != null && _onPlayerPositionChanged != null)
        {
            //Invoke
            _onPlayerPositionChanged.Invoke();
        }
    }

    private void ump_OnPlayerEncounteredError()
    {
        //Check if the object is destroyed before invoking
        if (this != null && _onPlayerEncounteredError != null)
        {
            //Invoke
            _onPlayerEncounteredError.Invoke();
        }
    }
    #endregion
}
