/*
 * Provides a trigger circle, sized to the revive radius, that is moved each physics step to the
 * center of the player's units. While a unit overlaps it, the unit's corpse outline is shown, and
 * every enter and exit is reported to the tutorial. Toggling the collider also nudges the object
 * by a tiny random offset.
 */
using IxriRen.RightClick.Core;
using IxriRen.RightClick.Player;
using IxriRen.RightClick.Units;
using IxriRen.RightClick.Utils;
using UnityEngine;
namespace IxriRen.RightClick.Ui
{
    public class ReviveHud : MonoBehaviour
    {
        public Tutorial Tutorial;

        [Header("Components")]
        public CircleCollider2D Collider;
        public Rigidbody2D Rigidbody;

        private GameManager GameManager;

        private void Start()
        {
            GameManager = CommonUtils.GetGameManager();
            Collider.radius = Parameters.ReviveRadius;
        }

        private void FixedUpdate()
        {
            UpdateFollowPlayer();
        }

        private void OnTriggerEnter2D(Collider2D collision)
        {
            var unit = collision.GetComponent<Unit>();
            if (unit)
            {
                unit.UnitGraphics.SetOutlineCorpseEnabled(true);
                Tutorial.OnReviveHudTriggerEnter(unit);
            }
        }

        private void OnTriggerExit2D(Collider2D collision)
        {
            var unit = collision.GetComponent<Unit>();
            if (unit)
            {
                unit.UnitGraphics.SetOutlineCorpseEnabled(false);
                Tutorial.OnReviveHudTriggerExit(unit);
            }
        }

        public void SetColliderEnabled(bool isEnabled)
        {
            // Only a real change toggles the collider and nudges the object, so repeated calls
            // with the same state leave the position untouched.
            if (Collider.enabled != isEnabled)
            {
                Collider.enabled = isEnabled;
                TriggerCollider();
            }
        }

        private void UpdateFollowPlayer()
        {
            var followPos = GameManager.Player.UnitsBounds.center;
            // MovePosition moves the kinematic-style body through the physics system, which keeps
            // trigger enter and exit events firing as it travels.
            Rigidbody.MovePosition(followPos);
        }

        private void TriggerCollider()
        {
            // The offset is at most 0.001 units in any direction.
            Vector3 randomPosShift = Random.insideUnitCircle * 0.001f;
            transform.position += randomPosShift;
        }
    }
} // End of namespace.
