/*
 * Holds a slider node's current value together with its range, step, display settings and coloured
 * ranges, and carries that value both ways between server frames and local edits. Frames reach
 * SetValue(IFrame), which stores any float they carry and raises the change callback tagged Eve.
 * Local edits go through SetValue(float), which marks the node as awaiting a response and raises
 * the callback tagged Model. Clone resets a new node with Init before copying this one into it.
 */
using System.Collections.Generic;

namespace syvelin.Eden {
	/// <summary>
	/// Slider component.
	/// </summary>
	public partial class SceneGraph
	{
		public class Slider : Base
		{
			// normalized value: 0 at min, 1 at max
			private float m_value = 0.0f;

			public float min;
			public float max;
			public float step;
			public int digits;
			public string suffix = string.Empty;
			public bool noLabel;
			// pairs of normalized bounds [from, to] of the coloured ranges
			public List<float> ranges = new List<float>();

			public Slider(Scene scene) : base(scene) { }

			public override EType eType { get { return EType.Slider; } }

			public override void Init()
			{
				base.Init ();
				m_value = 0.0f;
				min = 0.0f;
				max = 100.0f;
				step = 1.0f;
				digits = 0;
				suffix = string.Empty;
				noLabel = false;
				ranges.Clear();
			}

			public override void CopyFrom(Base node)
			{
				base.CopyFrom(node);
				Slider slider = node as Slider;
				if(slider != null)
				{
					min = slider.min;
					max = slider.max;
					step = slider.step;
					digits = slider.digits;
					suffix = slider.suffix;
					noLabel = slider.noLabel;
					// A new list is made, so edits to the copy's ranges leave the source's ranges
					// untouched.
					ranges = new List<float>(slider.ranges);
					m_value = slider.m_value;
				}
			}

			public override Base Clone()
			{
				Slider slider = new Slider(scene);
				slider.Init();
				slider.CopyFrom(this);
				return slider;
			}

			public override string ToString()
			{
				return string.Format("[Slider] type={0},reference={1},name={2}", 
					eType,
					reference,
					name);
			}

			public float value { get { return m_value; } }

			public override bool HasValueEqualTo(string strCompare) { return ValueToString() == strCompare; }

			public override void SetValue(IFrame frame)
			{
				base.SetValue(frame);
				// Only physical or response frames end the wait that a local SetValue began; a
				// float frame of any other scope still updates the value but leaves the wait in
				// place.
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
