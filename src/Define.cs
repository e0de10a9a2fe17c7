using UnityEngine;
#if UNITY_IOS || UNITY_TVOS
using UnityEngine.iOS;
#endif
public class Define
{
    public static string _facebookUrl = "https://www.facebook.com/ZOMBIE_BALL_PAGE_ID";
    public static string _emailTitle = "Support Mail";
    public static string _emailText = "Please describe your issue below:";
    public static string _emailUrl = "support@mail.example";
    public static string _leaderBoardId = "LEADERBOARD_ID";

    public static string _downloadUrl = "https://play.google.com/store/apps/details?id=com.example.zombieballG";
    public static string _rateUrl = "market://details?id=com.example.zombieballG";
    public static string _shareText = "I've got {0} score. Challenge my score!\n\n Zombie ball Download url : \nhttps://play.google.com/store/apps/details?id=com.example.zombieballG";

    public static string AdMobMediumBannerKey = "ADMOB_MEDIUM_BANNER_UNIT_ID";
    public static string AdMobSmallBannerKey = "ADMOB_SMALL_BANNER_UNIT_ID";
    public static string AdMobInterstitialKey = "ADMOB_INTERSTITIAL_UNIT_ID";
}

public enum GameType
{
    None,
    Running,
    Pause,
    End,
}
