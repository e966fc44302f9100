// Stand-in for the Chartboost ad service (ChartboostSDK), plain: one cached interstitial a location;
// showing it prints that an ad shows, and it stays on screen from then on.
using System.Collections.Generic;
using UnityEngine;

namespace ChartboostSDK
{
	public class CBLocation
	{
		public static readonly CBLocation Default = new CBLocation("Default");

		private readonly string name;

		private CBLocation(string name)
		{
			this.name = name;
		}

		public override string ToString()
		{
			return name;
		}
	}

	public static class Chartboost
	{
		private static readonly HashSet<CBLocation> cached = new HashSet<CBLocation>();
		private static bool visible;

		public static void cacheInterstitial(CBLocation location)
		{
			cached.Add(location);
		}

		public static bool hasInterstitial(CBLocation location)
		{
			return cached.Contains(location);
		}

		public static void showInterstitial(CBLocation location)
		{
			if (cached.Remove(location))
			{
				visible = true;
				Host.output("ad: interstitial at " + location);
			}
		}

		public static bool isImpressionVisible()
		{
			return visible;
		}

		// Host side: a new run starts with nothing cached or shown.
		public static void Clear()
		{
			cached.Clear();
			visible = false;
		}
	}
}
