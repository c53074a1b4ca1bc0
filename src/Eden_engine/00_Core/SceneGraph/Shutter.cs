/*
 * Holds a shutter command state, which is Stop by default and after Init. UChar frames cast their
 * byte straight to EShutterValue and raise the callback tagged EChanger.Eve.
 * SetValue(EShutterValue) raises EChanger.Model and records the state's number while the scene
 * recorder is recording. Clone runs Init before CopyFrom.
 */
namespace syvelin.Eden {
	/// <summary>
	/// Shutter component.
	/// </summary>
	public partial class SceneGraph
	{
		public class Shutter : Base
		{
			private EShutterValue m_value = EShutterValue.Stop;

			public Shutter(Scene scene) : base(scene) { }

			public override EType eType { get { return EType.Shutter; } }

			public override void Init()
			{
				base.Init ();
				m_value = EShutterValue.Stop;
			}

			public override void CopyFrom(Base node)
			{
				base.CopyFrom(node);
				Shutter shutter = node as Shutter;
				if(shutter != null) { m_value = shutter.m_value; }
			}

			public override Base Clone()
			{
				Shutter shutter = new Shutter(scene);
				shutter.Init();
				shutter.CopyFrom(this);
				return shutter;
			}

			public override string ToString()
			{
				return string.Format("[Shutter] type={0},reference={1},name={2}", 
					eType,
					reference,
					name);
			}

			public EShutterValue value { get { return m_value; } }

			public override bool HasValueEqualTo(string strCompare) { return ValueToString() == strCompare; }

			public override void SetValue(IFrame frame)
			{
				base.SetValue(frame);
				if(frame.scope == EProtocolDataFrameScope.Physical || frame.scope == EProtocolDataFrameScope.Response) { m_isWaitingResponse = false; }
				if(frame.typeValue == EValue.UChar)
				{
					// The cast takes the byte as the enum's number, so those numbers must match
					// the ones the frames carry.
					m_value = (EShutterValue)frame.GetAsUChar();
					if(m_onValueChangeCallback != null) { m_onValueChangeCallback(this, EChanger.Eve); }
				}
			}

			public void SetValue(EShutterValue value)
			{
				// stop, open and close are commands: each touch sends one
				m_value = value;
				// With no equality check, repeating the current command still sets the waiting
				// flag, raises the callback and adds a recorder entry.
				m_isWaitingResponse = true;
				if(m_onValueChangeCallback != null) { m_onValueChangeCallback(this, EChanger.Model); }
				if(scene.sceneRecorder != null && scene.sceneRecorder.isRecording) { scene.sceneRecorder.Add(reference, ValueToString(), false, -1); }
			}

			public override string ValueToString() { return ((int)m_value).ToString(); }
		}
	}
}
