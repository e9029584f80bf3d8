/*
 * Keeps a reward video loaded through AdService.current. Startup initializes the service, then
 * instantiates a prefab from Resources or, if none is found, a bare persistent object. On Start it
 * loads at once if the service is already initialized, and otherwise waits for a player-init
 * signal. After a close it loads again, and after a failed load it retries after a delay; each of
 * these three behaviours is switched by its own inspector flag.
 */
using UnityEngine;
using DORLABEX.Advertisement;

namespace DORLABEX.Advertisement
{
	public class AdController : MonoBehaviour
	{
		[Header("启动后自动加载广告")]
		public bool autoloadRewardVideoOnAwake = true;

		[Header("广告关闭后自动加载新广告")]
		public bool autoloadRewardVideoOnClosed = true;

		[Header("广告加载失败后自动开始下一次加载")]
		public bool reloadRewardVideoOnLoadFailure = true;

		[Header("失败后间隔多久重新加载")]
		public float reloadRewardVideoInterval = 3.2f;

		protected virtual void Start()
		{
			if (autoloadRewardVideoOnAwake && AdService.current.isInitialized)
			{
				LoadRewardVideo();
			}

			// Subscriptions come after the immediate load check, so a player-init signal arriving
			// later still triggers a load.
			AdService.current.onPlayerInitSucess.Add(HandlePlayerInitSucess, DORLABEX.EventDispacher.SignalPriority.ABOVE_NORMAL);
			AdService.current.onRewardVideoClosed.Add(HandleRewardVideoClosed, DORLABEX.EventDispacher.SignalPriority.ABOVE_NORMAL);
			AdService.current.onRewardVideoLoadFailed.Add(HandleRewardVideoLoadFailed, DORLABEX.EventDispacher.SignalPriority.ABOVE_NORMAL);
			AdService.current.onRewardVideoLoadSucess.Add(HandleRewardVideoLoadSucess, DORLABEX.EventDispacher.SignalPriority.ABOVE_NORMAL);
		}

		private void HandleRewardVideoLoadSucess(IAdPlayerAdapter player, ArgLoadAd argLoad)
		{
		}

		private void HandleRewardVideoLoadFailed(IAdPlayerAdapter player, ArgLoadAd argLoad, AdPlayerError playerError)
		{
			if (reloadRewardVideoOnLoadFailure)
			{
				// Scheduled by method name; with the default 3.2, each failure queues another
				// attempt 3.2 seconds later, so repeated failures keep retrying.
				Invoke(nameof(LoadRewardVideo), reloadRewardVideoInterval);
			}
		}

		private void HandleRewardVideoClosed(bool rewardVerify, ArgShowAd argShow, ArgLoadAd argLoad)
		{
			if (autoloadRewardVideoOnClosed)
			{
				LoadRewardVideo();
			}
		}

		private void HandlePlayerInitSucess(IAdPlayerAdapter player)
		{
			// The same flag controls both the load on Start and the load on player init.
			if (autoloadRewardVideoOnAwake)
			{
				LoadRewardVideo();
			}
		}

		private void LoadRewardVideo()
		{
			ArgLoadRewardVideo argLoad = new ArgLoadRewardVideo();
			AdService.current.LoadRewardVideo(argLoad);
		}

		private static AdController CreateDefault()
		{
			var go = new GameObject("<<AdController>>", typeof(AdController));
			DontDestroyOnLoad(go);
			return go.GetComponent<AdController>();
		}

		private static T CreateFromResources<T>(string resPath) where T : AdController
		{
			// Returns null when no prefab exists at resPath, which makes Startup fall back to
			// CreateDefault.
			var prefab = Resources.Load<AdController>(resPath);
			if (null != prefab)
			{
				var controller = Instantiate(prefab) as T;
				DontDestroyOnLoad(controller);

				return controller;
			}

			return null;
		}

		public static void Startup()
		{
			// The service is initialized before the controller exists, so Start can find
			// isInitialized already set.
			AdService.current.Initialize();

			var controller = CreateFromResources<AdController>("DLCustomedAdController");
			if (null == controller)
			{
				CreateDefault();
			}
		}
	}
}
