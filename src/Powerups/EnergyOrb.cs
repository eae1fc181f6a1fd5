using UnityEngine;
using IxriRen.RightClick.Core;
using IxriRen.RightClick.Units;
using IxriRen.RightClick.Utils;

namespace IxriRen.RightClick.Powerups
{
    // collectable that grant node it's energy when collided with a unit, idle on map for long time if not collected
    public class EnergyOrb : Powerup
    {
        [Header("Energy Orb")]
        public int Energy;

        public Animator Animator;
        public string BlinkPoolName;
        private bool IsPopped;
        private float EndTime;

        // normal initialize - not popped
        private void OnEnable()
        {
            // The popped flag is cleared again whenever a pooled orb is reused.
            IsPopped = false;
        }

        // update destroy call on destroy or recycle call
        private void Update()
        {
            UpdateDestroyOnEnd();
        }

        // delayed pop before destroy or recycle
        private void UpdateDestroyOnEnd()
        {
            if (!IsPopped)
            {
                return;
            }

            if (Time.time > EndTime)
            {
                if (PoolName.Length > 0)
                {
                    ObjectPool.Instance.Recycle(PoolName, gameObject);
                }
                else
                {
                    Destroy(gameObject);
                }
            }
        }

        // poppes and gives the node energy
        protected override void ApplyPowerup(Unit unit)
        {
            // An orb is not used up when the node's energy is full, so it stays on the map for
            // others.
            if (IsPopped || unit.NodeToFollow.IsEnergyFull())
            {
                return;
            }

            IsPopped = true;
            unit.NodeToFollow.RefillEnergy(Energy);
            MapGenerator.NotifyConsumedEnergyOrb();

            // set look according to 'popped' state & delay destroy to wait for animation
            Animator.SetBool("IsPopped", true);
            // The wait uses the state playing at the moment; the transition to the popped state
            // may not have happened yet in this frame.
            EndTime = Time.time + Animator.GetCurrentAnimatorStateInfo(0).length;

            // spawn blinking effect & SFX
            Vector3 blinkPos = Animator.transform.position;
            ObjectPool.Instance.Spawn(BlinkPoolName, blinkPos);

            // only play SFX for node that controlled by player
            if (unit.IsPlayerUnit && CommonUtils.IsOnScreen(blinkPos))
            {
                // Sound plays only for player units that are on screen.
                AudioManager.PlaySfx("EnergyOrb_collected");
            }
        }
    }
}
