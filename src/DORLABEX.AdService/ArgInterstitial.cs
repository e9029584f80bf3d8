/*
 * Empty subclasses that give interstitial requests their own argument types while carrying only
 * the fields of their bases.
 */
namespace DORLABEX.Advertisement
{
    public class ArgLoadInterstitial : ArgLoadAd
    {
    }

    public class ArgShowInterstitial : ArgShowAd
    {
    }

    /// <summary>
    /// 短期播放的广告的通用参数
    /// </summary>
    public class InterstitialLoadArg : AdLoadArg
    {
    }

    /// <summary>
    /// 短期播放的广告的通用参数
    /// </summary>
    public class InterstitialPlayArg : AdPlayArg
    {
    }
}
