/*
 * Gives units one place to set the Animator parameters that drive their animation: alive, move
 * speed factor, attacking and thrown. Every call does nothing while the Animator is disabled or
 * the object is inactive, so disabled far-off units cost no animator work. It also plays step
 * sounds for visible giant units.
 */
using UnityEngine;
using IxriRen.RightClick.Audio;
using IxriRen.RightClick.Core;
using IxriRen.RightClick.Units;
using IxriRen.RightClick.Utils;

namespace IxriRen.RightClick.Animations
{
    public class UnitAnimator : MonoBehaviour
    {
        /// <summary>
        /// These strings must match the parameter names defined on the Animator controller.
        /// </summary>
        private static string Param_IsAlive = "IsAlive";
        private static string Param_MoveSpeed = "MoveSpeedFactor";
        private static string Param_IsAttacking = "IsAttacking";
        private static string Param_IsThrown = "IsThrown";

        public Unit Unit;
        public Animator Animator;

        private AudioManager AudioManager;

        private void Start() {
            AudioManager = CommonUtils.GetGameManager().AudioManager;
        }

        public void SetAlive(bool isAlive)
        {
            if (!IsActiveAnimator()) return;

            Animator.SetBool(Param_IsAlive, isAlive);
        }

        public void SetMoveSpeedFactor(float speedFactor) {
            if (!IsActiveAnimator()) return;

            Animator.SetFloat(Param_MoveSpeed, speedFactor);
        }

        public void SetIsAttacking(bool isAttacking)
        {
            if (!IsActiveAnimator()) return;

            Animator.SetBool(Param_IsAttacking, isAttacking);
        }

        public void SetIsThrown(bool isThrown)
        {
            if (!IsActiveAnimator()) return;

            Animator.SetBool(Param_IsThrown, isThrown);
        }

        /// <summary>
        /// Returns false, not the stored parameter, when the animator is inactive, so an inactive
        /// unit reads as not attacking.
        /// </summary>
        public bool IsAttacking()
        {
            if (!IsActiveAnimator()) return false;

            return Animator.GetBool(Param_IsAttacking);
        }

        public void PlayStepSound() {
            if (Unit && Unit.IsVisible() && Unit.Type == UnitType.Giant)
            {
                // Giant step clips are named from UnitName plus "_step" and use the low-priority
                // channel.
                AudioManager.PlaySfxLowPriority(Unit.UnitName + "_step");
            }
        }

        private bool IsActiveAnimator() {
            return Animator.enabled && gameObject.activeInHierarchy;
        }
    }
}
