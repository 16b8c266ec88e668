// Stand-in for the Heyzap ad SDK (namespace Heyzap), which is not in the repository. No ad network is
// reached: the banner reports "loaded" to its listener once shown, an interstitial is available after
// Start, Show reports "show", and the ad's close button (CloseAd, the host's side) or OnBackPressed
// while it is open reports "hide". What a player would see goes to standard output.
using System;

namespace Heyzap
{
    public static class HeyzapAds
    {
        internal static bool started;

        public static void Start(string publisherId, int options) { started = true; }

        /// <summary>True when an ad was open and is now dismissed.</summary>
        public static bool OnBackPressed() => HZInterstitialAd.CloseAd();

        internal static void Reset()
        {
            started = false;
            HZBannerAd.Reset();
            HZInterstitialAd.Reset();
        }
    }

    public class HZBannerShowOptions
    {
        public string Position;
    }

    public static class HZBannerAd
    {
        public delegate void AdDisplayListener(string adState, string adTag);
        static AdDisplayListener listener;
        static bool loadPending;

        public static void ShowWithOptions(HZBannerShowOptions options)
        {
            Console.WriteLine("ad: banner shown at the " + options.Position);
            loadPending = true;
            ReportLoaded();
        }

        public static void Hide() => Console.WriteLine("ad: banner hidden");

        public static void SetDisplayListener(AdDisplayListener displayListener)
        {
            listener = displayListener;
            ReportLoaded();
        }

        static void ReportLoaded()
        {
            if (!loadPending || listener == null) return;
            loadPending = false;
            listener("loaded", "default");
        }

        internal static void Reset() { listener = null; loadPending = false; }
    }

    public static class HZInterstitialAd
    {
        public delegate void AdDisplayListener(string adState, string adTag);
        static AdDisplayListener listener;
        static bool open;

        public static void SetDisplayListener(AdDisplayListener displayListener) => listener = displayListener;

        public static bool IsAvailable() => HeyzapAds.started && !open;

        public static void Show()
        {
            open = true;
            Console.WriteLine("ad: interstitial shown");
            listener?.Invoke("show", "default");
        }

        /// <summary>The open ad's own close button.</summary>
        public static bool CloseAd()
        {
            if (!open) return false;
            open = false;
            Console.WriteLine("ad: interstitial closed");
            listener?.Invoke("hide", "default");
            return true;
        }

        internal static void Reset() { listener = null; open = false; }
    }
}
