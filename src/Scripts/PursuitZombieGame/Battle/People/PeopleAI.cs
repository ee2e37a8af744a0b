/*
 * Walks a person forward along its own facing at Speed per second, turning each frame to face the
 * player while one exists; otherwise it keeps its last heading.
 */
using UnityEngine;

namespace Assets.Scripts.PursuitZombieGame.Battle.People
{
	public class PeopleAI : MonoBehaviour
	{
		private Vector3 _target;

		public float Speed = 1f;
		
		private void Start()
		{
			if (PursuitZombiePlayer.Inst)
			{
				_target = PursuitZombiePlayer.Inst.transform.position;
			}
			else
			{
				// Using its own height keeps LookAt from tilting it.
				_target = new Vector3(0, transform.position.y, 0);
			}
			
			transform.LookAt(_target);
		}

		private void Update()
		{
			if (PursuitZombiePlayer.Inst)
			{
				_target = PursuitZombiePlayer.Inst.transform.position;
				transform.LookAt(_target);
			}
			
			transform.Translate(Vector3.forward * Time.deltaTime * Speed, Space.Self);
		}

		public void Hit()
		{
			Destroy(gameObject);
		}
	}
}
