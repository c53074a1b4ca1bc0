/*
 * Holds a tab bar node's colour, background image and three display flags; it carries no value of
 * its own, so it only overrides initialisation and its text form.
 */
namespace syvelin.Eden {
	/// <summary>
	/// TabBar component: a map (map style) or a second-level tab (list style).
	/// </summary>
	public partial class SceneGraph
	{
		public class TabBar : Base
		{
			public ColorByte color = new ColorByte();
			public SourceImage background = new SourceImage();
			public bool isTransparent = false;
			public bool isBackgroundVisible = false;
			public bool isGesturable = false;

			public TabBar(Scene scene) : base(scene) { }

			public override EType eType { get { return EType.TabBar; } }

			public override void Init()
			{
				base.Init ();
				color.Init();
				// A new SourceImage replaces the old one, so any holder of the previous instance
				// keeps it unchanged.
				background = new SourceImage();
				background.Init();
				isTransparent = isBackgroundVisible = isGesturable = false;
			}

			public override string ToString()
			{
				return string.Format("[TabBar] type={0},reference={1},name={2},gfxStyle{3}", 
					eType,
					reference,
					name,
					eGfxStyle);
			}
		}
	}
}
