using UnityEngine;

namespace Assets.Scripts.PursuitZombieGame.Battle.Bullet
{
    /// <summary>
    ///     The parent of live bullets
    /// </summary>
    public class SoldierBullets : MonoBehaviour
    {
        public static SoldierBullets Inst;

        private void Awake()
        {
            Inst = this;
        }
    }
}
