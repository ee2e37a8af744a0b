/*
 * Drives the player squad: it moves forward in world space, turns a held click or touch into a
 * ground aim point, and spawns soldier prefabs under the Soldiers child. Start registers the
 * static instance and fills the squad based on the kill count, and each new SoldierAI gets the
 * shared Shoot transform to aim at. Invincibility is a flag that a timer callback clears.
 */
using System;
using System.Collections.Generic;
using Assets.Scripts.PursuitZombieCommon;
using Assets.Scripts.PursuitZombieGame.Battle.Soldier;
using Assets.Scripts.PursuitZombieMain;
using UnityEngine;
using UnityEngine.EventSystems;

namespace Assets.Scripts.PursuitZombieGame.Battle
{
	public class PursuitZombiePlayer : MonoBehaviour
	{
		/// <summary>
		/// CreateSoldier refuses only when childCount already exceeds this, so up to MaxSoldier + 1
		/// soldiers can exist.
		/// </summary>
		public const int MaxSoldier = 31;

		public static PursuitZombiePlayer Inst;
		
		public bool Fire;
		
		private Transform _shoot;

		private Transform _soldiers;

		private Vector3 _shootPos;

		public float Speed = 1;

		public bool Invincible { get; set; }

		private void Start()
		{
			Inst = this;
			_shoot = transform.Find("Shoot");
			_soldiers = transform.Find("Soldiers");
			var maxIdx = 0;
			// Scans from the highest soldier tier down and stops at the first whose UpgradeSoldier
			// threshold is below the kill count; if none is, maxIdx stays 0 and one soldier is
			// made.
			for (var i = PursuitZombieList.Inst.Soldiers.Length - 1; i >= 0; --i)
			{
				if (UpgradeSoldier.List[i] < PursuitZombieMainUI.GetKill())
				{
					maxIdx = i;
					break;
				}
			}

			for (var i = 0; i < maxIdx + 1; i++)
			{
				// Avatars cycle through 0 to 4; for example, maxIdx 6 makes seven soldiers with
				// avatars 0,1,2,3,4,0,1.
				CreateSoldier(i % 5);
			}
		}

		private void FixedUpdate()
		{
			transform.Translate(Vector3.forward * Time.deltaTime * Speed, Space.World);
						
			// Cleared every physics step so Fire is true only while input hits a surface.
			Fire = false;
			if (Input.GetMouseButton(0) || Input.touchCount > 0)
			{
				if (EventSystem.current.currentSelectedGameObject != null 
				    && EventSystem.current.currentSelectedGameObject.name.Contains("item"))
				{
					return;
				}
				
				var ray = Camera.main.ScreenPointToRay(Input.mousePosition);
				if (Physics.Raycast(ray, out var hit, 100))
				{
					var v = hit.point;

					// Ground height is forced to 0 and z is clamped to at least 0.
					_shoot.position = new Vector3(v.x, 0, v.z < 0 ? 0 : v.z);
					Fire = true;
				}
			}
		}

		/// <summary>
		/// 创建士兵
		/// </summary>
		/// <param name="index"> soldier avatar index</param>
		/// <returns>0 success, 1 failure</returns>
		public int CreateSoldier(int index = -1)
		{
			if (_soldiers == null)
				return 0;
			if (_soldiers.childCount > MaxSoldier)
			{
				Debug.Log("超出士兵数量");
				return 1;
			}

			if (PursuitZombieList.Inst == null || PursuitZombieList.Inst.Soldiers == null)
			{
				Debug.LogError("");
				return 0;
			}
			if (index == -1)
			{
				var maxIdx = 0;
				for (var i = PursuitZombieList.Inst.Soldiers.Length - 1; i >= 0; --i)
				{
					if (UpgradeSoldier.List[i] < PursuitZombieMainUI.GetKill())
					{
						maxIdx = i;
						break;
					}
				}
				// The int upper bound is exclusive, so maxIdx + 1 lets avatar maxIdx be picked too.
				index = UnityEngine.Random.Range(0, maxIdx + 1);
				Debug.Log("CreateSoldier" + index);
			}

			var role = PursuitZombieList.Inst.Avatar(index);
			if (role == null)
			{
				Debug.LogError("");
				return 0;
			}

			var soldier = GameObject.Instantiate(role);
			if (soldier == null)
			{
				Debug.LogError("");
				return 0;
			}
			
			soldier.transform.SetParent(_soldiers);

			var ai = soldier.GetComponent<SoldierAI>();
			if (ai != null)
			{
				ai.ShootPosition = _shoot;
				ai.RoleType = index;
			}
			
			var soldierCollider = soldier.GetComponent<SoldierCollider>();
			if (soldierCollider == null)
			{
				soldier.AddComponent<SoldierCollider>();
			}
			
			return 0;
		}

		public void SetInvincible(float time = 3f)
		{
			Invincible = true;
			// The timer callback ResetInvincible clears the flag; the effect is shown only for
			// durations over one second.
			PursuitZombieTimers.Inst.Add(time, 1, ResetInvincible);

			if (time > 1)
			{
				ShowInvincibleFx();
			}
		}

		private void ShowInvincibleFx()
		{
		
		}

		private void ResetInvincible(object param)
		{
			Invincible = false;
		}

		public void ResetPosition()
		{
			foreach (Transform t in _soldiers)
			{
				var ai = t.GetComponent<SoldierAI>();
				if (ai is null)
					continue;
				ai.SetPosition();
			}
		}

		public int GetSoldierCount => _soldiers.childCount;
	}
}
