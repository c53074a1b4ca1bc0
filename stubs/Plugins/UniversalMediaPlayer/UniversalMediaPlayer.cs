// Stand-in for UniversalMediaPlayer (the UMP plugin that plays RTSP and other video streams
// through LibVLC): there is no video player here. It keeps its settings and its listeners;
// Prepare and Play open nothing and raise Opening, then EncounteredError; Stop raises Stopped.
using System;
using UnityEngine;

public class UniversalMediaPlayer : MonoBehaviour
{
    private event Action _opening, _stopped, _error;

    public bool Mute { get; set; }
    public string Path { get; set; }
    public GameObject[] RenderingObjects { get; set; }

    public void Prepare()
    {
        Debug.Log("UniversalMediaPlayer stand-in: no video player for " + Path);
        _opening?.Invoke();
        _error?.Invoke();
    }

    public void Play() { Prepare(); }
    public void Stop() { _stopped?.Invoke(); }
    public void Release() { }

    public void AddOpeningEvent(Action listener) { _opening += listener; }
    public void AddStoppedEvent(Action listener) { _stopped += listener; }
    public void AddEncounteredErrorEvent(Action listener) { _error += listener; }

    // the events that a player without video never raises
    public void AddPausedEvent(Action listener) { }
    public void AddPlayingEvent(Action listener) { }
    public void AddPreparedEvent(Action<Texture2D> listener) { }
    public void AddBufferingEvent(Action<float> listener) { }
    public void AddEndReachedEvent(Action listener) { }
    public void AddTimeChangedEvent(Action<long> listener) { }
    public void AddSnapshotTakenEvent(Action<string> listener) { }
    public void AddPositionChangedEvent(Action<float> listener) { }
}
