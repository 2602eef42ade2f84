// Stand-in for the Heyzap ad network SDK: no ad is fetched; each call prints what the player would see.
using System;

namespace Heyzap
{
    public static class HeyzapAds
    {
        public const int FLAG_NO_OPTIONS = 0;

        public static void Start(string publisherId, int flags)
        {
            Console.WriteLine("Heyzap: ad network started (" + publisherId + ")");
        }
    }

    public static class HZInterstitialAd
    {
        public static void Show()
        {
            Console.WriteLine("Heyzap: interstitial ad shown");
        }
    }

    public class HZBannerShowOptions
    {
        public string Position;
    }

    public static class HZBannerAd
    {
        public static void ShowWithOptions(HZBannerShowOptions options)
        {
            Console.WriteLine("Heyzap: banner ad shown at the " + options.Position);
        }
    }
}
