/*
 * Holds a web node's text value, which only server frames can change. A CharString frame replaces
 * the text and raises the change callback tagged Eve; frames of other value types leave it as is.
 */
namespace syvelin.Eden {
	/// <summary>
	/// Web component.
	/// </summary>
	public partial class SceneGraph
	{
		public class Web : Base
		{
			// the server carries the address of the page
			private string m_value = string.Empty;

			public Web(Scene scene) : base(scene) { }

			public override EType eType { get { return EType.Web; } }

			public override void Init()
			{
				base.Init ();
				m_value = string.Empty;
			}

			public override string ToString()
			{
				return string.Format("[Web] type={0},reference={1},name={2}", 
					eType,
					reference,
					name);
			}

			public string value { get { return m_value; } }

			public override void SetValue(IFrame frame)
			{
				base.SetValue(frame);
				// Physical and response frames also end any pending wait on the node.
				if(frame.scope == EProtocolDataFrameScope.Physical || frame.scope == EProtocolDataFrameScope.Response) { m_isWaitingResponse = false; }
				if(frame.typeValue == EValue.CharString)
				{
					m_value = frame.GetAsString();
					if(m_onValueChangeCallback != null) { m_onValueChangeCallback(this, EChanger.Eve); }
				}
			}
		}
	}
}
