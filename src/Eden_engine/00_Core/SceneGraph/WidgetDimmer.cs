/*
 * Combines a power switch and an intensity slider that it creates itself in the constructor. Init
 * re-initialises the widget first and then each of the two parts.
 */
using UnityEngine;
using syvelin.Logic.Parser.Eden;

namespace syvelin.Eden {
	/// <summary>
	/// Widget Dimmer component.
	/// </summary>
	public partial class SceneGraph
	{
		public class WidgetDimmer : Base
		{
			public Switch power;
			public Slider intensity;

			public WidgetDimmer(Scene scene) : base(scene) 
			{ 
				power = new Switch(scene);
				intensity = new Slider(scene);
			}

			public override EType eType { get { return EType.WidgetDimmer; } }

			public override void Init()
			{
				base.Init();
				power.Init();
				intensity.Init();
			}

			public override string ToString()
			{
				return string.Format("[WidgetDimmer] type={0},reference={1},name={2}", 
					eType,
					reference,
					name);
			}
		}
	}
}
