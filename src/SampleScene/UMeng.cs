/*
 * Only logs a fixed message when the component starts.
 */
using UnityEngine;

namespace Assets.SampleScene
{
    /// <summary>
    ///     友盟
    /// </summary>
    public class UMeng : MonoBehaviour
    {
        private void Start()
        {
            Debug.Log("UMeng");
        }
    }
}
