/*
 * Holds a one-byte pulse state and a reversed flag; Init zeroes both, and Clone applies Init then
 * CopyFrom. Incoming UChar frames overwrite the byte and raise the callback tagged EChanger.Eve.
 * SetValue(byte) acts only when the value differs: it sets the waiting flag, raises EChanger.Model
 * and records the decimal text if the scene recorder is recording.
 */
namespace syvelin.Eden {
	/// <summary>
	/// Pulse component.
	/// </summary>
	public partial class SceneGraph
	{
		public class Pulse : Base
		{
			private byte m_value = 0x00;

			public bool reversed;

			public Pulse(Scene scene) : base(scene) { }

			public override EType eType { get { return EType.Pulse; } }

			public override void Init()
			{
				base.Init ();
				m_value = 0x00;
				reversed = false;
			}

			public override void CopyFrom(Base node)
			{
				base.CopyFrom(node);
				Pulse pulse = node as Pulse;
				if(pulse != null)
				{
					reversed = pulse.reversed;
					m_value = pulse.m_value;
				}
			}

			public override Base Clone()
			{
				Pulse pulse = new Pulse(scene);
				pulse.Init();
				pulse.CopyFrom(this);
				return pulse;
			}

			public override string ToString()
			{
				return string.Format("[Pulse] type={0},reference={1},name={2}", 
					eType,
					reference,
					name);
			}

			public byte value { get { return m_value; } }

			/// <summary>
			/// Matches decimal text only; for example, a value of 1 equals "1".
			/// </summary>
			public override bool HasValueEqualTo(string strCompare) { return ValueToString() == strCompare; }

			public override void SetValue(IFrame frame)
			{
				base.SetValue(frame);
				// The waiting flag clears for Physical or Response frames whatever their value
				// type, because this runs before the type check.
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
					// The recorder gets the reference with the value as decimal text; for example,
					// 255 is stored as "255".
					if(scene.sceneRecorder != null && scene.sceneRecorder.isRecording) { scene.sceneRecorder.Add(reference, ValueToString(), false, -1); }
				}
			}

			public override string ValueToString() { return m_value.ToString(); }
		}
	}
}
