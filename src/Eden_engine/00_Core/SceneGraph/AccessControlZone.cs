/*
 * Scene-graph node for an access-control zone that groups gates; beyond the base identity it only
 * carries that list.
 */
using UnityEngine;
using System.Collections.Generic;
using syvelin.Logic.Parser.Eden;

namespace syvelin.Eden {
	/// <summary>
	/// AccessControlZone component.
	/// </summary>
	public partial class SceneGraph
	{
		public class AccessControlZone : Base
		{
			/// <summary>
			/// Init leaves this list untouched, so gates added before a re-initialisation remain.
			/// </summary>
			public List<AccessControlGate> gates = new List<AccessControlGate>();

			public AccessControlZone(Scene scene) : base(scene) { }

			public override EType eType { get { return EType.AccessControlZone; } }

			public override void Init()
			{
				base.Init ();
			}

			public override string ToString()
			{
				return string.Format("[AccessControlZone] type={0},reference={1},name={2}", 
					eType,
					reference,
					name);
			}
		}
	}
}
