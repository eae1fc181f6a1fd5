using IxriRen.RightClick.Units;
using UnityEngine;

namespace IxriRen.RightClick.Player
{
    /// <summary>
    /// Counts the units of each type that the player revived in this game.
    /// </summary>
    public class Statistics : MonoBehaviour
    {
        public static Statistics Instance;

        private void Awake()
        {
            Instance = this;
            Unit.UnitCounts = new int[Unit.UnitCounts.Length];
        }

        public void Count(UnitType type)
        {
            Unit.UnitCounts[(int)type]++;
        }

        public int[] GetUnitCounts()
        {
            return Unit.UnitCounts;
        }
    }
}
