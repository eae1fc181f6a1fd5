/*
 * Removes an effect object once its current animation has played: it records an end time when
 * started or re-enabled and, after that time passes, returns the object to the named pool or
 * destroys it when no pool name is set.
 */
using UnityEngine;
using IxriRen.RightClick.Core;

namespace IxriRen.RightClick.Animation
{
    public class DestroyOnAnimationEnd : MonoBehaviour
    {
        public string PooledObjectName;

        private Animator Animator;
        private float EndTime;

        // ------------
        // Unity Events
        // ------------

        private void Start() {
            Animator = GetComponentInChildren<Animator>();
            SetNewEndTime();
        }

        /// <summary>
        /// Pooled objects are re-enabled rather than restarted, so the end time has to be reset
        /// here. On the first enable the Animator is not yet cached and the guard in SetNewEndTime
        /// skips it; Start sets the time instead.
        /// </summary>
        private void OnEnable() {
            SetNewEndTime();
        }

        private void Update() {
            UpdateRecycleOnAnimationEnd();
        }

        private void UpdateRecycleOnAnimationEnd()
        {
            if (Time.time > EndTime)
            {
                if (PooledObjectName.Length > 0)
                {
                    ObjectPool.Instance.Recycle(PooledObjectName, gameObject);
                }
                else
                {
                    Destroy(gameObject);
                }
            }
        }

        private void SetNewEndTime() {
            if (!Animator) return;

            // Uses the length of the state playing on layer 0 at the moment of the call.
            EndTime = Time.time + Animator.GetCurrentAnimatorStateInfo(0).length;
        }
    }
}
