/*
 * Holds a one-byte scenario state and the hardware flag; Init zeroes both, and Clone runs Init
 * before CopyFrom so the copy takes both from the source. UChar frames overwrite the state and
 * raise the callback tagged EChanger.Eve. SetValue(byte) acts only on a different value: it marks
 * the node as waiting, raises EChanger.Model and records the decimal text while the scene recorder
 * is recording.
 */
namespace syvelin.Eden {
	/// <summary>
	/// Scenario component.
	/// </summary>
	public partial class SceneGraph
	{
		public class Scenario : Base
		{
			private byte m_value = 0x00;

			// false for a scenario the eve-ghost gateway plays
			public bool isHardware;

			public Scenario(Scene scene) : base(scene) { }

			public override EType eType { get { return EType.Scenario; } }

			public override void Init()
			{
				base.Init ();
				m_value = 0x00;
				isHardware = false;
			}

			public override void CopyFrom(Base node)
			{
				base.CopyFrom(node);
				Scenario scenario = node as Scenario;
				if(scenario != null)
				{
					isHardware = scenario.isHardware;
					m_value = scenario.m_value;
				}
			}

			public override Base Clone()
			{
				Scenario scenario = new Scenario(scene);
				scenario.Init();
				scenario.CopyFrom(this);
				return scenario;
			}

			public override string ToString()
			{
				return string.Format("[Scenario] type={0},reference={1},name={2}", 
					eType,
					reference,
					name);
			}

			public byte value { get { return m_value; } }

			/// <summary>
			/// Compares decimal text; for example, a state of 2 matches "2" only.
			/// </summary>
			public override bool HasValueEqualTo(string strCompare) { return ValueToString() == strCompare; }

			public override void SetValue(IFrame frame)
			{
				base.SetValue(frame);
				// Physical or Response frames clear the waiting flag even when they carry no UChar
				// value.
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
