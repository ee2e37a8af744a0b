using UnityEngine;

namespace Assets.Scripts.PursuitZombieMain
{
    /// <summary>
    ///     主界面
    /// </summary>
    public class PursuitZombieMainUI : MonoBehaviour
    {
        /// <summary>
        ///     The player's saved kill count.
        /// </summary>
        public static int GetKill()
        {
            return PlayerPrefs.GetInt("kill");
        }
    }
}
