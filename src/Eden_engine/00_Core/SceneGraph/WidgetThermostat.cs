/*
 * Wraps one temperature Info that is created in the constructor and re-initialised together with
 * the widget, so it exists from construction onward.
 */
using UnityEngine;
using syvelin.Logic.Parser.Eden;

namespace syvelin.Eden {
	/// <summary>
	/// Widget Thermostat component.
	/// </summary>
	public partial class SceneGraph
	{
		public class WidgetThermostat : Base
		{
			// [binary data subscription]
			public Info temperature;

			public WidgetThermostat(Scene scene) : base(scene) { temperature = new Info(scene); }

			public override EType eType { get { return EType.WidgetThermostat; } }

			public override void Init()
			{
				base.Init ();
				temperature.Init();
			}

			public override string ToString()
			{
				return string.Format("[WeekTimerCalendar] type={0},reference={1},name={2}", 
					eType,
					reference,
					name);
			}
		}
	}
}
