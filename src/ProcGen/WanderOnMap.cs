using UnityEngine;

namespace IxriRen.RightClick.ProcGen
{
    // Add this to a unit makes it wander on map randomly based on desired speed range and position bounds
    public class WanderOnMap : MonoBehaviour
    {
        [Header("Components")]
        public Rigidbody2D Rigidbody;

        [Header("Properties")]
        public float MoveSpeedMin;

        public float MoveSpeedMax;
        public Vector2 BoundMin;
        public Vector2 BoundMax;

        private float MoveSpeed;
        private float NextSetDirectionTime;

        // chooses a random speed
        private void Start()
        {
            // Speed is fixed for the object's lifetime; a MoveSpeed of zero would make the
            // direction time divide by zero.
            MoveSpeed = Random.Range(MoveSpeedMin, MoveSpeedMax);
        }

        // updates direction
        private void Update()
        {
            UpdateDirection();
        }

        // point towards current direction, meanwhile keep track of predicted time of arrival to update new direction when arrived
        private void UpdateDirection()
        {
            if (Time.time < NextSetDirectionTime)
            {
                return;
            }

            // moves and set next update time
            Vector2 curPos = transform.position;
            Vector2 newPos = GetRandomPositionInBound();
            Rigidbody.velocity = MoveSpeed * (newPos - curPos).normalized;

            // The next direction change is timed to the expected arrival, for example 8 units at
            // speed 4 waits 2 seconds; collisions that slow the body make it retarget early or
            // late.
            float delta = Vector2.Distance(curPos, newPos) / MoveSpeed;
            NextSetDirectionTime = Time.time + delta;
        }

        // returns a random position in range
        private Vector2 GetRandomPositionInBound()
        {
            float x = Random.Range(BoundMin.x, BoundMax.x);
            float y = Random.Range(BoundMin.y, BoundMax.y);
            return new Vector2(x, y);
        }
    }
}
