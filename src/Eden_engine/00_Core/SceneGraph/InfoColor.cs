/*
 * Holds a one-byte state for an info node together with two colours, which Init resets in place
 * rather than replacing. Apart from Init, the byte is written only by UChar frames, each raising
 * the callback tagged EChanger.Eve. Frames of any type still clear the waiting flag when their
 * scope is Physical or Response.
 */
namespace syvelin.Eden {
	/// <summary>
	/// InfoColor component.
	/// </summary>
	public partial class SceneGraph
	{
		public class InfoColor : Base
		{
			private byte m_value = 0x00;

			public ColorByte color0 = new ColorByte();
			public ColorByte color1 = new ColorByte();

			public InfoColor(Scene scene) : base(scene) { }

			public override EType eType { get { return EType.InfoColor; } }

			public override void Init()
			{
				base.Init ();
				m_value = 0x00;
				color0.Init();
				color1.Init();
			}

			public override string ToString()
			{
				return string.Format("[InfoColor] type={0},reference={1},name={2}", 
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
