/*
 * Destroys any trigger object whose name contains "people" and calls CreateSoldier(-1) on the
 * player, while contacts named "zombie" do nothing.
 */
using UnityEngine;

namespace Assets.Scripts.PursuitZombieGame.Battle.Soldier
{
	public class SoldierCollider : MonoBehaviour
	{
		private void OnTriggerEnter(Collider other)
		{
			// The zombie check comes first, so a name containing both words is ignored.
			if (other.name.Contains("zombie"))
			{
            }
            else if (other.name.Contains("people"))
            {
                Destroy(other.gameObject);
                PursuitZombiePlayer.Inst?.CreateSoldier(-1);
            }
        }
    }
}
