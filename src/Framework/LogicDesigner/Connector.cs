namespace LORREVEX.Framework.LogicDesigner
{
    /// <summary>
    /// A connection point of a logic designer element.
    /// </summary>
    public class Connector
    {
    }
}
