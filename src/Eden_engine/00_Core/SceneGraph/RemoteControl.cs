/*
 * Lists the multimedia devices a remote control covers. Physical or response frames end a pending
 * wait, and UChar frames notify listeners as an Eve change.
 */
using syvelin.Logic.Parser.Eden;
using System.Collections.Generic;

namespace syvelin.Eden {

	/// <summary>
	/// RemoteControl component.
	/// </summary>
	public partial class SceneGraph
	{
		public class RemoteControl : Base
		{
			public RemoteControl(Scene scene) : base(scene) { }

			public override EType eType { get { return EType.RemoteControl; } }
			/// <summary>
			/// Created once with the instance; Init does not clear it.
			/// </summary>
			public List<MultimediaDevice> multimediaDevice = new List<MultimediaDevice>();

			public override void Init()
			{
				base.Init ();
			}

			public override string ToString()
			{
				return string.Format("[RemoteControl] type={0},reference={1},name={2}", 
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
		}
	}
}
