/*
 * Keeps a url string for a scene node, which Init resets to empty, and this class adds no frame
 * handling of its own.
 */
namespace syvelin.Eden {
	/// <summary>
	/// IPCameraImage component.
	/// </summary>
	public partial class SceneGraph
	{
		public class IPCameraImage : Base
		{
			public string url = string.Empty;

			public IPCameraImage(Scene scene) : base(scene) { }

			public override EType eType { get { return EType.IPCameraImage; } }

			public override void Init()
			{
				base.Init ();
				url = string.Empty;
			}

			public override string ToString()
			{
				return string.Format("[IPCameraImage] type={0},reference={1},name={2}", 
					eType,
					reference,
					name);
			}
		}
	}
}
