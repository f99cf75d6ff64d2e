/*
 * Marks a connector as an output; it adds nothing, inheriting all behaviour from Connector.
 */
namespace LORREVEX.Framework.LogicDesigner
{
	public class OutputConnector : Connector
	{
	}
}
