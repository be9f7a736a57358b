// Stand-in for the Unity Ads mediation adapter of the Google Mobile Ads plug-in: the client
// interface and the Android client that src/GoogleMobileAds/Mediation/UnityAdsClientFactory.cs
// returns. The game calls nothing on the client.
namespace GoogleMobileAds.Common.Mediation.UnityAds
{
    public interface IUnityAdsClient
    {
    }
}

namespace GoogleMobileAds.Android.Mediation.UnityAds
{
    using GoogleMobileAds.Common.Mediation.UnityAds;

    public class UnityAdsClient : IUnityAdsClient
    {
        private static readonly UnityAdsClient _instance = new UnityAdsClient();

        private UnityAdsClient()
        {
        }

        public static UnityAdsClient Instance
        {
            get
            {
                return _instance;
            }
        }
    }
}
