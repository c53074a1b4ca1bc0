/*
 * Holds the identifier of a default device as a string, cleared to empty on each Init before the
 * base init runs; it has no value or frame handling of its own.
 */
using syvelin.Logic.Parser.Eden;

namespace syvelin.Eden {
	/// <summary>
	/// MediaController component.
	/// </summary>
	public partial class SceneGraph
	{
		public class MediaController : Base
		{
			public string udnDefaultDevice = string.Empty;

			public MediaController(Scene scene) : base(scene) { }

			public override EType eType { get { return EType.MediaController; } }

			public override void Init()
			{
				udnDefaultDevice = string.Empty;
				base.Init ();
			}

			public override string ToString()
			{
				return string.Format("[MediaController] type={0},reference={1},name={2}", 
					eType,
					reference,
					name);
			}
		}
	}
}
