/*
 * Adds a row count to the line options, set to 2 by the constructor and changeable through its
 * setter.
 */
namespace LORREVEX.Framework.Options
{
	public class ScreeningBoxLinOptions : LineOptions
	{
		public double RowsCount { get; set; }

		public ScreeningBoxLinOptions()
		{
			RowsCount = 2;
		}
	}
}
