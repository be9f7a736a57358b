using GoogleMobileAds.Common.Mediation.UnityAds;


#if UNITY_ANDROID
using GoogleMobileAds.Android.Mediation.UnityAds;
#elif UNITY_IOS
using GoogleMobileAds.iOS.Mediation.UnityAds;
#endif


namespace GoogleMobileAds.Mediation
{
    // Factory for creating instance of IUnityAdsClient.
    public class UnityAdsClientFactory
    {
        public static IUnityAdsClient UnityAdsInstance()
        {
#if UNITY_ANDROID
            return UnityAdsClient.Instance;
#elif UNITY_IOS
            return ProxyUnityAdsClient.Instance;
#else
            return null;
#endif
        }
    }
}
