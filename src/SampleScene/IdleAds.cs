/*
 * Shows an interstitial after a spell without input. Enabling registers OnAds with
 * PursuitZombieTimers, passing 10f and 1; any press or touch removes it, and so does disabling.
 * ShowAd(true) skips the pause-count and interval gates.
 */
using Assets.Scripts.PursuitZombieCommon;
using UnityEngine;

namespace Assets.SampleScene
{
    /// <summary>
    ///     N秒没点击屏幕播放插屏广告
    /// </summary>
    public class IdleAds : MonoBehaviour
    {
        //计时
        private void OnEnable()
        {
            PursuitZombieTimers.Inst.Add(10f, 1, OnAds);
        }

        //屏蔽计时
        private void OnDisable()
        {
            PursuitZombieTimers.Inst.Remove(OnAds);
        }

        private void OnAds(object param)
        {
            Ads.Inst.ShowAd(true);
        }

        private void Update()
        {
            if (Input.GetMouseButton(0) || 0 < Input.touchCount)
                PursuitZombieTimers.Inst.Remove(OnAds);
        }
    }
}
