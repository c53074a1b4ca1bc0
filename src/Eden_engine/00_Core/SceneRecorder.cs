/*
 * Records value changes as flat string triples of uid, value and milliseconds since the previous
 * entry while recording is on, and serializes them as JSON-style text ending with a playMode
 * entry. Start stops, clears the records and fires Recording; Stop resets state without firing;
 * Abort also fires Stop.
 */
using System;
using System.Collections.Generic;

namespace syvelin.Eden
{
	public class SceneRecorder : ISceneRecorder
	{
		public SceneRecorder()
		{
		}

		public SceneRecorderEvent onRecordingStateChange
		{
			get
			{
				return this._onRecordingStateChange;
			}
			set
			{
				this._onRecordingStateChange = value;
			}
		}

		public bool isRecording
		{
			get
			{
				return this.m_isRecording;
			}
		}

		public string pid
		{
			get
			{
				return this.m_pid;
			}
		}

		public ESceneRecorderPlayMode playMode
		{
			get
			{
				return this.m_playMode;
			}
			set
			{
				this.m_playMode = value;
			}
		}

		public void Start(string pid)
		{
			this.Stop();
			this.m_records.Clear();
			this.m_pid = pid;
			this.m_isRecording = true;
			this.m_time = DateTime.Now;
			if (this._onRecordingStateChange != null)
			{
				this._onRecordingStateChange(ESceneRecorderState.Recording);
			}
		}

		public void Stop()
		{
			this.m_pid = string.Empty;
			this.m_isRecording = false;
		}

		/// <summary>
		/// Three strings are stored per entry, so Count-3 is the last uid and Count-2 its value.
		/// With bOverwriteLastValue and the same uid, the value is replaced in place and the old
		/// duration is kept. A negative duration stores the time elapsed since the previous Add or
		/// Start, truncated to uint; for example, 250.7 ms gives "250". m_time is reset even when
		/// an entry is overwritten.
		/// </summary>
		public void Add(string uid, string strValue, bool bOverwriteLastValue = false, int duration = -1)
		{
			if (this.m_isRecording)
			{
				bool flag = true;
				if (this.m_records.Count > 0 && bOverwriteLastValue && uid == this.m_records[this.m_records.Count - 3])
				{
					this.m_records[this.m_records.Count - 2] = strValue;
					flag = false;
				}
				if (flag)
				{
					this.m_records.Add(uid);
					this.m_records.Add(strValue);
					if (duration < 0)
					{
						this.m_records.Add(((uint)(DateTime.Now - this.m_time).TotalMilliseconds).ToString());
					}
					else
					{
						this.m_records.Add(duration.ToString());
					}
				}
				this.m_time = DateTime.Now;
			}
		}

		/// <summary>
		/// Each triple becomes an object, with commas between them. The play mode is appended as
		/// its integer; with no records the result is {"records":[{"playMode":"N"}]}, where N is
		/// that integer.
		/// </summary>
		public string ToLogicString()
		{
			string text = "{\"records\":[";
			for (int i = 0; i < this.m_records.Count; i += 3)
			{
				text += "{\"pid\":\"" + this.m_records[i] + "\",\"value\":\"" + this.m_records[i + 1] + "\",\"ms_duration\":\"" + this.m_records[i + 2] + "\"}";
				if (i < this.m_records.Count - 3)
				{
					text += ",";
				}
			}
			string str = text;
			text = str + (this.m_records.Count > 0 ? "," : "") + "{\"playMode\":\"" + (int)this.m_playMode + "\"}";
			return text + "]}";
		}

		public void Clear()
		{
			this.m_records.Clear();
		}

		/// <summary>
		/// Same layout as ToLogicString, with the recording pid added in front.
		/// </summary>
		public override string ToString()
		{
			string text = "{\"pid\":\"" + this.m_pid + "\",\"records\":[";
			for (int i = 0; i < this.m_records.Count; i += 3)
			{
				text += "{\"pid\":\"" + this.m_records[i] + "\",\"value\":\"" + this.m_records[i + 1] + "\",\"ms_duration\":\"" + this.m_records[i + 2] + "\"}";
				if (i < this.m_records.Count - 3)
				{
					text += ",";
				}
			}
			string str = text;
			text = str + (this.m_records.Count > 0 ? "," : "") + "{\"playMode\":\"" + (int)this.m_playMode + "\"}";
			return text + "]}";
		}

		public void Abort()
		{
			this.m_pid = string.Empty;
			this.m_isRecording = false;
			if (this._onRecordingStateChange != null)
			{
				this._onRecordingStateChange(ESceneRecorderState.Stop);
			}
		}

		private bool m_isRecording;

		private string m_pid = string.Empty;

		private DateTime m_time = DateTime.Now;

		private List<string> m_records = new List<string>();

		private ESceneRecorderPlayMode m_playMode = ESceneRecorderPlayMode.Unknown;

		private SceneRecorderEvent _onRecordingStateChange;
	}
}
