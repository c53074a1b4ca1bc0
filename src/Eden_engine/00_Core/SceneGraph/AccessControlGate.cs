/*
 * Scene-graph node for an access-control gate: it holds the base identity plus a list of readers,
 * and has no value or frame handling of its own.
 */
using UnityEngine;
using System.Collections.Generic;
using syvelin.Logic.Parser.Eden;

namespace syvelin.Eden {
	/// <summary>
	/// AccessControlGate component.
	/// </summary>
	public partial class SceneGraph
	{
		public class AccessControlGate : Base
		{
			/// <summary>
			/// Filled by whoever builds the graph; Init does not clear it.
			/// </summary>
			public List<AccessControlReader> readers = new List<AccessControlReader>();

			public AccessControlGate(Scene scene) : base(scene) { }

			public override EType eType { get { return EType.AccessControlGate; } }

			public override void Init()
			{
				base.Init ();
			}

			public override string ToString()
			{
				return string.Format("[AccessControlGate] type={0},reference={1},name={2}", 
					eType,
					reference,
					name);
			}
		}
	}
}
