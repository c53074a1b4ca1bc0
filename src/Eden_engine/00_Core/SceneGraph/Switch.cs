/*
 * Holds a switch node's byte value, its reversed flag and its mode, and moves the value between
 * server frames and local edits. UChar frames store the byte and raise the change callback tagged
 * Eve. Local edits mark the node as awaiting a response and raise the callback tagged Model; while
 * the scene recorder records, they also log the value's text form.
 */
namespace syvelin.Eden {
	/// <summary>
	/// Switch component.
	/// </summary>
	public partial class SceneGraph
	{
		public class Switch : Base
		{
			private byte m_value = 0x00;

			public bool reversed;
			public ESwitchMode switchMode = ESwitchMode.Normal;

			public Switch(Scene scene) : base(scene) { }

			public override EType eType { get { return EType.Switch; } }

			public override void Init()
			{
				base.Init ();
				m_value = 0x00;
				reversed = false;
				switchMode = ESwitchMode.Normal;
			}

			public override void CopyFrom(Base node)
			{
				base.CopyFrom(node);
				Switch aSwitch = node as Switch;
				if(aSwitch != null)
				{
					reversed = aSwitch.reversed;
					switchMode = aSwitch.switchMode;
					m_value = aSwitch.m_value;
				}
			}

			public override Base Clone()
			{
				Switch aSwitch = new Switch(scene);
				aSwitch.Init();
				aSwitch.CopyFrom(this);
				return aSwitch;
			}

			public override string ToString()
			{
				return string.Format("[Switch] type={0},reference={1},name={2}", 
					eType,
					reference,
					name);
			}

			public byte value { get { return m_value; } }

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
				// a send-only switch sends its value on every touch
				if(m_value != value || switchMode != ESwitchMode.Normal)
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
