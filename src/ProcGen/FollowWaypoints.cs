using UnityEngine;

namespace IxriRen.RightClick.ProcGen
{
    // makes its parent game object follow a set of given waypoints
    public class FollowWaypoints : MonoBehaviour
    {
        /// <summary>
        /// The body moves by velocity, so a kinematic or drag-free body is needed to keep the set
        /// speed.
        /// </summary>
        public Rigidbody2D Rigidbody;
        public float Speed;
        public Transform[] Waypoints;

        private int WaypointIndex;
        private int WaypointIndexNext;

        private void Start()
        {
            SetVelocityTowardsWaypoint();
        }

        private void FixedUpdate()
        {
            UpdateCheckWaypoint();
        }

        // update logic for waypoint change - check whether this position has reached current waypoint
        private void UpdateCheckWaypoint()
        {
            // if we haven't reach the waypoint yet, return
            Vector2 curPos = transform.position;
            Vector2 wayPointPos = Waypoints[WaypointIndex].position;
            // Arrival tolerance is 0.5 units; a speed high enough to step over that radius in one
            // physics step can overshoot and never switch.
            if (Vector2.Distance(curPos, wayPointPos) > 0.5f)
            {
                return;
            }

            // circular list, if it's last one then index + 1 => 0
            WaypointIndex = (WaypointIndex + 1) % Waypoints.Length;
            SetVelocityTowardsWaypoint();
        }

        private void SetVelocityTowardsWaypoint()
        {
            // get direction vector from current position to the waypoint position
            Vector2 curPos = transform.position;
            Vector2 wayPointPos = Waypoints[WaypointIndex].position;

            // normalize so it's a normal unit vector, then times speed as absolute horizontal and vertical movement
            Rigidbody.velocity = (wayPointPos - curPos).normalized * Speed;
        }
    }
}
