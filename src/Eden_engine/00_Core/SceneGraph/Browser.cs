/*
 * A scene component that holds a URL in a public field. Init clears it, and ToString adds it to
 * the base fields.
 */
namespace syvelin.Eden {
	/// <summary>
	/// Browser component.
	/// </summary>
	public partial class SceneGraph
	{
		public class Browser : Base
		{
			public string url = string.Empty;

			public Browser(Scene scene) : base(scene) { }

			public override EType eType { get { return EType.Browser; } }

			public override void Init()
			{
				base.Init ();
				url = string.Empty;
			}

			public override string ToString()
			{
				return string.Format("[Browser] type={0},reference={1},name={2},url={3}", 
					eType,
					reference,
					name,
					url);
			}
		}
	}
}
