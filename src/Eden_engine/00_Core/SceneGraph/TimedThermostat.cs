/*
 * Holds a chronothermostat node's on/off mode and a table of 168 hourly set points, one for each
 * hour of each weekday. A UChar frame updates the mode alone, while an array frame carries the
 * mode byte followed by the whole table. Locally the mode, a single hour or the whole table can be
 * set. Every path raises the change callback, tagged Eve for frames and Model for local edits, but
 * only a mode change is logged to the scene recorder. The text form, and so HasValueEqualTo,
 * covers the mode only.
 */
using System;

namespace syvelin.Eden {
	/// <summary>
	/// TimedThermostat (chronothermostat) component: a mode and a set point for each hour of the week.
	/// </summary>
	public partial class SceneGraph
	{
		public class TimedThermostat : Base
		{
			private const int DAYS = 7;
			private const int HOURS = 24;
			// bytes of the temperatures sent after the mode: 7 days x 24 hours x 4 bytes (float)
			public const int TEMPERATURE_SIZE = DAYS * HOURS * sizeof(float);

			private byte m_mode = 0x00;
			private float[] m_temperatures = new float[DAYS * HOURS];

			public float min;
			public float max;
			public float step;

			public TimedThermostat(Scene scene) : base(scene) { }

			public override EType eType { get { return EType.TimedThermostat; } }

			public override void Init()
			{
				base.Init ();
				m_mode = 0x00;
				// A new array replaces the old one, so a reference taken earlier through
				// temperatures stops following the node.
				m_temperatures = new float[DAYS * HOURS];
				min = 5.0f;
				max = 40.0f;
				step = 0.5f;
			}

			public override void CopyFrom(Base node)
			{
				base.CopyFrom(node);
				TimedThermostat timedThermostat = node as TimedThermostat;
				if(timedThermostat != null)
				{
					min = timedThermostat.min;
					max = timedThermostat.max;
					step = timedThermostat.step;
					m_mode = timedThermostat.m_mode;
					// The array is cloned, so the copy and the source never share hourly values.
					m_temperatures = (float[])timedThermostat.m_temperatures.Clone();
				}
			}

			public override Base Clone()
			{
				TimedThermostat timedThermostat = new TimedThermostat(scene);
				timedThermostat.Init();
				timedThermostat.CopyFrom(this);
				return timedThermostat;
			}

			public override string ToString()
			{
				return string.Format("[TimedThermostat] type={0},reference={1},name={2}", 
					eType,
					reference,
					name);
			}

			// 0: off, 1: on
			public byte mode { get { return m_mode; } }

			// index: day * 24 + hour
			public float[] temperatures { get { return m_temperatures; } }

			public override bool HasValueEqualTo(string strCompare) { return ValueToString() == strCompare; }

			public override void SetValue(IFrame frame)
			{
				base.SetValue(frame);
				if(frame.scope == EProtocolDataFrameScope.Physical || frame.scope == EProtocolDataFrameScope.Response) { m_isWaitingResponse = false; }
				if(frame.typeValue == EValue.UChar)
				{
					m_mode = frame.GetAsUChar();
					if(m_onValueChangeCallback != null) { m_onValueChangeCallback(this, EChanger.Eve); }
				}
				else if(frame.typeValue == EValue.Array && frame.GetAsArray().Length >= 1 + TEMPERATURE_SIZE)
				{
					// the mode and the temperatures, as the client sends them
					m_mode = frame.GetAsArray()[0];
					// Copies raw bytes into the floats, so each set point is read in the machine's
					// byte order, with byte 1 starting Monday 00:00 when day 0 is Monday.
					Buffer.BlockCopy(frame.GetAsArray(), 1, m_temperatures, 0, TEMPERATURE_SIZE);
					if(m_onValueChangeCallback != null) { m_onValueChangeCallback(this, EChanger.Eve); }
				}
			}

			public void SetValue(byte mode)
			{
				if(m_mode != mode)
				{
					m_mode = mode;
					m_isWaitingResponse = true;
					if(m_onValueChangeCallback != null) { m_onValueChangeCallback(this, EChanger.Model); }
					if(scene.sceneRecorder != null && scene.sceneRecorder.isRecording) { scene.sceneRecorder.Add(reference, ValueToString(), false, -1); }
				}
			}

			public void SetValue(int day, int hour, float value)
			{
				// An out-of-range day or hour is silently ignored; for a valid pair the index is
				// day × 24 + hour, so day 2 at 13:00 is entry 61.
				if(day < 0 || day >= DAYS || hour < 0 || hour >= HOURS) { return; }
				if(m_temperatures[day * HOURS + hour] != value)
				{
					m_temperatures[day * HOURS + hour] = value;
					m_isWaitingResponse = true;
					if(m_onValueChangeCallback != null) { m_onValueChangeCallback(this, EChanger.Model); }
				}
			}

			public void SetValue(float[] temperatures)
			{
				if(temperatures == null) { return; }
				// Copies only as many values as both arrays hold: a 24-entry array replaces only
				// the first day, and a longer one is cut to 168.
				Array.Copy(temperatures, m_temperatures, Math.Min(temperatures.Length, m_temperatures.Length));
				// Marks the wait and notifies even when every copied value was already equal.
				m_isWaitingResponse = true;
				if(m_onValueChangeCallback != null) { m_onValueChangeCallback(this, EChanger.Model); }
			}

			public override string ValueToString() { return m_mode.ToString(); }
		}
	}
}
