/*
 * Holds compile-time constants for AdMob ads, local notifications, the bundle id, in-app purchase
 * ids and leaderboard ids.
 */
using GoogleMobileAds.Api;

namespace PribeNex {
	/// <summary>
	/// Const values are copied into calling code at compile time, so changing one needs that code
	/// rebuilt.
	/// </summary>
	public static class Config {

		// Ads
        // =======================================
		public const bool ADMOB_TEST_MODE = false;
        /**
         * Add Test Devices.
         *
         * Set true to get test ad from admob or false to get the real ad
         */
        public const bool ADMOB_ADD_TEST_DEVICES = false;

        public static readonly string[] ADMOB_TEST_DEVICES = new string[] {
            "YOUR_TEST_DEVICE_ID",
        };

		//ADMOB
		public const int ADMOB_FREE_RUNS = 3;
		public const int ADMOB_AD_INTERVAL = 1; //number of runs after which an ad willl be displayed
		public const int ADS_REWARDED_VIDEO_COOLDOWN = 0; //can show every X times respective of frequency
		
		/// <summary>
		/// Android and iOS each need their own value.
		/// </summary>
		public const string ADMOB_ANDROID_APP_ID = "YOUR_ADMOB_ANDROID_APP_ID";
		public const string ADMOB_IOS_APP_ID = "YOUR_ADMOB_IOS_APP_ID";

		// Banners
		public const AdPosition ADMOB_BANNER_POSITION = AdPosition.Bottom;
		/// <summary>
		/// Banner ids per platform; banners sit at ADMOB_BANNER_POSITION, the bottom of the screen.
		/// </summary>
		public const string ADMOB_ANDROID_BANNER_ID = "YOUR_ADMOB_ANDROID_BANNER_ID";
		public const string ADMOB_IOS_BANNER_ID = "YOUR_ADMOB_IOS_BANNER_ID";

		// Interstitials
		public const string ADMOB_ANDROID_INTERSTITIAL_ID = "YOUR_ADMOB_ANDROID_INTERSTITIAL_ID";
		public const string ADMOB_IOS_INTERSTITIAL_ID = "YOUR_ADMOB_IOS_INTERSTITIAL_ID";

		// Reward based video
		public const string ADMOB_ANDROID_REWARDED_VIDEO_ID = "YOUR_ADMOB_ANDROID_REWARDED_VIDEO_ID";
		public const string ADMOB_IOS_REWARDED_VIDEO_ID = "YOUR_ADMOB_IOS_REWARDED_VIDEO_ID";

		/**
		 * Processing make the local notification enabled or not
		 */
		public const bool NOTIFICATION_ENABLED = false;
		public const int NOTIFICATION_INTERVAL = 1; //number of runs after which a notification willl be displayed
		public const string NOTIFICATION_TITLE = "";
		public const string NOTIFICATION_BODY = "";

		/// <summary>
		/// Fixed application identifier in reverse-domain form.
		/// </summary>
		public const string GAME_BUNDLE_ID = "com.JalnoMex.Overspin";

		// IAP
		// =======================================
		public static readonly string[] IAP_CONSUMABLE_IDS;
		
		/// <summary>
		/// Unlike IAP_CONSUMABLE_IDS above, which has no initializer and so stays null, this array
		/// is always created.
		/// </summary>
		public static readonly string[] IAP_NONCONSUMABLE_IDS = new string[] {
			""
		};

		// Social 
		public const string SOCIAL_GOOGLE_LEADERBOARD_ID = "";
        public const string SOCIAL_APPLE_LEADERBOARD_ID = "";
		
	}
}
