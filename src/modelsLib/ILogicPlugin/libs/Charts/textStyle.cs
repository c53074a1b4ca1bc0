/*
 * A chart text's weight; Text writes the member's name as its "style" value.
 */
namespace ILogicPlugin.libs.Charts
{
    public enum textStyle
    {
        Normal,
        Bold
    }
}
