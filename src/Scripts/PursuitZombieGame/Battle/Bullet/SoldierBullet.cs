using UnityEngine;

namespace Assets.Scripts.PursuitZombieGame.Battle.Bullet
{
    public class SoldierBullet : MonoBehaviour
    {
        private float _time;
        public float LifeTime = 2;
        public float Speed = 10;

        public int RoleType { get; set; }

        private void OnEnable()
        {
            // Lifetime restarts each time the pooled object is re-enabled.
            _time = Time.time + LifeTime;
        }

        public void Fire(Vector3 target)
        {
            transform.LookAt(target);
        }

        private void FixedUpdate()
        {
            if (_time < Time.time)
            {
                BattlePool.Despawn(gameObject);
                return;
            }

            transform.Translate(Vector3.forward * Time.deltaTime * Speed, Space.Self);
        }
    }
}
