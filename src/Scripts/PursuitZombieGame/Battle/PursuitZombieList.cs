using UnityEngine;

namespace Assets.Scripts.PursuitZombieGame.Battle
{
    /// <summary>
    ///     The battle's prefabs, set in the inspector
    /// </summary>
    public class PursuitZombieList : MonoBehaviour
    {
        public static PursuitZombieList Inst;

        // One per soldier kind: Ranger, Lightning, Shotgun, Crack, Commander.
        public GameObject[] Soldiers;

        // The bullet of each soldier kind, in the order of Soldiers.
        public GameObject[] Bullets;

        public GameObject FireFx;

        private void Awake()
        {
            Inst = this;
        }

        public GameObject Avatar(int index)
        {
            return Get(Soldiers, index);
        }

        public GameObject Bullet(int roleType)
        {
            return Get(Bullets, roleType);
        }

        private static GameObject Get(GameObject[] prefabs, int index)
        {
            return prefabs != null && index >= 0 && index < prefabs.Length ? prefabs[index] : null;
        }
    }
}
