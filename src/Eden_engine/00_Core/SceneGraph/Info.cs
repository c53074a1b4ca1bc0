/*
 * Holds the text shown by an info node, built from frames of several value types or set locally,
 * with a list of text formats that Init clears. SetValue(string) acts only on a different text: it
 * marks the node as waiting and raises the callback tagged EChanger.Model, without touching the
 * scene recorder.
 */
using System;
using System.Collections.Generic;
using System.Globalization;

namespace syvelin.Eden {
	/// <summary>
	/// Info component.
	/// </summary>
	public partial class SceneGraph
	{
		public class Info : Base
		{
			private string m_value = string.Empty;

			// [async numeric representation]
			public List<TextFormat> TextFormat = new List<TextFormat>();

			public Info(Scene scene) : base(scene) { }

			public override EType eType { get { return EType.Info; } }

			public override void Init()
			{
				base.Init ();
				m_value = string.Empty;
				TextFormat.Clear();
			}

			public override string ToString()
			{
				return string.Format("[Info] type={0},reference={1},name={2}", 
					eType,
					reference,
					name);
			}

			public string value { get { return m_value; } }

			public override bool HasValueEqualTo(string strCompare)
			{
				// With OrdinalIgnoreCase, "ON" matches "on".
				return string.Equals(m_value, strCompare, StringComparison.OrdinalIgnoreCase);
			}

			public override void SetValue(IFrame frame)
			{
				base.SetValue(frame);
				if(frame.scope == EProtocolDataFrameScope.Physical || frame.scope == EProtocolDataFrameScope.Response) { m_isWaitingResponse = false; }
				switch(frame.typeValue)
				{
					case EValue.UChar:		m_value = frame.GetAsUChar().ToString(); break;
					// Floats use the invariant culture, so the decimal separator is always a dot;
					// for example, 2.5 becomes "2.5".
					case EValue.Float:		m_value = frame.GetAsFloat().ToString(CultureInfo.InvariantCulture); break;
					case EValue.Int:
					case EValue.CharString:	m_value = frame.GetAsString(); break;
					// Unhandled value types return before the callback and leave the text
					// unchanged.
					default: return;
				}
				if(m_onValueChangeCallback != null) { m_onValueChangeCallback(this, EChanger.Eve); }
			}

			public void SetValue(string value)
			{
				if(m_value != value)
				{
					m_value = value;
					m_isWaitingResponse = true;
					if(m_onValueChangeCallback != null) { m_onValueChangeCallback(this, EChanger.Model); }
				}
			}

			public override string ValueToString() { return m_value.ToString(); }
		}
	}
}
