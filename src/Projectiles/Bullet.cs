using UnityEngine;
using IxriRen.RightClick.Utils;

namespace IxriRen.RightClick.Projectiles
{
    // basic standard bullet, responsible for movement and self-destroy
    public class Bullet : MonoBehaviour
    {
        /// <summary>
        /// Bullet deals no damage here; it only moves and expires on arrival at the target point.
        /// </summary>
        public Rigidbody2D Rigidbody;
        /// <summary>
        /// Must be nonzero: the lifetime divides distance by MoveSpeed, for example 6 units at
        /// speed 12 gives 0.5 seconds.
        /// </summary>
        public float MoveSpeed;

        // called when first created
        public void Initialize(Vector2 targetPos)
        {
            // face the bullet position
            transform.LookAt2D(targetPos);

            // bullet keep moving towards right (this facing direction)
            Rigidbody.velocity = MoveSpeed * transform.right;

            // compute the distance from the source to target -> bullet's lifetime
            float distance = Vector2.Distance(targetPos, transform.position);

            // destroy the bullet when it finsihs the distance, so it doesn't go on forever
            Destroy(gameObject, distance / MoveSpeed);
        }
    }
}
