/*
 * At Unity startup, before the first scene loads, creates one callback instance and starts SDK
 * initialization once, using app identity, channel, privacy period and company details read from
 * LayeredConfig. Initialization finishes asynchronously: the registered SdkInitCallback sets the
 * static flags and emits onInitSuccess, which the ad adapter waits on. The same instance is
 * registered as the log-data callback, so the first remote A/B config sets IsAbTestInited and the
 * enabled flag and emits onAbTestInited. Until then GetAbConfig returns the caller's default.
 * lightGameSDK creates the SDK object lazily and is shared with the ad adapter.
 */
using System;
using DORLABEX.Advertisement;
using DORLABEX.Config;
using DORLABEX.EventDispacher;
using DORLABEX.Threading;
using UnityEngine;

namespace DORLABEX.MelravanAdapter
{
	/// <summary>
	/// Config keys read here and by the ad adapter; privacyTime is parsed as six comma-separated
	/// integers.
	/// </summary>
	[DORLABEX.Config.RequireParameter("dl.ohy.appId")]
	[DORLABEX.Config.RequireParameter("dl.ohy.appName")]
	[DORLABEX.Config.RequireParameter("dl.ohy.channel")]
	[DORLABEX.Config.RequireParameter("dl.ohy.companyName")]
	[DORLABEX.Config.RequireParameter("dl.ohy.privacyTime")]
	[DORLABEX.Config.RequireParameter("dl.ohy.debug")]
	[DORLABEX.Config.RequireParameter("dl.ohy.companyRegAddr")]

	[DORLABEX.Config.RequireParameter("dl.ohy.rewardVideoCode.ios")]
	[DORLABEX.Config.RequireParameter("dl.ohy.rewardVideoCode.android")]
	public sealed class MelravanSdkAdapter : ByteDance.Union.ILGLogDataChangeCallback
	{
		/// <summary>
		/// Registered after Init is called; flags are updated before the emit, so onInitSuccess
		/// handlers already see initialized as true.
		/// </summary>
		private sealed class SdkInitCallback : ByteDance.Union.ILGSdkInitCallback
		{
			public void OnInitSuccess()
			{
				_initializing = false;
				_initialized = true;
				onInitSuccess.Emit();
				MelravanAnalysis.OnMelravanInitSuccess();
			}

			public void OniOSSdkInitSuccess(string deviceID, string installID, string ssID, string userUniqueID)
			{
				
			}
		}

		private sealed class LGPrivacyPolicyCallback : ByteDance.Union.ILGPrivacyPolicyCallback
		{
			/// <summary>
			/// The returned Android permission names go back to the SDK each time it calls this.
			/// </summary>
			public string[] onUserAgree()
			{
				return new string[]
				{
					"android.permission.READ_PHONE_STATE",
					"android.permission.WRITE_EXTERNAL_STORAGE",
					"android.permission.READ_EXTERNAL_STORAGE",
					"android.permission.ACCESS_COARSE_LOCATION",
					"android.permission.ACCESS_FINE_LOCATION"
				};
			}
		}

		/// <summary>
		/// Set in OnUnityStartup before InitSdk runs, because InitSdk registers it as the log-data
		/// callback.
		/// </summary>
		private static MelravanSdkAdapter _instance;

		public static DORLABEX.EventDispacher.LazySignal onInitSuccess = new LazySignal();

		private static bool _initialized;
		private static bool _initializing;
		public static bool initialized => _initialized;
		public static bool initializing => _initializing;

		/// <summary>
		/// Emitted at most once, carrying the enabled flag from the first remote A/B config.
		/// </summary>
		public static DORLABEX.EventDispacher.LazySignal<bool> onAbTestInited = new LazySignal<bool>();
		private static bool _IsAbTestEnabled;

		private static void InitSdk()
		{
			// Repeated calls do nothing while initialization is running or after it has succeeded.
			if (initialized || initializing)
			{
				return;
			}
			_initializing=true;
			ByteDance.Union.LGLogManager.AddDataChangeCallback(_instance);

			string appId = LayeredConfig.Instance.Get("dl.ohy.appId");
			string channel = LayeredConfig.Instance.Get("dl.ohy.channel");
			bool debug = false;
			// Fallback privacy period, used when the configured value cannot be parsed.
			ByteDance.Union.PrivacyTime time = new ByteDance.Union.PrivacyTime(2020, 06, 17);
			ByteDance.Union.PrivacyTime privacyTimeEnd = new ByteDance.Union.PrivacyTime(2020, 12, 31);

			try
			{
				// For "2021,3,1,2021,12,31" the period runs from 2021-3-1 to 2021-12-31; fewer
				// than six fields or a non-integer field throws and is handled below.
				var ts = LayeredConfig.Instance.Get("dl.ohy.privacyTime").Split(',');
				time.Year = int.Parse(ts[0].Trim());
				time.Month = int.Parse(ts[1].Trim());
				time.Day = int.Parse(ts[2].Trim());

				privacyTimeEnd.Year = int.Parse(ts[3].Trim());
				privacyTimeEnd.Month = int.Parse(ts[4].Trim());
				privacyTimeEnd.Day = int.Parse(ts[5].Trim());
			}
			catch (Exception e)
			{
				// Both values are reset because some fields may already have been overwritten
				// before the exception.
				time = new ByteDance.Union.PrivacyTime(2020, 06, 17);
				privacyTimeEnd = new ByteDance.Union.PrivacyTime(2020, 12, 31);
				Debug.LogException(e);
			}
			
			var appName = LayeredConfig.Instance.Get("dl.ohy.appName");
			var companyName = LayeredConfig.Instance.Get("dl.ohy.companyName");
			var companyRegAddr = LayeredConfig.Instance.Get("dl.ohy.companyRegAddr");

			ByteDance.Union.LightGameSDK.Init(
				new ByteDance.Union.LightGameConfig.Builder()
					.AppID(appId)
					.AppName(appName)
					.AppCompanyName(companyName)
					.AppPrivacyTime(time, privacyTimeEnd)
					.AppCompanyRegisterAddress(companyRegAddr)
					.Channel(channel)
					.Debug(debug)
					.LoginMode(ByteDance.Union.LightGameConfig.LoginMode.NORMAL)
					.OneKeyLogin(
						new ByteDance.Union.LGOneKeyLoginConfig()
							.setCMSetting("CM_APP_ID", "CM_APP_KEY")
							.setCUSetting("CU_APP_ID", "CU_APP_KEY")
							.setCTSetting("CT_APP_ID", "CT_APP_KEY")
					)
					.EnableFloatBall(true)
					.ShowDefaultLogo(false)
					.RequestNickSystem(true)
					.Build()
			);

			// Both callbacks are attached after Init has been called, through the shared lazily
			// created SDK object.
			lightGameSDK.SetPrivacyPolicyCallback(new LGPrivacyPolicyCallback());
			lightGameSDK.AddSdkInitCallback(new SdkInitCallback());

			//性能分析
			ApmAgent.Init();
		}

		public static string GetAbConfigVersion()
		{
			return null;
		}

		public static bool IsAbTestEnabled()
		{
			// Reports false until the first remote A/B config has arrived, even if it later turns
			// out to be enabled.
			return IsAbTestInited && _IsAbTestEnabled;
		}

		public static string GetAbConfig(string key, string defaultValue)
		{
			// _IsAbTestEnabled stays false until OnRemoteAbConfigGet runs, so early callers always
			// get defaultValue.
			if (!_IsAbTestEnabled)
				return defaultValue;
			
			return ByteDance.Union.LGLogManager.GetAbConfig(key, defaultValue);
		}

		public void OnIdLoaded(string did, string iid, string ssid)
		{
		}

		public void OnRemoteIdGet(bool changed, string oldDid, string newDid, string oldIid, string newIid, string oldSsid, string newSsid)
		{
		}

		public void OnRemoteConfigGet(bool changed, string config)
		{
		}

		public void OnRemoteAbConfigGet(bool enabled, string abConfig)
		{
			// Only the first remote A/B config counts; later calls cannot change the enabled flag
			// or emit again.
			if (!IsAbTestInited)
			{
				IsAbTestInited = true;
				_IsAbTestEnabled = enabled;
				onAbTestInited.Emit(enabled);
			}
		}

		public void OnAbVidsChange(string s, string s1)
		{
		}

		public static string deviceID
		{
			get { return ByteDance.Union.LGLogManager.GetDid(); }
			// Assigned values are discarded; the getter always asks the SDK.
			set { }
		}

		public static string ssID
		{
			get { return ByteDance.Union.LGLogManager.GetSsid(); }
		}

		public static bool IsAbTestInited { get; private set; }

		private static ByteDance.Union.LightGameSDK _lightGameSDK;
		/// <summary>
		/// Created on first access and then reused by InitSdk and by the ad adapter.
		/// </summary>
		public static ByteDance.Union.LightGameSDK lightGameSDK => _lightGameSDK ?? (_lightGameSDK = new ByteDance.Union.LightGameSDK());

		/// <summary>
		/// Runs before the first scene loads, so the SDK starts before any scene object can
		/// subscribe.
		/// </summary>
		[UnityEngine.RuntimeInitializeOnLoadMethod(UnityEngine.RuntimeInitializeLoadType.BeforeSceneLoad)]
		private static void OnUnityStartup()
		{
			_instance = new MelravanSdkAdapter();
			InitSdk();
		}
	}
}
