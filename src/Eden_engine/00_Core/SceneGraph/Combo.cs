/*
 * Holds a one-byte selection for a combo node, with a list of descriptions (one per value) and a
 * view-only flag. Incoming UChar frames and local SetValue(byte) calls both store the byte and
 * raise the callback, tagged Eve or Model. A local change also sets the waiting flag and, while
 * the scene recorder is recording, adds the value as decimal text. Clone runs Init before
 * CopyFrom, so every field starts from defaults.
 */
using System.Collections.Generic;

namespace syvelin.Eden {
	/// <summary>
	/// Combo component.
	/// </summary>
	public partial class SceneGraph
	{
		public class Combo : Base
		{
			private byte m_value = 0x00;

			// one description (and one icon) for each value
			public List<string> descriptions = new List<string>();
			public bool onlyView;

			public Combo(Scene scene) : base(scene) { }

			public override EType eType { get { return EType.Combo; } }

			public override void Init()
			{
				base.Init ();
				m_value = 0x00;
				descriptions.Clear();
				onlyView = false;
			}

			public override void CopyFrom(Base node)
			{
				base.CopyFrom(node);
				Combo combo = node as Combo;
				if(combo != null)
				{
					// The list is copied, so adding or removing descriptions on a clone leaves the
					// source's list as it was.
					descriptions = new List<string>(combo.descriptions);
					onlyView = combo.onlyView;
					m_value = combo.m_value;
				}
			}

			public override Base Clone()
			{
				Combo combo = new Combo(scene);
				combo.Init();
				combo.CopyFrom(this);
				return combo;
			}

			public override string ToString()
			{
				return string.Format("[Combo] type={0},reference={1},name={2}", 
					eType,
					reference,
					name);
			}

			public byte value { get { return m_value; } }

			/// <summary>
			/// Compares decimal text, so a value of 3 matches "3" but not "03".
			/// </summary>
			public override bool HasValueEqualTo(string strCompare) { return ValueToString() == strCompare; }

			public override void SetValue(IFrame frame)
			{
				base.SetValue(frame);
				if(frame.scope == EProtocolDataFrameScope.Physical || frame.scope == EProtocolDataFrameScope.Response) { m_isWaitingResponse = false; }
				if(frame.typeValue == EValue.UChar)
				{
					m_value = frame.GetAsUChar();
					if(m_onValueChangeCallback != null) { m_onValueChangeCallback(this, EChanger.Eve); }
				}
			}

			public void SetValue(byte value)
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
