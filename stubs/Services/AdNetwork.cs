// Stand-in for a rewarded-video ad network SDK: no ads are shown; the result depends on FARM_NO_ADS.
using System;

namespace Services
{
    public static class AdNetwork
    {
        public static bool IsReady => Environment.GetEnvironmentVariable("FARM_NO_ADS") != "1";

        public static void Show(Action<bool> onComplete) => onComplete?.Invoke(IsReady);
    }
}
