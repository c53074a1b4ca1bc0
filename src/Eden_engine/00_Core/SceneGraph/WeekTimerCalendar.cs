/*
 * Holds a calendar node's text value and the week-timer collection handed to it. The text comes
 * from CharString frames or from local SetValue calls, tagged Eve or Model accordingly. The
 * collection is whatever SetWeekTimerCollection last stored, and Init drops it back to null.
 */
namespace syvelin.Eden {
	/// <summary>
	/// WeekTimerCalendar component: a calendar of the week timers it holds.
	/// </summary>
	public partial class SceneGraph
	{
		public class WeekTimerCalendar : Base
		{
			private string m_value = string.Empty;
			private SceneWeekTimerCollection m_weekTimers = null;

			public WeekTimerCalendar(Scene scene) : base(scene) { }

			public override EType eType { get { return EType.WeekTimerCalendar; } }

			public override void Init()
			{
				base.Init ();
				m_value = string.Empty;
				m_weekTimers = null;
			}

			public override string ToString()
			{
				return string.Format("[WeekTimerCalendar] type={0},reference={1},name={2}", 
					eType,
					reference,
					name);
			}

			public string value { get { return m_value; } }

			public void SetWeekTimerCollection(SceneWeekTimerCollection weekTimers)
			{
				// Stores the reference as given, without copying it, so a later change to that
				// collection is seen through this node.
				m_weekTimers = weekTimers;
			}

			public SceneWeekTimerCollection GetWeekTimerCollection()
			{
				return m_weekTimers;
			}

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
				// Strings compare by content, so setting equal text raises nothing; unlike the
				// numeric nodes, this setter does not log to the scene recorder.
				if(m_value != value)
				{
					m_value = value;
					m_isWaitingResponse = true;
					if(m_onValueChangeCallback != null) { m_onValueChangeCallback(this, EChanger.Model); }
				}
			}
		}
	}
}
