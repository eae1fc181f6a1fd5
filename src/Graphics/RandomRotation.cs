/*
 * At start, sets a rotation in which each chosen axis gets a random whole-degree angle from 0 to
 * 359 and every other axis stays at zero.
 */
using UnityEngine;

namespace IxriRen.RightClick.Graphics
{
    public class RandomRotation : MonoBehaviour
    {
        public bool RandomX;
        public bool RandomY;
        public bool RandomZ;

        void Start()
        {
            Vector3 euler = Vector3.zero;
            euler.x = RandomX ? Random.Range(0, 360) : 0;
            euler.y = RandomY ? Random.Range(0, 360) : 0;
            euler.z = RandomZ ? Random.Range(0, 360) : 0;

            transform.rotation = Quaternion.Euler(euler);
        }
    }
}
