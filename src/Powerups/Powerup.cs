using UnityEngine;
using IxriRen.RightClick.Audio;
using IxriRen.RightClick.ProcGen;
using IxriRen.RightClick.Units;
using IxriRen.RightClick.Utils;

namespace IxriRen.RightClick.Powerups
{
    // an interactable item that react towards it's given collider
    public abstract class Powerup : MonoBehaviour
    {
        public string PoolName;
        protected AudioManager AudioManager;
        protected MapGenerator MapGenerator;

        protected abstract void ApplyPowerup(Unit unit);

        private void Start()
        {
            // References are set in Start, so a trigger before Start would find them null.
            AudioManager = CommonUtils.GetGameManager().AudioManager;
            MapGenerator = CommonUtils.GetGameManager().MapGenerator;
        }

        // Apply its given effects when react towards it's collider, if the collider is a living, non-neutral unit
        private void OnTriggerEnter2D(Collider2D other)
        {
            Unit unit = other.GetComponent<Unit>();
            // Dead or neutral units never collect powerups.
            if (!unit ||
                !unit.IsAlive ||
                unit.IsNeutral())
            {
                return;
            }

            ApplyPowerup(unit);
        }
    }
}
