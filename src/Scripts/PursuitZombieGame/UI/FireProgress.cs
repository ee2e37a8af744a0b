using UnityEngine;

namespace Assets.Scripts.PursuitZombieGame.UI
{
    /// <summary>
    ///     The squad's shared ammo
    /// </summary>
    public class FireProgress : MonoBehaviour
    {
        public static FireProgress Inst;

        public int BulletCount;

        private void Awake()
        {
            Inst = this;
        }

        public void DecBulletCount()
        {
            BulletCount--;
        }
    }
}
