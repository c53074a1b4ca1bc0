/*
 * Minimal scene-graph node: Init and ToString add nothing beyond the base behaviour and the Shell
 * type tag.
 */
using UnityEngine;

namespace syvelin.Eden {
	/// <summary>
	/// Shell component.
	/// </summary>
	public partial class SceneGraph
	{
		public class Shell : Base
		{
			public Shell(Scene scene) : base(scene) { }

			public override EType eType { get { return EType.Shell; } }

			public override void Init()
			{
				base.Init ();
			}

			public override string ToString()
			{
				return string.Format("[Shell] type={0},reference={1},name={2}", 
					eType,
					reference,
					name);
			}
		}
	}
}
