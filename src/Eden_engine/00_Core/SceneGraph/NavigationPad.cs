/*
 * Names one component per navigation key, function key and preset slot, each assigned elsewhere.
 * Every incoming frame notifies listeners as an Eve change regardless of its type. The model-side
 * SetValue flags a pending response and reports a Model change.
 */
using syvelin.Logic.Parser.Eden;
namespace syvelin.Eden {
	/// <summary>
	/// NavigationPad component.
	/// </summary>
	public partial class SceneGraph
	{
		public class NavigationPad : Base
		{
			public Base Up;
			public Base Down;
			public Base Left;
			public Base Right;
			public Base Ok;
			public Base F1;
			public Base F2;
			public Base F3;
			public Base F4;
			public Base Preset1;
			public Base Preset2;
			public Base Preset3;
			public Base Preset4;
			public Base Preset5;
			public Base Preset6;

			/// <summary>
			/// Starts at -1, and Init does not reset it; it is only stored here.
			/// </summary>
			public float repeatTime = -1.0f;

			public NavigationPad(Scene scene) : base(scene) { }

			public override EType eType { get { return EType.NavigationPad; } }

			public override void Init()
			{
				base.Init ();
			}

			public override string ToString()
			{
				return string.Format("[NavigationPad] type={0},reference={1},name={2}", 
					eType,
					reference,
					name);
			}

			public override void SetValue(IFrame frame)
			{
				base.SetValue(frame);
				if(frame.scope == EProtocolDataFrameScope.Physical || frame.scope == EProtocolDataFrameScope.Response) { m_isWaitingResponse = false; }
				if(m_onValueChangeCallback != null) { m_onValueChangeCallback(this, EChanger.Eve); }
			}

			public void SetValue(int index, int value)
			{
				m_isWaitingResponse = true;
				if(m_onValueChangeCallback != null) { m_onValueChangeCallback(this, EChanger.Model); }
			}
		}
	}
}
