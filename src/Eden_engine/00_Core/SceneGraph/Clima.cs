/*
 * Groups a climate unit's sub-components: readings, set point, mode, fan and vane combos, switches
 * and power scenarios. None is created here, so each stays null until assigned. Its own frame
 * handler stores no value and only updates the wait flag and notifies listeners.
 */
using UnityEngine;
using syvelin.Logic.Parser.Eden;

namespace syvelin.Eden {
	/// <summary>
	/// Clima component.
	/// </summary>
	public partial class SceneGraph
	{
		public class Clima : Base
		{
			// [binary data subscription]
			public Info temperature;
			public Info workingSpeed;
			public Thermostat setPoint;
			public Combo mode;
			public Combo fanSpeed;
			public Combo verticalVanePosition;
			public Combo horizontalVanePosition;
			public Combo season;
			public TimedThermostat timedThermostat;
			public Switch workingStatus;
			public Switch onOffSwitch;
			public Scenario powerOnScenario;
			public Scenario powerOffScenario;

			public Clima(Scene scene) : base(scene) { }

			public override EType eType { get { return EType.Clima; } }

			public override void Init()
			{
				base.Init ();
			}

			public override string ToString()
			{
				return string.Format("[Clima] type={0},reference={1},name={2}", 
					eType,
					reference,
					name);
			}

			public override void SetValue(IFrame frame)
			{
				base.SetValue(frame);
				// Only physical or response frames end the wait started by a model-side change;
				// frames with other scopes leave the flag as it is.
				if(frame.scope == EProtocolDataFrameScope.Physical || frame.scope == EProtocolDataFrameScope.Response) { m_isWaitingResponse = false; }
				// Only UChar frames notify listeners, and the frame's value is not stored on this
				// node.
				if(frame.typeValue == EValue.UChar)
				{
					if(m_onValueChangeCallback != null) { m_onValueChangeCallback(this, EChanger.Eve); }
				}
			}
		}
	}
}
