// Stand-in for the ByteDance LightGame SDK (ByteDance.Union): the result and ad types named by the callback interfaces.
namespace ByteDance.Union
{
    public class LGSDKBaseResult
    {
    }

    public class LGAIVideoEditorShareResult
    {
    }

    public class LGAntiAddictionGlobalResult
    {
    }

    public class LGDouYinShareResult
    {
    }

    public class LGScreenRecordResult
    {
    }

    public class LGExpressAd
    {
    }

    public class LGNativeAd
    {
    }

    public class LGSplashAd
    {
    }

    public class LightBeforePayInfo
    {
    }

    public class LightResultInfo
    {
    }

    public class LightIsCanPayResultInfo
    {
    }
}
