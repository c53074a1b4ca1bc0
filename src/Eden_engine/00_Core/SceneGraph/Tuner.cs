/*
 * Holds a tuner node's value with its range, step, digits, suffix, label flag and text formats,
 * and keeps the value in step with the server. Float frames store the value and raise the change
 * callback tagged Eve. A local SetValue raises the callback tagged Model only when the value
 * actually changes. It then marks the node as awaiting a response and, while the scene recorder
 * records, logs the value's text form.
 */
using System.Collections.Generic;

namespace syvelin.Eden {
	/// <summary>
	/// Tuner component.
	/// </summary>
	public partial class SceneGraph
	{
		public class Tuner : Base
		{
			private float m_value = 0.0f;

			public float min;
			public float max;
			public float step;
			public int digits;
			public string suffix = string.Empty;
			public bool noLabel;

			// [async numeric representation]
			public List<TextFormat> TextFormat = new List<TextFormat>();

			public Tuner(Scene scene) : base(scene) { }

			public override EType eType { get { return EType.Tuner; } }

			public override void Init()
			{
				base.Init ();
				m_value = 0.0f;
				min = 0.0f;
				max = 100.0f;
				step = 1.0f;
				digits = 1;
				suffix = string.Empty;
				noLabel = false;
				TextFormat.Clear();
			}

			public override void CopyFrom(Base node)
			{
				base.CopyFrom(node);
				Tuner tuner = node as Tuner;
				if(tuner != null)
				{
					min = tuner.min;
					max = tuner.max;
					step = tuner.step;
					digits = tuner.digits;
					suffix = tuner.suffix;
					noLabel = tuner.noLabel;
					// Cloning each format gives the copy its own TextFormat objects.
					TextFormat = tuner.TextFormat.ConvertAll(format => format.Clone());
					m_value = tuner.m_value;
				}
			}

			public override Base Clone()
			{
				Tuner tuner = new Tuner(scene);
				tuner.Init();
				// Init first gives the new tuner its defaults, then CopyFrom overwrites them from
				// this one.
				tuner.CopyFrom(this);
				return tuner;
			}

			public override string ToString()
			{
				return string.Format("[Tuner] type={0},reference={1},name={2}", 
					eType,
					reference,
					name);
			}

			public float value { get { return m_value; } }

			public override bool HasValueEqualTo(string strCompare) { return ValueToString() == strCompare; }

			public override void SetValue(IFrame frame)
			{
				base.SetValue(frame);
				if(frame.scope == EProtocolDataFrameScope.Physical || frame.scope == EProtocolDataFrameScope.Response) { m_isWaitingResponse = false; }
				if(frame.typeValue == EValue.Float)
				{
					m_value = frame.GetAsFloat();
					if(m_onValueChangeCallback != null) { m_onValueChangeCallback(this, EChanger.Eve); }
				}
			}

			public void SetValue(float value)
			{
				// The comparison is an exact float comparison: setting 21.5 over 21.5 raises no
				// callback and records nothing.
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
