// The kinds of chart mesh.
public enum EChartType
{
	Line,
	MixedLine,
	Bar
}
