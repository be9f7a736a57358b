/*
 * Asks iOS for its in-app store review prompt.
 */
public static class IosRate
{
    public static void RateRequest()
    {
        UnityEngine.iOS.Device.RequestStoreReview();
    }
}
