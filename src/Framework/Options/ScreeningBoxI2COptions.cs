/*
 * Extends the line options with a settable row count that every new instance starts at 2.
 */
namespace LORREVEX.Framework.Options
{
	public class ScreeningBoxI2COptions : LineOptions
	{
		public double RowsCount { get; set; }

		public ScreeningBoxI2COptions()
		{
			RowsCount = 2;
		}
	}
}
