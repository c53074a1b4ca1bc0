/*
 * Drives recording, saving and playback of a remote scenario as a logic node.
 * SetValue(ESceneRecorderState) starts the scene recorder for Recording. For StopAndSave, Play and
 * Stop it fills logicCommand with the command and JSON arguments to send. The node then waits for
 * a response, except while recording, which is confirmed at once with a second callback. The list
 * of recorded steps and the play mode are held for callers to read and set.
 */
using System.Collections.Generic;

namespace syvelin.Eden
{
	/// <summary>
	/// RemoteScenario component: records what the person sets, saves it on the server and plays it (logic component).
	/// </summary>
	public partial class SceneGraph
	{
		public partial class RemoteScenario : Base
		{
			private ESceneRecorderState m_value = ESceneRecorderState.Unknown;
			private ESceneRecorderPlayMode m_playMode = ESceneRecorderPlayMode.Unknown;
			private bool _isListReady = false;
			private LogicCommand m_logicCommand = new LogicCommand();

			// the recorded steps, as the server last gave them (remotescenario_get)
			public List<RemoteScenarioSummary> components = null;

			public RemoteScenario(Scene scene) : base(scene) { }

			public override EType eType { get { return EType.RemoteScenario; } }

			public override void Init()
			{
				base.Init ();
				m_isLogicComponent = true;
				m_value = ESceneRecorderState.Unknown;
				m_playMode = ESceneRecorderPlayMode.Unknown;
				_isListReady = false;
				m_logicCommand.Init();
				components = null;
			}

			public override string ToString()
			{
				return string.Format("[RemoteScenario] type={0},reference={1},name={2}", 
					eType,
					reference,
					name);
			}

			public ESceneRecorderState value { get { return m_value; } }

			public ESceneRecorderPlayMode playMode
			{
				get { return m_playMode; }
				set { m_playMode = value; }
			}

			public bool isListReady { get { return _isListReady; } }

			// the message that DispatchNodeValue sends for the last value the person set
			public LogicCommand logicCommand { get { return m_logicCommand; } }

			public void SetValue(ESceneRecorderState value)
			{
				if(m_value == value) { return; }

				SceneRecorder sr = scene.sceneRecorder as SceneRecorder;
				// Read before m_value is overwritten, so StopAndSave can tell whether a recording
				// was in progress.
				bool wasRecording = (m_value == ESceneRecorderState.Recording) ? true : false;
				// Cleared on every change so that a command from an earlier value is never left
				// behind. For Recording, or for StopAndSave without a recording in progress, it
				// stays empty.
				m_logicCommand.Init();
				switch(value)
				{
					case ESceneRecorderState.Recording:
						if(sr != null) { sr.Start(reference); }
						break;

					case ESceneRecorderState.StopAndSave:
						if(sr != null && wasRecording)
						{
							// The recorder takes the play mode before its content is turned into
							// the arguments and before it is stopped.
							sr.playMode = m_playMode;
							m_logicCommand.wantsReturn = true;
							m_logicCommand.command = "remotescenario_set";
							m_logicCommand.args = sr.ToLogicString();
							sr.Stop();
						}
						break;

					case ESceneRecorderState.Play:
					case ESceneRecorderState.Stop:
						m_logicCommand.wantsReturn = true;
						m_logicCommand.command = "remotescenario_value_set";
						// Play sends {"value":1} and Stop sends {"value":0}.
						m_logicCommand.args = "{\"value\":" + ((value == ESceneRecorderState.Play) ? 1 : 0) + "}";
						break;
				}

				m_value = value;
				m_isWaitingResponse = true;
				if(m_onValueChangeCallback != null) { m_onValueChangeCallback(this, EChanger.Model); }

				// recording stays in this client: no answer will come
				if(m_value == ESceneRecorderState.Recording)
				{
					m_isWaitingResponse = false;
					if(m_onValueChangeCallback != null) { m_onValueChangeCallback(this, EChanger.Eve); }
				}
			}
		}
	}
}
