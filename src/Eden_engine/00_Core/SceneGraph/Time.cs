/*
 * Holds a time as a public string that Init resets to empty after the base init; there is no frame
 * or callback handling here.
 */
using UnityEngine;
using syvelin.Logic.Parser.Eden;

namespace syvelin.Eden {
	/// <summary>
	/// Time component.
	/// </summary>
	public partial class SceneGraph
	{
		public class Time : Base
		{
			public string value = string.Empty;

			public Time(Scene scene) : base(scene) { }

			public override EType eType { get { return EType.Time; } }

			public override void Init()
			{
				base.Init ();
				value = string.Empty;
			}

			public override string ToString()
			{
				return string.Format("[Time] type={0},reference={1},name={2}", 
					eType,
					reference,
					name);
			}
		}
	}
}
