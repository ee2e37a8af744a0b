/*
 * Plays interstitial and rewarded ads through AdMob and Unity Ads from one persistent singleton,
 * and draws recent log output on screen. Awake makes the first instance Inst, sets up both
 * networks and starts the interval clock. Callers then use ShowAd, IsReadyReward and ShowRewarded.
 * Each show tries the network picked by ShowAdmob first and falls back to the other. Rewarded
 * callbacks wait in fields until a show result or an AdMob event runs them, and each is cleared
 * right after it runs, so it fires at most once.
 */
using System;
using System.Collections;
using admob;
using UnityEngine;
using UnityEngine.Advertisements;

namespace Assets.SampleScene
{
    public class Ads : MonoBehaviour
    {
        public static Ads Inst;

        public static string AdmobAppId = "YOUR_ADMOB_APP_ID";

        public static string AdmobInterstitialId = "YOUR_ADMOB_INTERSTITIAL_ID";

        public static string AdmobRewardId = "YOUR_ADMOB_REWARD_ID";

        public static string UnityGameId = "YOUR_UNITY_GAME_ID";
        public static string RewardedPlacementId = "rewardedVideo";

        /*--- 是否播放广告的变量 ---*/
        public int PauseCount = 1; // 暂停累加数，暂停次数够了就播放插屏广告，设为-1则不计数
        public int AdsTime = -1; // 播放插屏广告时间间隔，设置为-1则按 暂停时播放
        /// <summary>
        /// Earliest Time.time at which the interval gate opens again. It is NaN until Awake sets it
        /// to the start time, so the first gated call can show at once.
        /// </summary>
        private float _adsTime = float.NaN;

        /*--- 必要的变量 ---*/
        private bool ShowAdmob;
        /// <summary>
        /// Runs when a rewarded ad is watched to the end, then is cleared.
        /// </summary>
        private Action _rewardedCallback;
        /// <summary>
        /// Runs when a rewarded ad is skipped, fails or is closed, or when no network can show one,
        /// then is cleared.
        /// </summary>
        private Action _rewardClosedCallback;
        private string _statusLog;
        private int _pauseCount;

        #region AdMob广告

        private Admob _admob;

        #endregion

        #region Log

        private string _logInfo;
        private readonly Queue _logQueue = new Queue(50);

        #endregion

        #region Unity life cycle

        public void Awake()
        {
            // Only the first instance becomes Inst, hooks the log and persists across scenes;
            // later instances return here without doing any of this.
            if (Inst != null) return;
            Inst = this;
            Application.logMessageReceived += HandleLog;
            DontDestroyOnLoad(this);
            // Overrides the field default, so an interstitial is attempted on every third counted
            // call.
            PauseCount = 3;

            InitAdmob();
            InitUnityAds();

            _adsTime = Time.time;
        }

        #endregion

        #region 暴露方法，播放广告

        /*--- 判断是否准备播放奖励广告 ---*/
        public bool IsReadyReward()
        {
            if (ShowAdmob && _admob == null)
            {
                Debug.LogError("admob is null");
                return false;
            }

            // admob and unity
            if (ShowAdmob && _admob.isRewardedVideoReady() || Advertisement.IsReady(RewardedPlacementId))
            {
                Debug.Log("---IsReadyReward");
                return true;
            }

            // Neither network is ready. With AdMob on, a reward load is started so a later call
            // can return true. In the test above, && binds tighter than ||, so Unity readiness
            // alone is enough.
            Debug.Log("---loadRewardedVideo");

            if (ShowAdmob) _admob.loadRewardedVideo(AdmobRewardId);
            return false;
        }

        /*--- 播放插屏广告 ---*/
        public bool ShowAd(bool skipCount = false)
        {
            // Pause gate: with PauseCount 3, calls one and two only raise the count (and, with
            // AdMob on, request an interstitial) and return false. The third call resets the count
            // to 0 and goes on. skipCount bypasses this gate and the interval gate.
            if (PauseCount != -1 && !skipCount)
            {
                _pauseCount++;
                if (_pauseCount < PauseCount)
                {
                    if (ShowAdmob) _admob.loadInterstitial(AdmobInterstitialId);
                    return false;
                }

                _pauseCount = 0;
            }

            // Interval gate: with AdsTime 30 and a show at Time.time 100, calls before 130 return
            // false. A call that passes pushes the next opening AdsTime seconds ahead.
            if (AdsTime != -1 && !skipCount)
            {
                if (_adsTime > Time.time)
                {
                    if (ShowAdmob) _admob.loadInterstitial(AdmobInterstitialId);

                    return false;
                }

                _adsTime = Time.time + AdsTime;
            }

            _statusLog = "waitShowAd";
            return ShowInterstitial();
        }

        /*--- 播放插屏广告 ---*/
        private bool ShowInterstitial()
        {
            Debug.Log("---ShowInterstitial");

            // The network chosen by ShowAdmob is tried first, and the other only when it has
            // nothing ready; true means one of them started an ad.
            if ((ShowAdmob ? ShowAdmobInterstitial() : ShowUnityInterstitial()) == false)
                return (ShowAdmob ? ShowUnityInterstitial() : ShowAdmobInterstitial()) != false;
            return true;
        }

        /*--- 播放奖励广告 ---*/
        public void ShowRewarded(Action done, Action close)
        {
            Debug.Log("---ShowRewarded");
            _statusLog = "ShowRewardedAd";

            // Callbacks are stored before showing because the outcome arrives later, through
            // HandleRewardedShowResult or OnRewardedVideoEvent.
            _rewardedCallback = done;
            _rewardClosedCallback = close;

            // admob and unity
            if ((ShowAdmob ? ShowAdmobRewardVideo() : ShowUnityRewarded()) == false)
                if ((ShowAdmob ? ShowUnityRewarded() : ShowAdmobRewardVideo()) == false)
                    if (_rewardClosedCallback != null)
                    {
                        // Neither network could show, so the close callback runs now; clearing it
                        // stops a late event from running it again.
                        _rewardClosedCallback.Invoke();
                        _rewardClosedCallback = null;
                    }
        }

        #endregion

        #region Unity广告

        private void InitUnityAds()
        {
            if (Advertisement.isSupported)
                Advertisement.Initialize(UnityGameId);
            else
                Debug.Log("Advertisement.isNotSupported");

            _statusLog = "waitInitUnityAds";
        }

        private bool ShowUnityInterstitial()
        {
            if (Advertisement.IsReady())
            {
                Debug.Log("ShowUnityAd");
                Advertisement.Show();
                return true;
            }

            return false;
        }

        private bool ShowUnityRewarded()
        {
            if (Advertisement.IsReady(RewardedPlacementId))
            {
                Debug.Log("ShowUnityRewarded");

                var options = new ShowOptions {resultCallback = HandleRewardedShowResult};
                Advertisement.Show(RewardedPlacementId, options);

                return true;
            }

            return false;
        }

        private void HandleRewardedShowResult(ShowResult result)
        {
            switch (result)
            {
                // Only a full view runs the reward callback; a skip or a failure runs the close
                // callback instead. Each callback is cleared after use.
                case ShowResult.Finished:
                    Debug.Log("The ad was successfully shown.");
                    if (_rewardedCallback != null) _rewardedCallback.Invoke();
                    _rewardedCallback = null;
                    break;
                case ShowResult.Skipped:
                    Debug.Log("The ad was skipped before reaching the end.");
                    if (_rewardClosedCallback != null) _rewardClosedCallback.Invoke();
                    _rewardClosedCallback = null;
                    break;
                case ShowResult.Failed:
                    Debug.LogError("The ad failed to be shown.");
                    if (_rewardClosedCallback != null) _rewardClosedCallback.Invoke();
                    _rewardClosedCallback = null;
                    break;
            }

            _statusLog = "HandleRewardedShowResult";
        }

        #endregion

        #region Admob广告

        private void InitAdmob()
        {
            // ShowAdmob is private and not assigned in this class, so it stays false and AdMob is
            // not set up here. The AdMob show methods then log and return false.
            if (ShowAdmob == false) return;

            _admob = Admob.Instance();
            _admob.interstitialEventHandler += OnInterstitialEvent;
            _admob.rewardedVideoEventHandler += OnRewardedVideoEvent;

            var adProperties = new AdProperties();
            _admob.initSDK(AdmobAppId, adProperties);
            _admob.loadInterstitial(AdmobInterstitialId);
            _admob.loadRewardedVideo(AdmobRewardId);
        }

        private bool ShowAdmobInterstitial()
        {
            if (_admob == null)
            {
                Debug.LogError("admob is null");
                return false;
            }

            if (_admob.isInterstitialReady())
            {
                _admob.showInterstitial();
                return true;
            }

            // Not ready: a load is requested for a later call, and this attempt fails so the
            // caller falls back.
            _admob.loadInterstitial(AdmobInterstitialId);
            return false;
        }

        private bool ShowAdmobRewardVideo()
        {
            if (_admob == null)
            {
                Debug.LogError("admob is null");
                return false;
            }

            if (_admob.isRewardedVideoReady())
            {
                _admob.showRewardedVideo();
                return true;
            }

            _admob.loadRewardedVideo(AdmobRewardId);
            return false;
        }

        private void OnInterstitialEvent(string eventName, string msg)
        {
            Debug.Log("handler onAdmobEvent---" + eventName + "   " + msg);
            if (eventName == AdmobEvent.onAdClosed) _admob.loadInterstitial(AdmobInterstitialId);
        }

        private void OnRewardedVideoEvent(string eventName, string msg)
        {
            Debug.Log("handler onAdmobEvent---" + eventName + "   " + msg);
            // The reward event runs the done callback. The close event runs the close callback and
            // preloads the next rewarded video.
            if (eventName == AdmobEvent.onRewarded)
            {
                Debug.Log(string.Format("播放完{0}", msg));
                if (_rewardedCallback != null) _rewardedCallback.Invoke();
                _rewardedCallback = null;
            }
            else if (eventName == AdmobEvent.onAdClosed)
            {
                Debug.Log("关闭执行");
                if (_rewardClosedCallback != null) _rewardClosedCallback.Invoke();
                _rewardClosedCallback = null;
                _admob.loadRewardedVideo(AdmobRewardId);
            }
        }

        #endregion

        #region Log Method

        public void HandleLog(string logString, string stackTrace, LogType type)
        {
            // Once more than 20 entries are held, one is dropped per call. An exception adds a
            // second entry holding its stack trace.
            if (_logQueue.Count > 20)
                _logQueue.Dequeue();
            _logInfo = logString;
            var str = "\n [" + type + "] : " + _logInfo;
            _logQueue.Enqueue(str);

            if (type == LogType.Exception)
            {
                str = "\n" + stackTrace;
                _logQueue.Enqueue(str);
            }

            _logInfo = string.Empty;
            foreach (var s in _logQueue)
                _logInfo += s;
        }

        public void OnGUI()
        {
            // Draws the status and log over the whole screen once any log has arrived. Font size
            // is 3% of screen height, e.g. 1080 px gives 32.
            if (!string.IsNullOrEmpty(_logInfo))
            {
                var position = new Rect(0, 0, Screen.width, Screen.height);
                var style = new GUIStyle();
                style.fontSize = (int) (Screen.height * 0.03);
                style.normal.textColor = new Color(0.0f, 0.0f, 0.5f, 1.0f);
                style.wordWrap = true;
                GUI.Label(position, _statusLog + "\n" + _logInfo, style);
            }
        }

        #endregion
    }
}
