/*
 * Holds a seat's string value along with links to a dynamic component and info nodes for its id
 * and name, all assigned elsewhere. String frames overwrite the value and notify as Eve.
 * SetValue(string) changes it from the model side, flags a pending response and notifies as Model.
 */
using UnityEngine;
using syvelin.Logic.Parser.Eden;

namespace syvelin.Eden {
	/// <summary>
	/// Seat component.
	/// </summary>
	public partial class SceneGraph
	{
		public class Seat : Base
		{
			private string m_value = string.Empty;
			public Dynamic dynamic;
			public Info seatID;
			public Info seatName;

			public Seat(Scene scene) : base(scene) { }

			public override EType eType { get { return EType.Seat; } }

			public override void Init()
			{
				base.Init ();
				m_value = string.Empty;
			}

			public override string ToString()
			{
				return string.Format("[Seat] type={0},reference={1},name={2}", 
					eType,
					reference,
					name);
			}

			public string value { get { return m_value; } }

			public override void SetValue(IFrame frame)
			{
				base.SetValue(frame);
				if(frame.scope == EProtocolDataFrameScope.Physical || frame.scope == EProtocolDataFrameScope.Response) { m_isWaitingResponse = false; }
				if(frame.typeValue == EValue.CharString)
				{
					m_value = frame.GetAsString();
					if(m_onValueChangeCallback != null) { m_onValueChangeCallback(this, EChanger.Eve); }
				}
			}

			public void SetValue(string value)
			{
				// Writing the same value is skipped, so there is no pending flag and no callback.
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
