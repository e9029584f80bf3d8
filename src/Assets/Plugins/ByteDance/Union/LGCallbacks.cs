/*
 * Declares the C# side of an SDK bridge for ads, login, payment, sharing, anti-addiction and
 * analytics. It holds enums for ad slots, log levels, login kinds and error codes, plus a
 * customer-service interface that the game calls. Many callback interfaces are implemented by the
 * game to receive results. Many results arrive as paired success and failure methods, the failure
 * side often carrying an int code and a message. Payment and init also have an iOS-specific
 * variant beside the general one.
 */
using System.Collections.Generic;
using UnityEngine;

namespace ByteDance.Union
{
    public enum AdOrientation
    {
        Vertical,
        Horizontal,
    }

    /// <summary>
    /// Implicit values run from Banner at 0 to Feed at 3, so default(AdSlotType) is Banner.
    /// </summary>
    public enum AdSlotType
    {
        Banner,
        InteractionAd,
        Splash,
        Feed,
    }

    /// <summary>
    /// Ordered None 0, Error 1, Debug 2; the default is None.
    /// </summary>
    public enum BUAdSDKLogLevel
    {
        BUAdSDKLogLevelNone,
        BUAdSDKLogLevelError,
        BUAdSDKLogLevelDebug,
    }

    /// <summary>
    /// Unlike the callback interfaces, this one is called by the game. FindUnReadMessageCount and
    /// StartPollingUnreadMessageCount both report through IFindUnReadMessageCountCallback, whose
    /// OnUnreadMessageResult carries the count.
    /// </summary>
    public interface ICustomerSystemService
    {
        void OpenCustomerSystem(IOpenCustomerSystemCallback callback);
        void FindUnReadMessageCount(IFindUnReadMessageCountCallback findUnReadMessageCountCallback);
        void StartPollingUnreadMessageCount(IFindUnReadMessageCountCallback findUnReadMessageCountCallback);
        void StopPolling();
        void SetPollingUnreadMessageIntervalSecond(long intervalSecond);
    }

    public interface IFindUnReadMessageCountCallback
    {
        void OnUnreadMessageResult(int unReadMessageCount);
        void OnFail(int code, string msg);
    }

    public interface ILGAIVideoEditorShareCallback
    {
        void OnFail(LGAIVideoEditorShareResult shareResult);
        void OnSuc(LGAIVideoEditorShareResult shareResult);
        void OnEditingProgress(int progress);
    }

    public interface ILGAdVolumeRewardCallBack
    {
        void OnReward();
    }

    public interface ILGAntiAddictionGlobalCallback
    {
        void onTriggerAntiAddiction(LGAntiAddictionGlobalResult result);
    }

    /// <summary>
    /// Progress reports give totalBytes and currBytes as long, so sizes past 2,147,483,647 bytes
    /// fit. For example, currBytes 25,000,000 of totalBytes 100,000,000 is 25 percent.
    /// OnDownloadFinished has no current count.
    /// </summary>
    public interface ILGAppDownloadCallback
    {
        void OnIdle();
        void OnDownloadActive(long totalBytes, long currBytes, string fileName, string appName);
        void OnDownloadPaused(long totalBytes, long currBytes, string fileName, string appName);
        void OnDownloadFailed(long totalBytes, long currBytes, string fileName, string appName);
        void OnDownloadFinished(long totalBytes, string fileName, string appName);
        void OnInstalled(string fileName, string appName);
    }

    /// <summary>
    /// One of only two interfaces here whose members return values to the caller; this one supplies
    /// two string-to-string maps.
    /// </summary>
    public interface ILGAppParam
    {
        Dictionary<string, string> GetAppSSIDs();
        Dictionary<string, string> GetExtraParams();
    }

    public interface ILGDeviceRealNameVerifiedInfoCallback
    {
        void OnSuc(bool isRealNameVerified, bool isAdult);
        void OnFail(LGSDKBaseResult result);
    }

    public interface ILGDislikeInteractionCallback
    {
        void OnSelected(int position, string value);
        void OnCancel();
    }

    /// <summary>
    /// OnSaveAlbum passes the list of saved file paths; success and failure both receive an
    /// LGDouYinShareResult.
    /// </summary>
    public interface ILGDouYinShareCallback
    {
        void OnFail(LGDouYinShareResult shareResult);
        void OnSuc(LGDouYinShareResult shareResult);
        void OnSaveAlbum(List<string> filePathList);
    }

    public interface ILGDouyinShareVideoPreviewCallback
    {
        void OnPreviewWillShow();
        void OnPreviewWillClose();
    }

    /// <summary>
    /// Render success reports the rendered width and height as floats; render errors pass the same
    /// ad with a code and a message.
    /// </summary>
    public interface ILGExpressAdInteractionListener
    {
        void OnAdViewRenderSucc(LGExpressAd ad, float width, float height);
        void OnAdViewRenderError(LGExpressAd ad, int code, string message);
        void OnAdShow(LGExpressAd ad);
        void OnAdClicked(LGExpressAd ad);
    }

    public interface ILGExpressAdListener
    {
        void OnError(int code, string message);
        void OnExpressAdLoad(LGExpressAd ad);
    }

    /// <summary>
    /// The loaded ad arrives as object, so implementers cast it to the concrete type they expect;
    /// ILGRewardVideoAdCallback does the same.
    /// </summary>
    public interface ILGFullScreenVideoAdCallback
    {
        void OnError(int code, string message);
        void OnFullScreenVideoAdLoad(object ad);
    }

    public interface ILGFullScreenVideoAdInteractionCallback
    {
        void OnViewRenderSucc();
        void OnViewRenderFail(int code, string message);
        void OnAdShow();
        void OnAdVideoBarClick();
        void OnAdClose();
        void OnVideoComplete();
        void OnSkippedVideo();
        void OnVideoError();
    }

    public interface ILGHighQualityDouyinShareCallback
    {
        void OnStartShare();
        void OnError(int code, string msg);
    }

    public interface ILGIDFARequireCallback
    {
        void OnResult(bool hasAuthorized);
    }

    /// <summary>
    /// OnIdLoaded gives three ids. OnRemoteIdGet gives old and new values of the same three with a
    /// single changed flag, and the config callbacks pass a changed flag with the config string.
    /// </summary>
    public interface ILGLogDataChangeCallback
    {
        void OnIdLoaded(string did, string iid, string ssid);
        void OnRemoteIdGet(bool changed, string oldDid, string newDid, string oldIid, string newIid, string oldSsid, string newSsid);
        void OnRemoteConfigGet(bool changed, string config);
        void OnRemoteAbConfigGet(bool changed, string abConfig);
        void OnAbVidsChange(string s, string s1);
    }

    public interface ILGMailAckCallBack
    {
        void OnSuc();
        void OnFail(int code, string msg);
    }

    public interface ILGMailFetchCallBack
    {
        void OnSuc(string mailsJson);
        void OnFail(int code, string msg);
    }

    public interface ILGNativeAdInteractionCallback
    {
        void OnAdClicked();
        void OnAdShow();
        void OnAdDismiss();
    }

    /// <summary>
    /// The load result includes an AndroidJavaObject, a handle to a Java-side object, next to the
    /// wrapped LGNativeAd.
    /// </summary>
    public interface ILGNativeBannerAdCallback
    {
        void OnError(int code, string message);
        void OnNativeAdLoad(AndroidJavaObject list, LGNativeAd ad);
    }

    /// <summary>
    /// OnPayResult carries an error code and message. The iOS methods instead receive structured
    /// info objects, split into a before-pay failure and a final result.
    /// </summary>
    public interface ILGPayCallback
    {
        void OnPayResult(int error_code, string error_msg);
        void iOSBeforePayFail(LightBeforePayInfo info);
        void iOSPayResult(LightResultInfo info);
    }

    public interface ILGPaySupportCallback
    {
        void OnResponse(int error_code, string error_msg);
        void iOSIsCanPayResult(LightIsCanPayResultInfo info);
    }

    public interface ILGPermissionCheckCallback
    {
        void PermissionCallback(LGPermissionsCheckType type, bool isPermissionsAll);
        void PermissionAskCancle(bool isCancle);
    }

    /// <summary>
    /// onUserAgree returns a string array to the caller, unlike the void callbacks around it.
    /// </summary>
    public interface ILGPrivacyPolicyCallback
    {
        string[] onUserAgree();
    }

    public interface ILGQuickDouyinShareCallback
    {
        void OnPreviewReusult(bool result, int code, string msg);
        void OnStartShare();
        void OnError(int code, string msg);
        void OnSuc(LGDouYinShareResult shareResult);
        void OnSaveAlbum(List<string> filePathList);
    }

    public interface ILGRealNameVerifiedCallback
    {
        void OnSuc(bool isAdult);
        void OnFail(LGSDKBaseResult result);
    }

    public interface ILGRedeemCodeConfirmCallback
    {
        void OnSuc(string jsonStr);
        void OnFail(int code, string msg);
    }

    public interface ILGRedeemCodeInquireCallback
    {
        void OnSuc(string jsonStr);
        void OnFail(int code, string msg);
    }

    public interface ILGRequestPermissionCallback
    {
        void OnRequestPermissionResult(string[] grantPermissions, string[] denyPermissions);
    }

    /// <summary>
    /// OnRewardVerify passes a verify flag with the reward amount and name; OnRewardVerifyFail is a
    /// separate method that carries no data.
    /// </summary>
    public interface ILGRewardAdInteractionCallback
    {
        void OnViewRenderSucc();
        void OnViewRenderFail(int code, string message);
        void OnAdShow();
        void OnAdVideoBarClick();
        void OnAdClose();
        void OnVideoComplete();
        void OnVideoError();
        void OnRewardVerify(bool rewardVerify, int rewardAmount, string rewardName);
        void OnRewardVerifyFail();
        void OnSkippedVideo();
    }

    public interface ILGRewardVideoAdCallback
    {
        void OnError(int code, string message);
        void OnRewardVideoAdLoad(object ad);
    }

    public interface ILGScreenRecordCallback
    {
        void OnFail(LGScreenRecordResult recordResult);
        void OnSuc(LGScreenRecordResult recordResult);
        void OnEditingProgress(int progress);
        void AutoStopRecod(LGScreenRecordResult recordResult);
    }

    /// <summary>
    /// The iOS init-success variant delivers four ids as strings; OnInitSuccess carries none.
    /// </summary>
    public interface ILGSdkInitCallback
    {
        void OnInitSuccess();
        void OniOSSdkInitSuccess(string deviceID, string installID, string ssID, string userUniqueID);
    }

    public interface ILGSplashAdInteractionListener
    {
        void OnAdClicked(int type);
        void OnAdShow(int type);
        void OnAdSkip();
        void OnAdTimeOver();
        void OnAdClose();
    }

    public interface ILGSplashAdListener
    {
        void OnError(int code, string message);
        void OnSplashAdLoad(LGSplashAd ad);
    }

    /// <summary>
    /// Extends ILGSplashAdListener, so an implementer must supply OnError, OnSplashAdLoad and
    /// OnTriggerSplashStrategy.
    /// </summary>
    public interface ILGStrategySplashAdListener : ILGSplashAdListener
    {
        void OnTriggerSplashStrategy(int code, string message);
    }

    public interface IOpenCustomerSystemCallback
    {
        void OnSuc();
        void OnFail(int code, string msg);
    }

    /// <summary>
    /// Zero is success and each failure code is negative, from -1 down to -5.
    /// </summary>
    public enum LGADouyinOpenSDKErrorCode
    {
        LGADouyinOpenSDKSuccess = 0,
        LGADouyinOpenSDKErrorCodeCommon = -1,
        LGADouyinOpenSDKErrorCodeUserCanceled = -2,
        LGADouyinOpenSDKErrorCodeSendFailed = -3,
        LGADouyinOpenSDKErrorCodeAuthDenied = -4,
        LGADouyinOpenSDKErrorCodeUnsupported = -5,
    }

    public enum LGADouyinOpenSDKShareMediaType
    {
        LGADouyinOpenSDKShareMediaTypeImage,
        LGADouyinOpenSDKShareMediaTypeVideo,
    }

    /// <summary>
    /// Explicit values start at 2, with UNKNOWN as -1. The values 0 and 1 have no name, so
    /// default(LGAdInteractionType) is an unnamed 0.
    /// </summary>
    public enum LGAdInteractionType
    {
        BROWSER = 2,
        LANDING_PAGE = 3,
        DOWNLOAD = 4,
        DIAL = 5,
        UNKNOWN = -1,
    }

    /// <summary>
    /// Implicit values run from 0 to 5, with None as 0 and the default.
    /// </summary>
    public enum LGAntiAddictionLimitType
    {
        LGAntiAddictionLimitTypeNone,
        LGAntiAddictionLimitTypeTimeUsed,
        LGAntiAddictionLimitTypeInLimitDuration,
        LGAntiAddictionLimitTypeGuestRecreate,
        LGAntiAddictionLimitTypeGuestExperenceTimeUsed,
        LGAntiAddictionLimitTypePreReminder,
    }

    /// <summary>
    /// Numbered from 1, so the default 0 matches no member; LGLoginType below also starts at 1.
    /// </summary>
    public enum LGApiLoginType
    {
        Login = 1,
        AccountBind = 2,
        SwitchAccount = 3,
    }

    /// <summary>
    /// custom is 0 and the eleven named scenes follow as 1 to 11.
    /// </summary>
    public enum LGBURitSceneType
    {
        BURitSceneType_custom,
        BURitSceneType_home_open_bonus,
        BURitSceneType_home_svip_bonus,
        BURitSceneType_home_get_props,
        BURitSceneType_home_try_props,
        BURitSceneType_home_get_bonus,
        BURitSceneType_home_gift_bonus,
        BURitSceneType_game_start_bonus,
        BURitSceneType_game_reduce_waiting,
        BURitSceneType_game_more_opportunities,
        BURitSceneType_game_finish_rewards,
        BURitSceneType_game_gift_bonus,
    }

    public enum LGLoginType
    {
        LOGIN_TYPE_VISITOR = 1,
        LOGIN_TYPE_TT = 2,
        LOGIN_TYPE_DY = 3,
        LOGIN_TYPE_PHONE = 4,
        LOGIN_TYPE_APPLE = 5,
    }

    /// <summary>
    /// Has a single member, PhotoLibrary, at 0; this is the type passed to
    /// ILGPermissionCheckCallback.PermissionCallback.
    /// </summary>
    public enum LGPermissionsCheckType
    {
        LGPermissionsCheckTypePhotoLibrary,
    }
}
