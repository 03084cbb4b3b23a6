// Stand-in for the ad SDK: there is no ad inventory here, so nothing is cached or visible and every
// cache or show request fails with NoAdFound.
using System;

namespace ChartboostSDK
{
	public static class Chartboost
	{
		public static Action<string> didDismissInterstitial;
		public static Action<string, CBImpressionError> didFailToLoadInterstitial;

		public static bool isImpressionVisible() { return false; }

		public static bool hasInterstitial(string location) { return false; }

		public static void cacheInterstitial(string location) { fail(location); }

		public static void showInterstitial(string location) { fail(location); }

		static void fail(string location)
		{
			if (didFailToLoadInterstitial != null) didFailToLoadInterstitial(location, CBImpressionError.NoAdFound);
		}
	}
}
