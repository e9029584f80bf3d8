/*
 * Ad formats handled: rewarded video and interstitial.
 */
namespace DORLABEX.Advertisement
{
	public enum AdType
	{
		RewardVideo,
		Interstitial,
	}
}
