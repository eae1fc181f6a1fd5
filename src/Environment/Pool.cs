/*
 * Slows any unit whose collider enters this trigger and clears the slowed flag when it leaves.
 * Colliders without a Unit component are ignored.
 */
using IxriRen.RightClick.Units;
using UnityEngine;

namespace IxriRen.RightClick.Environment
{
    public class Pool : MonoBehaviour
    {
        void OnTriggerEnter2D(Collider2D collision)
        {
            Unit unit = collision.GetComponent<Unit>();
            if (unit)
            {
                unit.IsSlowed = true;
            }
        }

        void OnTriggerExit2D(Collider2D collision)
        {
            Unit unit = collision.GetComponent<Unit>();
            if (unit)
            {
                unit.IsSlowed = false;
            }
        }
    }
}
