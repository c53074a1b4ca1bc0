/*
 * Holds an RGB light colour as a 32-bit value and an optional power switch. The colour arrives as
 * integer text in Int frames or through SetValue(uint). SetValue(uint) skips unchanged values;
 * otherwise it sets the waiting flag, raises the callback tagged EChanger.Model and records the
 * decimal text while the scene recorder is recording. Clone is Init then CopyFrom.
 */
namespace syvelin.Eden {
	/// <summary>
	/// RGBLight component.
	/// </summary>
	public partial class SceneGraph
	{
		public class RGBLight : Base
		{
			// colour as a 32 bit value
			private uint m_value = 0;

			// switch that powers the light, null when the light has none
			public Switch virtualPower;

			public RGBLight(Scene scene) : base(scene) { }

			public override EType eType { get { return EType.RGBLight; } }

			public override void Init()
			{
				base.Init ();
				m_value = 0;
				virtualPower = null;
			}

			public override void CopyFrom(Base node)
			{
				base.CopyFrom(node);
				RGBLight rgbLight = node as RGBLight;
				if(rgbLight != null)
				{
					// The power switch is shared by reference, so a clone and its source act on
					// the same Switch.
					virtualPower = rgbLight.virtualPower;
					m_value = rgbLight.m_value;
				}
			}

			public override Base Clone()
			{
				RGBLight rgbLight = new RGBLight(scene);
				rgbLight.Init();
				rgbLight.CopyFrom(this);
				return rgbLight;
			}

			public override string ToString()
			{
				return string.Format("[RGBLight] type={0},reference={1},name={2}", 
					eType,
					reference,
					name);
			}

			public uint value { get { return m_value; } }

			/// <summary>
			/// Compares decimal text, so a colour of 255 matches "255" only.
			/// </summary>
			public override bool HasValueEqualTo(string strCompare) { return ValueToString() == strCompare; }

			public override void SetValue(IFrame frame)
			{
				base.SetValue(frame);
				if(frame.scope == EProtocolDataFrameScope.Physical || frame.scope == EProtocolDataFrameScope.Response) { m_isWaitingResponse = false; }
				long color = 0;
				if(frame.typeValue == EValue.Int && long.TryParse(frame.GetAsString(), out color) == true)
				{
					// The cast is unchecked, so only the low 32 bits survive: "-1" becomes
					// 4294967295 and "4294967296" becomes 0.
					m_value = unchecked((uint)color);
					if(m_onValueChangeCallback != null) { m_onValueChangeCallback(this, EChanger.Eve); }
				}
			}

			public void SetValue(uint value)
			{
				if(m_value != value)
				{
					m_value = value;
					m_isWaitingResponse = true;
					if(m_onValueChangeCallback != null) { m_onValueChangeCallback(this, EChanger.Model); }
					if(scene.sceneRecorder != null && scene.sceneRecorder.isRecording) { scene.sceneRecorder.Add(reference, ValueToString(), false, -1); }
				}
			}

			public override string ValueToString() { return m_value.ToString(); }
		}
	}
}
