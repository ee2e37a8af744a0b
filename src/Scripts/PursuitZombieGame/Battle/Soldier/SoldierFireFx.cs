/*
 * Muzzle flash that follows Target's position and rotation, then returns itself to BattlePool
 * ShowTime seconds after being enabled.
 */
using UnityEngine;

namespace Assets.Scripts.PursuitZombieGame.Battle.Soldier
{
	public class SoldierFireFx : MonoBehaviour
	{
		private float _time;
		public float ShowTime = 10;

		public Transform Target { get;  set; }

		/// <summary>
		/// The timer restarts on each enable, so a reused pooled flash gets its full ShowTime
		/// again.
		/// </summary>
		private void OnEnable()
		{	
            _time = Time.time + ShowTime;
		}

		private void FixedUpdate()
		{
			if (_time < Time.time)
			{
				BattlePool.Despawn(gameObject);
				return;
			}

			if (Target)
			{
				transform.position = Target.position;
				transform.rotation = Target.rotation;
			}
		}
	}
}
