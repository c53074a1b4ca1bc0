namespace syvelin.Eden {
	/// <summary>
	/// Unknown component: a type this client does not show.
	/// </summary>
	public partial class SceneGraph
	{
		public class Unknown : Base
		{
			public Unknown(Scene scene) : base(scene) { }

			public override EType eType { get { return EType.Unknown; } }

			public override void Init()
			{
				base.Init ();
			}

			public override string ToString()
			{
				return string.Format("[Unknown] type={0},reference={1},name={2}", 
					eType,
					reference,
					name);
			}
		}
	}
}
