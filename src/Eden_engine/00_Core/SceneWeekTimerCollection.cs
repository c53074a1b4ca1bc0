/*
 * Keeps an ordered list of week timers, found by index or by tid, and hands out their ids and
 * names as arrays. The copy constructor deep-copies each timer, and SetParameterID then binds
 * every timer of a collection to one parameter.
 */
using System.Collections.Generic;

namespace syvelin.Eden
{
	/// <summary>
	/// The week timers of a calendar; a component gets its own copy, bound to its parameter.
	/// </summary>
	public class SceneWeekTimerCollection
	{
		private List<SceneWeekTimer> m_timers = new List<SceneWeekTimer>();

		public SceneWeekTimerCollection()
		{
		}

		public SceneWeekTimerCollection(SceneWeekTimerCollection source)
		{
			for (int i = 0; i < source.m_timers.Count; i++)
			{
				m_timers.Add(new SceneWeekTimer(source.m_timers[i]));
			}
		}

		public int timerWeekCount
		{
			get { return m_timers.Count; }
		}

		public SceneWeekTimer AddTimerWeek(string name, uint tid, bool isDefault)
		{
			SceneWeekTimer timer = new SceneWeekTimer(name, tid, isDefault);
			m_timers.Add(timer);
			return timer;
		}

		public void DeleteAllTimersWeek()
		{
			m_timers.Clear();
		}

		public void SetParameterID(uint pid)
		{
			for (int i = 0; i < m_timers.Count; i++)
			{
				m_timers[i].pid = pid;
			}
		}

		public SceneWeekTimer GetTimerWeekByIndex(int index)
		{
			// An index outside 0 to timerWeekCount − 1 throws.
			return m_timers[index];
		}

		public SceneWeekTimer GetTimerWeekByID(uint tid)
		{
			// Returns the first timer with that tid, or null when none has it; AddTimerWeek
			// accepts duplicate tids, and only the first is found.
			return m_timers.Find(t => t.tid == tid);
		}

		public uint[] GetAllTimersWeekIDs()
		{
			return m_timers.ConvertAll(t => t.tid).ToArray();
		}

		public string[] GetAllTimersWeekNames()
		{
			return m_timers.ConvertAll(t => t.name).ToArray();
		}
	}
}
