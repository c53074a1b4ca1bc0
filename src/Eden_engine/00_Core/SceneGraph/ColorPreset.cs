/*
 * Holds one global colour as a 32-bit value that arrives in Int frames or is set locally. Frame
 * updates raise the callback tagged EChanger.Eve. Local updates raise it tagged EChanger.Model,
 * mark the node as waiting and feed an active scene recorder. Clone runs Init before CopyFrom, so
 * the copy starts from defaults and then takes the colour.
 */
namespace syvelin.Eden {
	/// <summary>
	/// ColorPreset component: one of the scene's global colours.
	/// </summary>
	public partial class SceneGraph
	{
		public class ColorPreset : Base
		{
			// colour as a 32 bit value
			private uint m_value = 0;

			public ColorPreset(Scene scene) : base(scene) { }

			public override EType eType { get { return EType.ColorPreset; } }

			public override void Init()
			{
				base.Init ();
				m_value = 0;
			}

			public override void CopyFrom(Base node)
			{
				base.CopyFrom(node);
				ColorPreset colorPreset = node as ColorPreset;
				if(colorPreset != null) { m_value = colorPreset.m_value; }
			}

			public override Base Clone()
			{
				ColorPreset colorPreset = new ColorPreset(scene);
				colorPreset.Init();
				colorPreset.CopyFrom(this);
				return colorPreset;
			}

			public override string ToString()
			{
				return string.Format("[ColorPreset] type={0},reference={1},name={2}", 
					eType,
					reference,
					name);
			}

			public uint value { get { return m_value; } }

			public override void SetValue(IFrame frame)
			{
				base.SetValue(frame);
				if(frame.scope == EProtocolDataFrameScope.Physical || frame.scope == EProtocolDataFrameScope.Response) { m_isWaitingResponse = false; }
				long color = 0;
				if(frame.typeValue == EValue.Int && long.TryParse(frame.GetAsString(), out color) == true)
				{
					// The unchecked cast keeps the low 32 bits, so "-1" gives 4294967295 and
					// "4294967296" gives 0. Text that fails to parse as a long changes nothing.
					m_value = unchecked((uint)color);
					if(m_onValueChangeCallback != null) { m_onValueChangeCallback(this, EChanger.Eve); }
				}
			}

			public void SetValue(uint value)
			{
				// Setting the colour already held does nothing: it sets no waiting flag, raises no
				// callback and adds no recorder entry.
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
