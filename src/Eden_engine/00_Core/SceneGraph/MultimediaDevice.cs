/*
 * Bundles a title, an icon flag and links to a navigation pad, a key pad and one extra component,
 * none of which is created here. Physical or response frames clear the pending-response flag, and
 * only UChar frames notify listeners.
 */
using syvelin.Logic.Parser.Eden;

namespace syvelin.Eden {
	/// <summary>
	/// MultimediaDevice component.
	/// </summary>
	public partial class SceneGraph
	{
		public class MultimediaDevice : Base
		{

			public string title = string.Empty;
			public bool hideIcon;
			/// <summary>
			/// Init does not reset these links, so they survive a re-initialisation.
			/// </summary>
			public NavigationPad navigator;
			public KeyPad keyPad;
			public Base more;

			public MultimediaDevice(Scene scene) : base(scene) { }

			public override EType eType { get { return EType.MultimediaDevice; } }

			public override void Init()
			{
				base.Init ();
			}

			public override string ToString()
			{
				return string.Format("[MultimediaDevice] type={0},reference={1},name={2}", 
					eType,
					reference,
					name);
			}

			public override void SetValue(IFrame frame)
			{
				base.SetValue(frame);
				if(frame.scope == EProtocolDataFrameScope.Physical || frame.scope == EProtocolDataFrameScope.Response) { m_isWaitingResponse = false; }
				if(frame.typeValue == EValue.UChar)
				{
					if(m_onValueChangeCallback != null) { m_onValueChangeCallback(this, EChanger.Eve); }
				}
			}

			public void SetValue(int index, int option, int value)
			{
			}
		}
	}
}
