namespace syvelin.Eden
{
	public enum ESceneRecorderState
	{
		Stop,
		Play,
		Recording,
		StopAndSave,
		Unknown
	}

	public enum ESceneRecorderPlayMode
	{
		Sunrise,
		Sunset,
		Normal,
		Unknown
	}

	/// <summary>
	/// Receives the recorder state, for listeners that follow recording.
	/// </summary>
	public delegate void SceneRecorderEvent(ESceneRecorderState state);

	/// <summary>
	/// Records the values the person sets while a remote scenario is being recorded.
	/// </summary>
	public interface ISceneRecorder
	{
		bool isRecording { get; }

		void Add(string uid, string strValue, bool bOverwriteLastValue = false, int duration = -1);
		void Abort();
	}
}
