/*
 * Holds a one-byte lock state plus the settings for asking a password: whether the state is
 * reversed, a fixed password, when to ask, and an optional text entry carrying a changeable
 * password. The state arrives in UChar frames or through SetValue(byte). SetValue(byte) marks the
 * node as waiting, raises the callback tagged EChanger.Model and, while the scene recorder
 * records, adds the state as decimal text. Clone is Init followed by CopyFrom.
 */
namespace syvelin.Eden {
	/// <summary>
	/// Lock component.
	/// </summary>
	public partial class SceneGraph
	{
		public class Lock : Base
		{
			private byte m_value = 0x00;

			public bool reversed;
			// the password as the project gives it, the gui compares its MD5
			public string password = string.Empty;
			public ELockPasswordRequest passwordRequest = ELockPasswordRequest.Always;
			// text entry whose info holds the password when it can change
			public TextEntry dynamicPassword;

			public Lock(Scene scene) : base(scene) { }

			public override EType eType { get { return EType.Lock; } }

			public override void Init()
			{
				base.Init ();
				m_value = 0x00;
				reversed = false;
				password = string.Empty;
				passwordRequest = ELockPasswordRequest.Always;
				dynamicPassword = null;
			}

			public override void CopyFrom(Base node)
			{
				base.CopyFrom(node);
				Lock aLock = node as Lock;
				if(aLock != null)
				{
					reversed = aLock.reversed;
					password = aLock.password;
					passwordRequest = aLock.passwordRequest;
					// The text entry is shared, not cloned, so a clone and its source point to the
					// same node.
					dynamicPassword = aLock.dynamicPassword;
					m_value = aLock.m_value;
				}
			}

			public override Base Clone()
			{
				Lock aLock = new Lock(scene);
				aLock.Init();
				aLock.CopyFrom(this);
				return aLock;
			}

			public override string ToString()
			{
				return string.Format("[Lock] type={0},reference={1},name={2}", 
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
				// A repeated value is ignored, so a second call with the same byte neither waits
				// nor records.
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
