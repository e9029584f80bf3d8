// Stand-in for the ByteDance LightGame SDK (ByteDance.Union): LightGameSDK, which initialises and calls back at once.
using System.Collections.Generic;

namespace ByteDance.Union
{
    public class LightGameSDK
    {
        private static readonly List<object> _initCallbacks = new List<object>();
        private static AbsMediationAdService _mediationAdService;

        internal static bool initialized { get; private set; }

        /// <summary>
        /// The config is never read here; initialisation succeeds whatever it holds.
        /// </summary>
        public static void Init(LightGameConfig config)
        {
            if (initialized)
                return;

            initialized = true;
            foreach (var callback in _initCallbacks.ToArray())
                SdkCallbacks.Call(callback, "ILGSdkInitCallback", "OnInitSuccess");
            _initCallbacks.Clear();
            LGLogManager.OnSdkInitialized();
        }

        // callback: an ILGPrivacyPolicyCallback. The user agrees at once and the permissions it asks for are granted.
        public void SetPrivacyPolicyCallback(object callback)
        {
            SdkCallbacks.Call(callback, "ILGPrivacyPolicyCallback", "onUserAgree");
        }

        // callback: an ILGSdkInitCallback, called now when the SDK is initialised, else when Init is.
        public void AddSdkInitCallback(object callback)
        {
            if (initialized)
                SdkCallbacks.Call(callback, "ILGSdkInitCallback", "OnInitSuccess");
            else
                _initCallbacks.Add(callback);
        }

        public AbsMediationAdService GetMediationAdService()
        {
            return _mediationAdService ??= new AbsMediationAdService();
        }
    }
}
