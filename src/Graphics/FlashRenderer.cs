/*
 * Each time the object is enabled, a coroutine turns the target renderer on for EnableDuration and
 * off for DisableDuration, FlashCount times. It then hands the object back to the object pool
 * under PoolObjectName, so a count of zero recycles it at once.
 */
using System.Collections;
using IxriRen.RightClick.Core;
using UnityEngine;

namespace IxriRen.RightClick.Graphics
{
    public class FlashRenderer : MonoBehaviour
    {
        public Renderer TargetRenderer;

        public int FlashCount;
        public float EnableDuration;
        public float DisableDuration;

        public string PoolObjectName;

        void OnEnable()
        {
            StartCoroutine(DoFlashAndDestroy());
        }

        IEnumerator DoFlashAndDestroy()
        {
            for (int i = 0; i < FlashCount; i++)
            {
                TargetRenderer.enabled = true;
                yield return new WaitForSeconds(EnableDuration);
                TargetRenderer.enabled = false;
                yield return new WaitForSeconds(DisableDuration);
            }

            ObjectPool.Instance.Recycle(PoolObjectName, gameObject);
        }
    }
}
