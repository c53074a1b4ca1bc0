/*
 * Holds a thermostat node's set point, its allowed range and step, and its list of text formats,
 * and moves the set point between server frames and local edits. Float frames store the value and
 * raise the change callback tagged Eve. A local SetValue that changes the value marks the node as
 * awaiting a response and raises the callback tagged Model. While the scene recorder records, it
 * also logs the value's text form.
 */
using System.Collections.Generic;

namespace syvelin.Eden {
	/// <summary>
	/// Thermostat component: the set point.
	/// </summary>
	public partial class SceneGraph
	{
		public class Thermostat : Base
		{
			private float m_value = 0.0f;

			public float min;
			public float max;
			public float step;

			// [async numeric representation]
			public List<TextFormat> TextFormat = new List<TextFormat>();

			public Thermostat(Scene scene) : base(scene) { }

			public override EType eType { get { return EType.Thermostat; } }

			public override void Init()
			{
				base.Init ();
				m_value = 0.0f;
				min = 5.0f;
				max = 40.0f;
				step = 0.5f;
				TextFormat.Clear();
			}

			public override void CopyFrom(Base node)
			{
				base.CopyFrom(node);
				Thermostat thermostat = node as Thermostat;
				if(thermostat != null)
				{
					min = thermostat.min;
					max = thermostat.max;
					step = thermostat.step;
					// Each TextFormat is cloned, so the copy's formats are separate objects and
					// edits to one node's formats never reach the other's.
					TextFormat = thermostat.TextFormat.ConvertAll(format => format.Clone());
					m_value = thermostat.m_value;
				}
			}

			public override Base Clone()
			{
				Thermostat thermostat = new Thermostat(scene);
				thermostat.Init();
				thermostat.CopyFrom(this);
				return thermostat;
			}

			public override string ToString()
			{
				return string.Format("[Thermostat] type={0},reference={1},name={2}", 
					eType,
					reference,
					name);
			}

			public float value { get { return m_value; } }

			public override bool HasValueEqualTo(string strCompare) { return ValueToString() == strCompare; }

			public override void SetValue(IFrame frame)
			{
				base.SetValue(frame);
				// Only physical or response frames clear the wait flag; other scopes leave it set
				// even when they update the value.
				if(frame.scope == EProtocolDataFrameScope.Physical || frame.scope == EProtocolDataFrameScope.Response) { m_isWaitingResponse = false; }
				if(frame.typeValue == EValue.Float)
				{
					m_value = frame.GetAsFloat();
					if(m_onValueChangeCallback != null) { m_onValueChangeCallback(this, EChanger.Eve); }
				}
			}

			public void SetValue(float value)
			{
				if(m_value != value)
				{
					m_value = value;
					m_isWaitingResponse = true;
					if(m_onValueChangeCallback != null) { m_onValueChangeCallback(this, EChanger.Model); }
					if(scene.sceneRecorder != null && scene.sceneRecorder.isRecording) { scene.sceneRecorder.Add(reference, ValueToString(), false, -1); }
				}
			}

			public override string ValueToString() { return m_value.ToString(); }
		}
	}
}
