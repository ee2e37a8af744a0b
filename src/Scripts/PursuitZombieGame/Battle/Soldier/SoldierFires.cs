/*
 * Registers itself as the shared parent for muzzle flashes, then preloads five FireFx objects from
 * BattlePool under its own transform.
 */
using UnityEngine;

namespace Assets.Scripts.PursuitZombieGame.Battle.Soldier
{
	public class SoldierFires : MonoBehaviour
	{
		public static SoldierFires Inst;

		private void Start()
		{
			Inst = this;
			InitPool();
		}

		private void InitPool()
		{
			var prefab = PursuitZombieList.Inst.FireFx;
			if (prefab == null)
			{
				Debug.LogError("prefab null");
				return;
			}
			BattlePool.Preload(prefab, 5, transform);			                       
		}
	}
}
