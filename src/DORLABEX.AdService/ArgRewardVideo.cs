/*
 * Reward video request argument types, which add nothing to their bases, and the value results
 * returned by load, show and readiness calls. Code 0 means success and any other code means
 * failure.
 */
namespace DORLABEX.Advertisement
{
    
    // ----------------------------------
    // 视频广告相关参数
    // ----------------------------------
    
    // ----------------------------------
    // 视频广告加载请求参数
    public class ArgLoadRewardVideo : ArgLoadAd
    {
    }

    // 视频广告播放请求参数
    public class ArgShowRewardVideo : ArgShowAd
    {
    }

    // 视频广告播放控制
    public class RewardVideoLoadArg : AdLoadArg
    {
    }

    // ----------------------------------
    // 视频广告请求结果
    // ----------------------------------
    
    // 视频广告播放参数
    public class RewardVideoPlayArg : AdPlayArg
    {
    }

    // 视频广告请求任务
    
    public struct RewardVideoLoadResult
    {
        // define load code is equal to 0 as success 
        public const int  CODE_SUCCESS = 0;
        /// <summary>
        /// A result built from a string always takes this code, so its message is the only way to
        /// tell such failures apart.
        /// </summary>
        public const int  CODE_FAILURE = -1;
        
        /// <summary>
        /// Shared success and failure values; being structs, they reach callers as copies.
        /// </summary>
        public static readonly RewardVideoLoadResult sucess = new RewardVideoLoadResult(CODE_SUCCESS);
        public static readonly RewardVideoLoadResult failure = new RewardVideoLoadResult(CODE_FAILURE);

        public readonly int    code;
        public readonly string err;
 
        /// <summary>
        /// Only code 0 counts as success. For example, FromCode(5) gives isSuccess false with err
        /// null.
        /// </summary>
        public bool isSuccess => code == CODE_SUCCESS;

        public RewardVideoLoadResult(int code)
        {
            this.code = code;
            this.err = null;
        }

        public RewardVideoLoadResult(string err)
        {
            this.code = CODE_FAILURE;
            this.err = err;
        }

        public static RewardVideoLoadResult FromCode(int code)
        {
            return new RewardVideoLoadResult(code);
        }
    }

    public struct RewardVideoShowResult
    {
        // define load code is equal to 0 as success 
        public const int  CODE_SUCCESS = 0;
        public const int  CODE_FAILURE = -1;
        
        public static readonly RewardVideoShowResult sucess = new RewardVideoShowResult(CODE_SUCCESS);
        public static readonly RewardVideoShowResult failure = new RewardVideoShowResult(CODE_FAILURE);

        /// <summary>
        /// Unlike the load result these fields are writable, but because the struct is copied on
        /// return, changing one does not alter sucess or failure.
        /// </summary>
        public int    code;
        public string err;

        public bool isSuccess => code == CODE_SUCCESS;

        public RewardVideoShowResult(int code)
        {
            this.code = code;
            this.err = null;
        }

        public RewardVideoShowResult(string err)
        {
            this.code = CODE_FAILURE;
            this.err = err;
        }

        public static RewardVideoShowResult FromCode(int code)
        {
            return new RewardVideoShowResult(code);
        }
    }
}
