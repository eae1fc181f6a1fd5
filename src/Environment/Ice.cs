/*
 * Marks any unit whose collider enters this trigger as slippery and clears the flag when it
 * leaves. Colliders without a Unit component are ignored.
 */
using IxriRen.RightClick.Units;
using UnityEngine;

namespace IxriRen.RightClick.Environment
{
    public class Ice : MonoBehaviour
    {
        void OnTriggerEnter2D(Collider2D collision)
        {
            Unit unit = collision.GetComponent<Unit>();
            if (unit)
            {
                unit.IsSlippery = true;
            }
        }

        void OnTriggerExit2D(Collider2D collision)
        {
            Unit unit = collision.GetComponent<Unit>();
            if (unit)
            {
                unit.IsSlippery = false;
            }
        }
    }
}
