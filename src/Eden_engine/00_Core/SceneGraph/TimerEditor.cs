/*
 * Links to the component being edited and keeps the last string received from incoming frames.
 * SetValue(IFrame) stores string frames and notifies listeners as Eve.
 */
using UnityEngine;
using syvelin.Logic.Parser.Eden;

namespace syvelin.Eden {
	/// <summary>
	/// TimerEditor component.
	/// </summary>
	public partial class SceneGraph
	{
		public partial class TimerEditor : Base
		{
			public Base componentToEdit = null;
			private string m_value = string.Empty;

			public TimerEditor(Scene scene) : base(scene) { }

			public override EType eType { get { return EType.TimerEditor; } }
			public string value { get { return m_value; } }

			public override void Init()
			{
				// Cleared before the base init, so a reused editor drops its old target.
				componentToEdit = null;
				base.Init ();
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
		}
	}
}
