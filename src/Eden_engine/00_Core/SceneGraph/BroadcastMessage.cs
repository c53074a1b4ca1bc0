/*
 * A scene component that holds the latest text of the server's broadcast message and notifies a
 * listener whenever a text frame updates it.
 */
namespace syvelin.Eden {
	/// <summary>
	/// BroadcastMessage component: the system message the server sends to every client.
	/// </summary>
	public partial class SceneGraph
	{
		public class BroadcastMessage : Base
		{
			private string m_value = string.Empty;

			public BroadcastMessage(Scene scene) : base(scene) { }

			public override EType eType { get { return EType.BroadcastMessage; } }

			public override void Init()
			{
				base.Init ();
				m_value = string.Empty;
			}

			public override string ToString()
			{
				return string.Format("[BroadcastMessage] type={0},reference={1},name={2}", 
					eType,
					reference,
					name);
			}

			public string value { get { return m_value; } }

			public override void SetValue(IFrame frame)
			{
				base.SetValue(frame);
				// A Physical push or a Response ends any pending wait; a Request frame leaves the
				// flag as it is.
				if(frame.scope == EProtocolDataFrameScope.Physical || frame.scope == EProtocolDataFrameScope.Response) { m_isWaitingResponse = false; }
				// Only CharString payloads change the value and fire the callback, with
				// EChanger.Eve as the source; other types keep the last message.
				if(frame.typeValue == EValue.CharString)
				{
					m_value = frame.GetAsString();
					if(m_onValueChangeCallback != null) { m_onValueChangeCallback(this, EChanger.Eve); }
				}
			}
		}
	}
}
