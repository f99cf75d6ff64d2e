/*
 * Line options plus a row count, which starts at 2 on construction and can be changed afterwards.
 */
namespace LORREVEX.Framework.Options
{
	public class ScreeningBoxCanLowSpeedOptions : LineOptions
	{
		public double RowsCount { get; set; }

		public ScreeningBoxCanLowSpeedOptions()
		{
			RowsCount = 2;
		}
	}
}
