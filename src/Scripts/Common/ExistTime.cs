/*
 * Destroys its GameObject Time seconds after Start, 10 by default, through Unity's delayed
 * Destroy.
 */
using UnityEngine;

namespace Assets.Scripts.Common
{
    /// <summary>
    ///     对象在创建时间后自行销毁，用于子弹、特效（粒子系统）在规定时间销毁，节省内存空间
    /// </summary>
    public class ExistTime : MonoBehaviour
    {
        public float Time = 10;

        private void Start()
        {
            Destroy(gameObject, Time);
        }
    }
}
