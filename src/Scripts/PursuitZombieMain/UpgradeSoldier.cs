using UnityEngine;

namespace Assets.Scripts.PursuitZombieMain
{
    /// <summary>
    ///     士兵升级
    /// </summary>
    public class UpgradeSoldier : MonoBehaviour
    {
        /// <summary>
        ///     Kills that unlock each soldier kind, in the order of PursuitZombieList.Soldiers.
        /// </summary>
        public static readonly int[] List = {0, 240, 480, 800, 1600};
    }
}
