using System.Collections.Generic;
using UnityEngine;

namespace Assets.Scripts.PursuitZombieGame.Battle
{
    /// <summary>
    ///     Copies of each prefab, reused: a copy is free while it is inactive.
    /// </summary>
    public static class BattlePool
    {
        private static readonly Dictionary<GameObject, List<GameObject>> Pools = new Dictionary<GameObject, List<GameObject>>();

        public static void Preload(GameObject prefab, int count, Transform parent)
        {
            for (var i = 0; i < count; i++)
            {
                var go = Create(prefab);
                go.SetActive(false);
                go.transform.SetParent(parent);
            }
        }

        public static GameObject Spawn(GameObject prefab)
        {
            var pool = Copies(prefab);
            var go = pool.Find(c => !c.activeSelf);
            if (go == null)
                return Create(prefab);
            go.SetActive(true);
            return go;
        }

        public static void Despawn(GameObject go)
        {
            go.SetActive(false);
        }

        private static GameObject Create(GameObject prefab)
        {
            var go = Object.Instantiate(prefab);
            Copies(prefab).Add(go);
            return go;
        }

        private static List<GameObject> Copies(GameObject prefab)
        {
            if (!Pools.TryGetValue(prefab, out var pool))
                Pools[prefab] = pool = new List<GameObject>();
            // Copies destroyed with their scene are dropped.
            pool.RemoveAll(c => c == null);
            return pool;
        }
    }
}
