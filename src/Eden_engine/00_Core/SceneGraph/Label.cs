using System.Collections.Generic;

namespace syvelin.Eden {
	/// <summary>
	/// Label component.
	/// </summary>
	public partial class SceneGraph
	{
		public class Label : Base
		{
			// [async numeric representation]
			public List<TextFormat> TextFormat = new List<TextFormat>();

			public Label(Scene scene) : base(scene) { }

			public override EType eType { get { return EType.Label; } }

			public override void Init()
			{
				base.Init ();
				TextFormat.Clear();
			}

			public override string ToString()
			{
				return string.Format("[Label] type={0},reference={1},name={2}", 
					eType,
					reference,
					name);
			}

			// the text takes the colour of its icon when the icon enables colours, white otherwise
			public ColorByte GetColor()
			{
				if(icons.Count > 0 && icons[0].enableColors == true) { return icons[0].color.Clone(); }
				return new ColorByte() { r = 0xff, g = 0xff, b = 0xff, a = 0xff };
			}
		}
	}
}
