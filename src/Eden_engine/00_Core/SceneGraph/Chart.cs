/*
 * Keeps the text a chart node receives, along with links to a date picker, a combo and a pulse
 * node, a refresh time and a default view, all reset by Init. SetValue(IFrame) clears the waiting
 * flag on Physical or Response frames. For CharString frames only, it also stores the text and
 * raises the callback with EChanger.Eve.
 */
namespace syvelin.Eden {
	/// <summary>
	/// Chart component.
	/// </summary>
	public partial class SceneGraph
	{
		public class Chart : Base
		{
			// the server carries the chart data as text
			private string m_value = string.Empty;

			// [linked components]
			public DatePicker dateSelector;
			public Combo viewSelector;
			public Pulse enableDataReceive;

			public int refreshTime;
			public EChartViewType defaultView = EChartViewType.Unknown;

			public Chart(Scene scene) : base(scene) { }

			public override EType eType { get { return EType.Chart; } }

			public override void Init()
			{
				base.Init ();
				m_value = string.Empty;
				dateSelector = null;
				viewSelector = null;
				enableDataReceive = null;
				refreshTime = 5;
				defaultView = EChartViewType.Unknown;
			}

			public override string ToString()
			{
				return string.Format("[Chart] type={0},reference={1},name={2}", 
					eType,
					reference,
					name);
			}

			public string value { get { return m_value; } }

			public override void SetValue(IFrame frame)
			{
				base.SetValue(frame);
				if(frame.scope == EProtocolDataFrameScope.Physical || frame.scope == EProtocolDataFrameScope.Response) { m_isWaitingResponse = false; }
				// Frames of other value types keep the old text and raise no callback.
				if(frame.typeValue == EValue.CharString)
				{
					m_value = frame.GetAsString();
					if(m_onValueChangeCallback != null) { m_onValueChangeCallback(this, EChanger.Eve); }
				}
			}
		}
	}
}
