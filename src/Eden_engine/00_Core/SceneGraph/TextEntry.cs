/*
 * Wraps an Info node as its value source, plus a flag stored for callers. The text returned by
 * ValueToString comes from that Info and is not kept here.
 */
using UnityEngine;
using syvelin.Logic.Parser.Eden;

namespace syvelin.Eden {
	/// <summary>
	/// TextEntry component.
	/// </summary>
	public partial class SceneGraph
	{
		public class TextEntry : Base
		{
			private Info _infoValue;
			private bool _isMd5Entry = false;
			
			public TextEntry(Scene scene) : base(scene) { }

			public override EType eType { get { return EType.TextEntry; } }
			public Info infoValue
			{
				get { return _infoValue; }
				set { _infoValue = value; }
			}
			public bool isMd5Entry
			{
				get { return _isMd5Entry; }
				set { _isMd5Entry = value; }
			}

			public override void Init()
			{
				base.Init ();
			}

			public override string ToString()
			{
				return string.Format("[TextEntry] type={0},reference={1},name={2}", 
					eType,
					reference,
					name);
			}

			public override string ValueToString()
			{
				// infoValue must be assigned first, since nothing here creates it.
				return _infoValue.ValueToString();
			}
		}
	}
}
