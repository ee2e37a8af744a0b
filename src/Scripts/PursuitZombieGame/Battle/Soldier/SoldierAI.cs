/*
 * Places each soldier in a grid formation by its sibling index. While the player's fire flag is
 * set, it turns the soldier toward ShootPosition and fires pooled bullets from whichever left and
 * right fire points are assigned. FixedUpdate aims and calls PzFire, which applies one shared
 * cooldown and passes each fire point to PzCast. PzCast may draw from the FireProgress bullet
 * count, spawns a bullet aimed at the target, then ShowFireFx adds a muzzle flash that follows the
 * fire point. ShootPosition must be set from outside, or no shot is made.
 */
using UnityEngine;
using Assets.Scripts.PursuitZombieGame.Battle.Bullet;
using Assets.Scripts.PursuitZombieGame.UI;
namespace Assets.Scripts.PursuitZombieGame.Battle.Soldier
{
	/// <summary>
	/// Soldier AI
	/// </summary>
	public class SoldierAI : MonoBehaviour
	{
		public const int RowSize = 9;

		//-=-=-=-=-=-=-=-=-=-=-=-=-
        public Transform LeftFirePoint;
        public Transform RightFirePoint;

		//-=-=-=-=-=-=-=-=-=-=-=-=-
		public int RoleType { get; set; }
        public Transform ShootPosition { get; set; }
        private float _fireCoolingTime;
        public float FireTime = 0.5f;

		//-=-=-=-=-=-=-=-=-=-=-=-=-
		private void Start()
		{
			// A random offset of up to one second before the first shot keeps soldiers from all
			// firing in the same step.
			_fireCoolingTime = Time.time + Random.Range(0f, 1f);

			SetPosition();
		}

		public void SetPosition()
		{
			int index = transform.GetSiblingIndex();
			//줄서기 가능하게
			name += index;
			var targetPos = Vector3.zero;
			// Slot in a row of RowSize; slot 0 is centre, even slots step right, odd slots step left,
			// 0.5 apart. Slot 2 gives x=1.0, slot 3 gives x=-2.0.
			var targetIndex = index % RowSize;
			if (targetIndex != 0)
			{
				if (targetIndex % 2 == 0)//오른쪽이고
				{
					// The furthest right slot, 8, ends at x=4.0.
					targetPos.x += Mathf.Floor(targetIndex % RowSize) * 0.5f;//오른쪽으로 이동
				}
				else//왼쪽이고
				{
					// The furthest left slot, 7, gives (8 % 10) * 0.5 = 4.0, so x=-4.0 and the row
					// spans -4 to 4.
					targetPos.x -= Mathf.Floor((targetIndex + 1) % 10) * 0.5f;//왼쪽으로 이동
				}
			}
			// Each full row of RowSize moves one unit back, so sibling index 10 lands in row 1, slot
			// 1.
			targetPos.z -= Mathf.Floor(index / (float)RowSize) * 1f;			//한번에 위치열을 이동 시킴
			transform.localPosition = targetPos;
		}


		//-=-=-=-=-=-=-=-=-=-=-=-=-
		private void FixedUpdate()												//Note:select for Monster target to shoot it
		{
			if (ShootPosition != null)
			{
				transform.LookAt(ShootPosition);
			}

			// Firing is checked every physics step, and PzFire's cooldown limits the actual rate.
			if(PursuitZombiePlayer.Inst != null && PursuitZombiePlayer.Inst.Fire == true)
				PzFire();
		}

		//-=-=-=-=-=-=-=-=-=-=-=-=-
        public void PzFire()
		{
			if (_fireCoolingTime > Time.time)
				return;
			// Both fire points share this one cooldown, so a soldier with both assigned spawns two
			// bullets every FireTime seconds.
			_fireCoolingTime = Time.time + FireTime;

            if (LeftFirePoint != null)
                PzCast(PursuitZombieList.Inst.Bullet(RoleType), LeftFirePoint);

             if (RightFirePoint != null)
                 PzCast(PursuitZombieList.Inst.Bullet(RoleType), RightFirePoint);
         }

         private void PzCast(GameObject prefab, Transform firePosition)
         {
            // Without a FireProgress instance, shots are never limited by the bullet count.
            if (FireProgress.Inst)
			{
				if (FireProgress.Inst.BulletCount < 1)
					return;
				// only one-third soldiers comsume bullet
				if (prefab != null && ShootPosition != null && transform.GetSiblingIndex() % 3 == 0)
					FireProgress.Inst.DecBulletCount();
			}

            if (prefab == null)
            {
				Debug.LogError("prefab null");
				return;
            }

			if (ShootPosition == null)
			{
				Debug.LogError("ShootPosition is null");
				return;
			}

            var go = BattlePool.Spawn(prefab);
            if (go == null)
            {
				Debug.LogError("go null");
				return;
            }

            if (SoldierBullets.Inst)
                            go.transform.SetParent(SoldierBullets.Inst.transform);

            go.transform.position = firePosition.position;

            var bullet = go.GetComponent<SoldierBullet>();
            if (bullet != null)
            {
                // The target's height is replaced by the spawn height, so the bullet travels
                // level.
                var shootPosition = new Vector3(ShootPosition.position.x, go.transform.position.y, ShootPosition.position.z);
                bullet.Fire(shootPosition);
                bullet.RoleType = RoleType;
            }
            else
                Debug.LogError(string.Empty);

			ShowFireFx(firePosition);//fire light
		}

		private void ShowFireFx(Transform firePosition)
		{
			var prefab = PursuitZombieList.Inst.FireFx;
			if (prefab == null)
			{
				Debug.LogError(string.Empty);
				return;
			}

			var go = BattlePool.Spawn(prefab);
			if (go == null)
			{
				Debug.LogError(string.Empty);
				return;
			}

			if (SoldierFires.Inst)
				go.transform.SetParent(SoldierFires.Inst.transform);

			go.transform.position = firePosition.position;
            
            var script = go.GetComponent<SoldierFireFx>();
            if (script)
            {
                // SoldierFireFx copies this transform's position and rotation every step until its
                // ShowTime runs out.
                script.Target = firePosition;
            }
		}     
	}  
}
