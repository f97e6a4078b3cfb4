/*
 * Analytics event kinds with fixed numeric values, which skip 5, 6, 8 and 9.
 */
namespace OBTAVEL
{
	public enum AnalyticsEvents
	{
		StartApplication = 0,
		CloseApplication = 1,
		LogScreen = 2,
		Promo = 3,
		VersionApplication = 4,
		Custom = 7,
		LevelComplete = 10,
		DownloadFromServer = 11,
		Notification = 12,
	}
}
