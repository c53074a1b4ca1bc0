/*
 * Checks two values against a logic operand. Only Equal is handled, by comparing their ToString
 * forms; any other operand or exception is logged to the console and gives false.
 */
using System;

namespace syvelin.Eden
{
	public class SceneMath
	{
		public SceneMath()
		{
		}

		public static bool SimpleLogic(SceneMath.EOperands eOperand, object val0, object val1)
		{
			bool result = false;
			try
			{
				switch (eOperand)
				{
				case SceneMath.EOperands.Equal:
					result = (val0.ToString() == val1.ToString());
					break;
				default:
					throw new syvelinException(EError.NotImplemented, "Operand " + eOperand + " not implemented");
				}
			}
			catch (Exception message)
			{
				Console.WriteLine(message);
			}
			finally
			{
			}
			return result;
		}

		public enum EOperands
		{
			Equal,
			EqualLower,
			EqualGreather,
			Lower,
			Greather
		}
	}
}
