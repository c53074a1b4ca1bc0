/*
 * Holds a one-byte state for an info node with two colours and two texts. Init resets the colours
 * in place and empties both texts. Apart from Init, the byte is written only by UChar frames, each
 * raising the callback tagged EChanger.Eve. Frames of any type clear the waiting flag when their
 * scope is Physical or Response.
 */
namespace syvelin.Eden {
	/// <summary>
	/// InfoText component.
	/// </summary>
	public partial class SceneGraph
	{
		public class InfoText : Base
		{
			private byte m_value = 0x00;

			public ColorByte color0 = new ColorByte();
			public ColorByte color1 = new ColorByte();
			public string text0 = string.Empty;
			public string text1 = string.Empty;

			public InfoText(Scene scene) : base(scene) { }

			public override EType eType { get { return EType.InfoText; } }

			public override void Init()
			{
				base.Init ();
				m_value = 0x00;
				color0.Init();
				color1.Init();
				text0 = text1 = string.Empty;
			}

			public override string ToString()
			{
				return string.Format("[InfoText] type={0},reference={1},name={2}", 
					eType,
					reference,
					name);
			}

			public byte value { get { return m_value; } }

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
		}
	}
}
