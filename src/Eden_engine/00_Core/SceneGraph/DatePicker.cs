/*
 * Holds a calendar date, which starts as today's date at construction and after Init. CharString
 * frames are parsed with a fixed day/month/year pattern in the invariant culture. Local
 * SetValue(DateTime) keeps only the date part and marks the node as waiting.
 */
using System;
using System.Globalization;

namespace syvelin.Eden {
	/// <summary>
	/// DatePicker component.
	/// </summary>
	public partial class SceneGraph
	{
		public class DatePicker : Base
		{
			// the server carries the date as "dd/MM/yyyy"
			private const string DateFormat = "dd/MM/yyyy";
			private DateTime m_value = DateTime.Today;

			public DatePicker(Scene scene) : base(scene) { }

			public override EType eType { get { return EType.DatePicker; } }

			public override void Init()
			{
				base.Init ();
				m_value = DateTime.Today;
			}

			public override string ToString()
			{
				return string.Format("[DatePicker] type={0},reference={1},name={2}", 
					eType,
					reference,
					name);
			}

			public DateTime value { get { return m_value; } }

			public override void SetValue(IFrame frame)
			{
				base.SetValue(frame);
				if(frame.scope == EProtocolDataFrameScope.Physical || frame.scope == EProtocolDataFrameScope.Response) { m_isWaitingResponse = false; }
				if(frame.typeValue == EValue.CharString)
				{
					DateTime date;
					// Text that does not match the pattern exactly leaves the date as it was and
					// raises no callback.
					if(DateTime.TryParseExact(frame.GetAsString(), DateFormat, CultureInfo.InvariantCulture, DateTimeStyles.None, out date) == true)
					{
						m_value = date;
						if(m_onValueChangeCallback != null) { m_onValueChangeCallback(this, EChanger.Eve); }
					}
				}
			}

			public void SetValue(DateTime value)
			{
				// Times on the same day compare equal, so choosing another hour of the held day
				// changes nothing.
				if(m_value != value.Date)
				{
					m_value = value.Date;
					m_isWaitingResponse = true;
					if(m_onValueChangeCallback != null) { m_onValueChangeCallback(this, EChanger.Model); }
				}
			}
		}
	}
}
