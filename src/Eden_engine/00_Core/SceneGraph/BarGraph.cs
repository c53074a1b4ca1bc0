/*
 * Holds a bar graph's display settings and a float value set from the model side. The nested Info
 * is created once in the constructor and re-initialised together with the graph. Every real value
 * change marks the node as awaiting a response before listeners are notified.
 */
using syvelin.Logic.Parser.Eden;

namespace syvelin.Eden {
	/// <summary>
	/// BarGraph component.
	/// </summary>
	public partial class SceneGraph
	{
		public class BarGraph : Base
		{
			// the bars' look and their direction ("gui/mode", "gui/direction")
			public enum EMode { Square, SquareIncrease, SquareDecrease, Circle }
			public enum EDirection { Horizontal, Vertical }

			private float m_value = 0.0f;

			// [binary data subscription]
			public Info data;

			public float min;
			public float max;

			public int bars;
			/// <summary>
			/// Stored as plain ints; Init resets both to 0, which by enum order is EMode.Square and
			/// EDirection.Horizontal.
			/// </summary>
			public int mode;
			public int direction;

			public BarGraph(Scene scene) : base(scene) { data = new Info(scene) ;}
			public override EType eType { get { return EType.BarGraph; } }
			public float value { get { return m_value; } }

			public override void Init()
			{
				base.Init ();
				data.Init();
				min = max = 0.0f;
				bars = mode = direction = 0;
				m_value = 0.0f;
			}

			public override string ToString()
			{
				return string.Format("[BarGraph] type={0},reference={1},name={2}", 
					eType,
					reference,
					name);
			}

			public void SetValue(float value) // float
			{
				// Equal values are ignored, so setting the same number again neither flags a
				// pending response nor fires the callback; the comparison is exact float equality.
				if(m_value != value)
				{
					m_value = value;
					m_isWaitingResponse = true;
					if(m_onValueChangeCallback != null) { m_onValueChangeCallback(this, EChanger.Model); }
				}
			}

			/// <summary>
			/// Same as SetValue(float), but the caller chooses the changer passed to the callback
			/// instead of Model.
			/// </summary>
			public void SetValue(float value, EChanger eChanger) // float
			{
				if(m_value != value)
				{
					m_value = value;
					m_isWaitingResponse = true;
					if(m_onValueChangeCallback != null) { m_onValueChangeCallback(this, eChanger); }
				}
			}

			public override string ValueToString() { return m_value.ToString(); }
		}
	}
}
