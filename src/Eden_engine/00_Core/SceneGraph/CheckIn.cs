/*
 * Scene-graph node for a check-in point that links the access-control zones and readers involved
 * in it.
 */
using System.Collections.Generic;
using syvelin.Logic.Parser.Eden;

namespace syvelin.Eden {

	/// <summary>
	/// CheckIn component.
	/// </summary>
	public partial class SceneGraph
	{
		public class CheckIn : Base
		{
			public List<AccessControlZone> zones = new List<AccessControlZone>();
			public List<AccessControlReader> readers = new List<AccessControlReader>();

			public CheckIn(Scene scene) : base(scene) { }

			public override EType eType { get { return EType.CheckIn; } }

			public override void Init()
			{
				base.Init ();
				// Replaces zones with a new empty list rather than clearing it in place; readers
				// is left as it is.
				zones = new List<AccessControlZone>();
			}

			public override string ToString()
			{
				return string.Format("[CheckIn] type={0},reference={1},name={2}", 
					eType,
					reference,
					name);
			}
		}
	}
}
