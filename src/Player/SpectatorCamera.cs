/*
 * Free camera: the movement axes pan this object, and Z and X zoom the orthographic camera at
 * ZoomSpeed per second.
 */
using UnityEngine;

namespace IxriRen.RightClick.Player
{
    public class SpectatorCamera : MonoBehaviour
    {
        public Camera MainCamera;
        public float MaxMoveSpeed;
        public float ZoomSpeed;

        void Update()
        {
            UpdateControl();
        }

        void UpdateControl()
        {
            Vector3 displacement = Vector3.zero;
            displacement.x = Input.GetAxis("Horizontal");
            displacement.y = Input.GetAxis("Vertical");
            // Normalizing makes any tilt, diagonal or straight, move by the full MaxMoveSpeed. The
            // step is applied per frame because it is not scaled by deltaTime.
            displacement = displacement.normalized * MaxMoveSpeed;
            transform.Translate(displacement);

            float size = MainCamera.orthographicSize;
            if (Input.GetKey(KeyCode.Z))
            {
                size -= ZoomSpeed * Time.deltaTime;
            }
            if (Input.GetKey(KeyCode.X))
            {
                size += ZoomSpeed * Time.deltaTime;
            }
            // Size is clamped to at least 0.1, so zooming in can never reach zero or go negative.
            size = size < 0.1 ? 0.1f : size;
            MainCamera.orthographicSize = size;
        }
    }
}
