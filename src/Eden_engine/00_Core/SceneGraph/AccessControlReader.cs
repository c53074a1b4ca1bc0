/*
 * Scene-graph node for a single access-control reader that adds only its type tag and ToString
 * label to the base identity, with no value or frame handling.
 */
using UnityEngine;
using syvelin.Logic.Parser.Eden;

namespace syvelin.Eden {
	/// <summary>
	/// AccessControlReader component.
	/// </summary>
	public partial class SceneGraph
	{
		public class AccessControlReader : Base
		{
			public AccessControlReader(Scene scene) : base(scene) { }

			public override EType eType { get { return EType.AccessControlReader; } }

			public override void Init()
			{
				base.Init ();
			}

			public override string ToString()
			{
				return string.Format("[AccessControlReader] type={0},reference={1},name={2}", 
					eType,
					reference,
					name);
			}
		}
	}
}
