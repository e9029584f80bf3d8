// Stand-in for the ByteDance LightGame SDK (ByteDance.Union): the init configuration and its builder.
namespace ByteDance.Union
{
    public class LightGameConfig
    {
        public enum LoginMode
        {
            NORMAL,
        }

        internal string appId;
        internal string appName;
        internal string companyName;
        internal string companyRegisterAddress;
        internal string channel;
        internal PrivacyTime privacyTimeStart;
        internal PrivacyTime privacyTimeEnd;
        internal bool debug;
        internal LoginMode loginMode;
        internal LGOneKeyLoginConfig oneKeyLogin;
        internal bool enableFloatBall;
        internal bool showDefaultLogo;
        internal bool requestNickSystem;

        public class Builder
        {
            private readonly LightGameConfig _config = new LightGameConfig();

            public Builder AppID(string appId) { _config.appId = appId; return this; }
            public Builder AppName(string appName) { _config.appName = appName; return this; }
            public Builder AppCompanyName(string companyName) { _config.companyName = companyName; return this; }
            public Builder AppCompanyRegisterAddress(string address) { _config.companyRegisterAddress = address; return this; }
            public Builder Channel(string channel) { _config.channel = channel; return this; }
            public Builder Debug(bool debug) { _config.debug = debug; return this; }
            public Builder LoginMode(LightGameConfig.LoginMode mode) { _config.loginMode = mode; return this; }
            public Builder OneKeyLogin(LGOneKeyLoginConfig config) { _config.oneKeyLogin = config; return this; }
            public Builder EnableFloatBall(bool enable) { _config.enableFloatBall = enable; return this; }
            public Builder ShowDefaultLogo(bool show) { _config.showDefaultLogo = show; return this; }
            public Builder RequestNickSystem(bool request) { _config.requestNickSystem = request; return this; }

            public Builder AppPrivacyTime(PrivacyTime start, PrivacyTime end)
            {
                _config.privacyTimeStart = start;
                _config.privacyTimeEnd = end;
                return this;
            }

            public LightGameConfig Build()
            {
                return _config;
            }
        }
    }

    public class PrivacyTime
    {
        public int Year;
        public int Month;
        public int Day;

        public PrivacyTime(int year, int month, int day)
        {
            Year = year;
            Month = month;
            Day = day;
        }
    }

    public class LGOneKeyLoginConfig
    {
        internal string cmAppId, cmAppKey, cuAppId, cuAppKey, ctAppId, ctAppKey;

        public LGOneKeyLoginConfig setCMSetting(string appId, string appKey) { cmAppId = appId; cmAppKey = appKey; return this; }
        public LGOneKeyLoginConfig setCUSetting(string appId, string appKey) { cuAppId = appId; cuAppKey = appKey; return this; }
        public LGOneKeyLoginConfig setCTSetting(string appId, string appKey) { ctAppId = appId; ctAppKey = appKey; return this; }
    }
}
