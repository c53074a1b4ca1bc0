/*
 * Holds a list of key components. Every incoming frame is forwarded to listeners as an Eve change,
 * whatever its value type. The model-side SetValue only flags a pending response and reports a
 * Model change.
 */
using syvelin.Logic.Parser.Eden;
using System.Collections.Generic;
namespace syvelin.Eden {
	/// <summary>
	/// KeyPad component.
	/// </summary>
	public partial class SceneGraph
	{
		public class KeyPad : Base
		{
			public List<Base> Keys = new List<Base>();

			public KeyPad(Scene scene) : base(scene) { }

			public override EType eType { get { return EType.KeyPad; } }

			public override void Init()
			{
				base.Init ();
				// Clears the existing list in place, so any outside reference to Keys sees it
				// empty.
				Keys.Clear();
			}

			public override string ToString()
			{
				return string.Format("[KeyPad] type={0},reference={1},name={2}", 
					eType,
					reference,
					name);
			}

			public override void SetValue(IFrame frame)
			{
				base.SetValue(frame);
				if(frame.scope == EProtocolDataFrameScope.Physical || frame.scope == EProtocolDataFrameScope.Response) { m_isWaitingResponse = false; }
				if(m_onValueChangeCallback != null) { m_onValueChangeCallback(this, EChanger.Eve); }
			}

			public void SetValue(int index, int value)
			{
				m_isWaitingResponse = true;
				if(m_onValueChangeCallback != null) { m_onValueChangeCallback(this, EChanger.Model); }
			}
		}
	}
}
