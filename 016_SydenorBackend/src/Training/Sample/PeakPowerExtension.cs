/*
 * Maps each fixed stats time span to its length in seconds, e.g. the one-minute span to 60, and
 * returns 0 for any value not listed.
 */
namespace Sydenor.Backend.Training.Sample
{
	public static class PeakPowerExtension
	{

		/// <summary>
		/// Duration in seconds
		/// </summary>
		public static int DurationInSeconds(this ValuesBufferStatsTimeSpan thiz)
		{
			switch (thiz)
			{
			case ValuesBufferStatsTimeSpan.TimeSpan3Seconds:
				return 3;
			case ValuesBufferStatsTimeSpan.TimeSpan5Seconds:
				return 5;
			case ValuesBufferStatsTimeSpan.TimeSpan10Seconds:
				return 10;
			case ValuesBufferStatsTimeSpan.TimeSpan30Seconds:
				return 30;
			case ValuesBufferStatsTimeSpan.TimeSpan1Minute:
				return 60;
			case ValuesBufferStatsTimeSpan.TimeSpan5Minutes:
				return 300;
			case ValuesBufferStatsTimeSpan.TimeSpan20Minutes:
				return 1200;
			default:
				return 0;
			}
		}
	}
}
