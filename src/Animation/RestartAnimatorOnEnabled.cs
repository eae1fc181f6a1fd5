/*
 * Resets every child Animator to its default state whenever the object is re-enabled, so reused
 * objects replay from the start.
 */
using UnityEngine;

namespace IxriRen.RightClick.Animation
{
    public class RestartAnimatorOnEnabled : MonoBehaviour
    {
        private Animator[] Animators;

        private void Start() {
            Animators = GetComponentsInChildren<Animator>();
        }

        private void OnEnable() {
            RestartAnimators();
        }

        private void RestartAnimators() {
            // OnEnable runs before Start on first activation, when the array is not yet filled.
            if (Animators == null) return;

            for (int a = 0; a < Animators.Length; a++) {
                Animators[a].Rebind();
            }
        }
    }
}
