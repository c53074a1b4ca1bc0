/*
 * Carries a string payload and, for incoming string frames, a parsed dictionary form of it. The
 * model-side SetValue stores only the raw string and flags a pending response, leaving json as it
 * was.
 */
using syvelin.Logic.Parser.Eden;
using System.Collections.Generic;
namespace syvelin.Eden {
	/// <summary>
	/// LogicDataTunnel component.
	/// </summary>
	public partial class SceneGraph
	{
		public class LogicDataTunnel : Base
		{
			private string m_value = string.Empty;
            private Dictionary<string, object> m_json;

			public LogicDataTunnel(Scene scene) : base(scene) { }

			public override EType eType { get { return EType.LogicDataTunnel; } }
			
			public string value { get { return m_value; } }
            public Dictionary<string, object> json { get { return m_json; } }

			public override void Init()
			{
				base.Init ();
			}

			public override string ToString()
			{
				return string.Format("[LogicDataTunnel] type={0},reference={1},name={2}", 
					eType,
					reference,
					name);
			}

			public override void SetValue(IFrame frame)
			{
				base.SetValue(frame);
				if(frame.scope == EProtocolDataFrameScope.Physical || frame.scope == EProtocolDataFrameScope.Response) { m_isWaitingResponse = false; }
				if(frame.typeValue == EValue.CharString)
				{
					m_value = frame.GetAsString();
                    try
                    {
                        // A null or empty string skips parsing and keeps the previous json. A
                        // parse failure sets json to null. In both cases listeners are still
                        // notified.
                        if(string.IsNullOrEmpty(m_value) == false) { m_json = syvelinJson.Parse(m_value); }
                    }
                    catch       { m_json = null; }
					if(m_onValueChangeCallback != null) { m_onValueChangeCallback(this, EChanger.Eve); }
				}
			}

            public void SetValue(string value)
            {
                // There is no equality check here, so every call flags a pending response and
                // fires the callback.
                m_value = value;
                m_isWaitingResponse = true;
                if(m_onValueChangeCallback != null) { m_onValueChangeCallback(this, EChanger.Model); }
            }
		}
	}
}
