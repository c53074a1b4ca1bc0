/*
 * Stores a target x/y pair. Init sets both to -1 after the base init, so -1 is the value seen
 * until coordinates are assigned.
 */
using syvelin.Logic.Parser.Eden;

namespace syvelin.Eden {
	/// <summary>
	/// GoTo component.
	/// </summary>
	public partial class SceneGraph
	{
		public class GoTo : Base
		{
			private int _x;
			private int _y;

			public GoTo(Scene scene) : base(scene) { }

			public override EType eType { get { return EType.GoTo; } }

			public int x { get { return _x; } set { _x = value; } }
			public int y { get { return _y; } set { _y = value; } }

			public override void Init()
			{
				base.Init ();
				_x = -1;
				_y = -1;
			}

			public override string ToString()
			{
				return string.Format("[GoTo] type={0},reference={1},name={2}", 
					eType,
					reference,
					name);
			}
		}
	}
}
