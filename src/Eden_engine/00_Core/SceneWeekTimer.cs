/*
 * Models one week timer as a list of events plus its name, ids and enable flag, and turns it to
 * and from JSON. BuildEventsFromJson replaces the events from parsed JSON, and GetEventsByDaysMask
 * picks and orders the events of given days. ToString writes the timer with its pid, enable flag
 * and events. The copy constructor rebuilds each event through AddEvent, so a copy shares no Event
 * objects with its source.
 */
using System.Collections.Generic;
using System.Text;

namespace syvelin.Eden
{
	/// <summary>
	/// A week timer (weektimer component tid) as it applies to one parameter (pid):
	/// its events, each at a time of day on the days of a mask (bit 0 = Monday ...
	/// bit 6 = Sunday, bit 7 set = disabled), setting a value.
	/// </summary>
	public class SceneWeekTimer
	{
		public class Event
		{
			public byte hour = 0;
			public byte minutes = 0;
			public byte seconds = 0;
			public byte daysMask = 0;
			public string value = string.Empty;

			public override string ToString()
			{
				return "{\"hour\":" + hour + ",\"minutes\":" + minutes + ",\"seconds\":" + seconds +
					",\"days\":" + daysMask + ",\"value\":\"" + value + "\"}";
			}
		}

		private List<Event> m_events = new List<Event>();

		public string name = string.Empty;
		public uint tid = 0;
		public uint pid = 0;
		public bool isDefault = false;
		public bool enable = true;

		public SceneWeekTimer(string name, uint tid, bool isDefault)
		{
			this.name = name;
			this.tid = tid;
			this.isDefault = isDefault;
		}

		public SceneWeekTimer(SceneWeekTimer source) : this(source.name, source.tid, source.isDefault)
		{
			pid = source.pid;
			enable = source.enable;
			for (int i = 0; i < source.m_events.Count; i++)
			{
				Event e = source.m_events[i];
				AddEvent(e.hour, e.minutes, e.seconds, e.daysMask, e.value);
			}
		}

		public int EventsCount
		{
			get { return m_events.Count; }
		}

		public Event AddEvent(byte hour, byte minutes, byte seconds, byte daysMask, string value)
		{
			Event e = new Event();
			e.hour = hour;
			e.minutes = minutes;
			e.seconds = seconds;
			e.daysMask = daysMask;
			e.value = value;
			m_events.Add(e);
			return e;
		}

		public void RemoveEvent(Event e)
		{
			m_events.Remove(e);
		}

		public List<Event> GetEventsByDaysMask(byte daysMask)
		{
			List<Event> events = new List<Event>();
			for (int i = 0; i < m_events.Count; i++)
			{
				// Bit 7 is masked off on both sides, so a disabled event still matches on its day
				// bits: mask 0x81 queried with 0x01 is kept, while querying with 0x80 alone
				// returns nothing.
				if ((m_events[i].daysMask & daysMask & 0x7F) != 0)
				{
					events.Add(m_events[i]);
				}
			}
			// Orders events by seconds since midnight: 07:30:00 is 27000 and comes before 18:00:00
			// at 64800.
			events.Sort((a, b) => (a.hour * 3600 + a.minutes * 60 + a.seconds).CompareTo(b.hour * 3600 + b.minutes * 60 + b.seconds));
			return events;
		}

		public void BuildEventsFromJson(List<object> jsonEvents)
		{
			// The list is cleared first, so a null list leaves the timer with no events.
			m_events.Clear();
			if (jsonEvents == null)
			{
				return;
			}
			for (int i = 0; i < jsonEvents.Count; i++)
			{
				Dictionary<string, object> jsonEvent = syvelinJson.GetNodeAt(jsonEvents, i);
				// Each entry needs hour, minutes, seconds, days and value; a missing key throws,
				// as does a number byte.Parse rejects such as 256, and the events parsed before it
				// stay in place.
				AddEvent(byte.Parse(syvelinJson.GetValueAsString(jsonEvent["hour"])),
					byte.Parse(syvelinJson.GetValueAsString(jsonEvent["minutes"])),
					byte.Parse(syvelinJson.GetValueAsString(jsonEvent["seconds"])),
					byte.Parse(syvelinJson.GetValueAsString(jsonEvent["days"])),
					syvelinJson.GetValueAsString(jsonEvent["value"]));
			}
		}

		// The logic form of the timer, the arguments of timer_set
		public override string ToString()
		{
			StringBuilder sb = new StringBuilder();
			// Only pid, enable (written as 1 or 0) and events are written; name, tid and isDefault
			// are left out.
			sb.Append("{\"pid\":").Append(pid).Append(",\"enable\":").Append(enable ? 1 : 0).Append(",\"events\":[");
			for (int i = 0; i < m_events.Count; i++)
			{
				if (i > 0)
				{
					sb.Append(",");
				}
				sb.Append(m_events[i].ToString());
			}
			return sb.Append("]}").ToString();
		}
	}
}
