// The shape of a bar graph's bars.
public enum EBarGraphVisual
{
	Square,
	SquareIncrease,
	SquareDecrease,
	Circle
}
