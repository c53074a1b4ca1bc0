namespace syvelin.Eden {
	/// <summary>
	/// Image component.
	/// </summary>
	public partial class SceneGraph
	{
		public class Image : Base
		{
			public SourceImage image = new SourceImage();

			public Image(Scene scene) : base(scene) { }

			public override EType eType { get { return EType.Image; } }

			public override void Init()
			{
				base.Init ();
				image = new SourceImage();
				image.Init();
			}

			public override string ToString()
			{
				return string.Format("[Image] type={0},reference={1},name={2},image={3}", 
					eType,
					reference,
					name,
					image);
			}

			// the image is tinted with the colour of its icon when the icon enables colours, white otherwise
			public ColorByte GetColor()
			{
				if(icons.Count > 0 && icons[0].enableColors == true) { return icons[0].color.Clone(); }
				return new ColorByte() { r = 0xff, g = 0xff, b = 0xff, a = 0xff };
			}
		}
	}
}
