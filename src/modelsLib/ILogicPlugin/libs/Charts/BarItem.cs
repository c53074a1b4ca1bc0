namespace ILogicPlugin.libs.Charts
{
    /// <summary>
    /// One step of a bar: its value and colour (RRGGBBAA)
    /// </summary>
    public class BarItem
    {
        public double _value;
        public string _color;

        public BarItem(double value, string color = "FFFFFF80")
        {
            _value = value;
            _color = color;
        }
    }
}
