/*
 * Where a chart text sits against its point; Text writes the member's name as "anchor".
 */
namespace ILogicPlugin.libs.Charts
{
    public enum textAnchor
    {
        MiddleLeft,
        MiddleRight,
        UpperCenter
    }
}
