/*
 * Plain settings for formatting a number: digit and decimal counts, a divisor that starts at 1,
 * and a suffix. Clone copies each field into a new instance.
 */
using UnityEngine;
using syvelin.Logic.Parser.Eden;

namespace syvelin.Eden
{
	public partial class SceneGraph
	{
		public class TextFormat
		{
			public byte digits;
			public byte decimals;
			public System.Double divisor = 1;
			public string suffix = string.Empty;

			public TextFormat()
			{}

			public TextFormat Clone()
			{
				return new TextFormat()
				{
					digits = this.digits,
					decimals = this.decimals,
					divisor = this.divisor,
					suffix = this.suffix
				};
			}
		}
	}
}
