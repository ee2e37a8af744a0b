/*
 * Plays a clip from Resources/Sounds by name on this object's AudioSource, adding the source on
 * first use. Each call reloads the clip and restarts the single source, cutting off any sound it
 * was playing. A missing clip logs its path and plays nothing.
 */
using UnityEngine;

namespace Assets.Scripts.PursuitZombieCommon
{
    /// <summary>
    ///     播放声音
    /// </summary>
    public class PlaySound : MonoBehaviour
    {
        private AudioClip _clip;

        #region 播放声音

        /// <summary>
        ///     调用资源路径里的声音并播放
        /// </summary>
        /// <param name="str">传入的路径名字</param>
        public void Play(string str)
        {
            _clip = (AudioClip) Resources.Load("Sounds/" + str, typeof (AudioClip));
            if (_clip == null)
            {
                Debug.LogError("Sounds/" + str);
                return;
            }
            var audio = gameObject.GetComponent<AudioSource>();
            if (audio == null)
            {
                audio = gameObject.AddComponent<AudioSource>();
            }
            audio.clip = _clip;
            audio.Play();
        }

        #endregion
    }
}
