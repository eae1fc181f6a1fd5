using IxriRen.RightClick.Core;
using IxriRen.RightClick.Utils;
using UnityEngine;

namespace IxriRen.RightClick.Player
{
    // responsible for adjusting camera's position & zoom size
    // in order to maximize the portion of player units, as they're the most important objects
    public class PlayerCamera : MonoBehaviour
    {
        [Header("Position")]
        public float SpeedFactorPosition;

        [Header("Zoom in/out")]
        public float SpeedFactorZoom;

        public float PortionOfUnitsToScreen;
        public float MinOrthoGraphicSize;
        public float MaxOrthoGraphicSize;

        private GameManager GameManager;
        private Camera MainCamera;

        private Vector3 TargetPosition;
        private float TargetOrthoSize; // for win camera move

        // get global references
        private void Start()
        {
            GameManager = CommonUtils.GetGameManager();
            MainCamera = GameManager.MainCamera;
        }

        // process camera movement
        private void Update()
        {
            UpdateCameraPosition();
            UpdateCameraZoom();
        }

        // gets the displacement from current position to the center of bounds of all player units
        private void UpdateCameraPosition()
        {
            Vector3 dir = Vector3.zero;

            // default adjusting
            if (!GameManager.IsWin)
            {
                // This reads Player with no null check, so it needs a live player while not in the
                // win state.
                dir = GameManager.Player.UnitsBounds.center - transform.position;
            }
            // cutscene
            else
            {
                dir = TargetPosition - transform.position;
            }

            // we only need xy axis, move three axis causes visiblity problem, since 2D scene there were nothing much within z axis
            dir.z = 0;
            // Moving a fraction of the gap each frame eases the camera in and slows it as it nears
            // the target.
            transform.position += dir * SpeedFactorPosition * Time.deltaTime;
        }

        // adjust the scale of the player units to fit a portion of the camera screen
        private void UpdateCameraZoom()
        {
            float nextSize = MinOrthoGraphicSize;
            float curSize = MainCamera.orthographicSize;

            // normal game scenario -> zoomed out/in view according to player unit positions
            if (!GameManager.IsWin)
            {
                Bounds bounds = GameManager.Player.UnitsBounds;

                float vertExtent = bounds.extents.y;
                float horzExtent = bounds.extents.x;

                // calculate based on player's perspective
                float sizeToFitH = vertExtent / curSize;
                float sizeToFitW = horzExtent / (curSize * MainCamera.aspect);
                float sizeToFit = Mathf.Max(sizeToFitH, sizeToFitW);

                // If units fill more than PortionOfUnitsToScreen the size grows to zoom out, for
                // example portion 0.5 and fit 0.7 gives a positive delta.
                float delta = -(PortionOfUnitsToScreen - sizeToFit) * SpeedFactorZoom * Time.deltaTime;
                nextSize = Mathf.Clamp(curSize + delta, MinOrthoGraphicSize, MaxOrthoGraphicSize);
            }
            // cutscene zoom in
            else
            {
                // In the win state the clamp is not applied, so the size can go below the minimum
                // set for normal play.
                float delta = (TargetOrthoSize - curSize) * SpeedFactorZoom * Time.deltaTime;
                nextSize = curSize + delta;
            }

            // no need to change/update orthographic size because the difference is so small
            if (!Mathf.Approximately(curSize, nextSize))
            {
                MainCamera.orthographicSize = nextSize;
            }
        }

        public void SetTargetPosition(Vector3 position)
        {
            TargetPosition = position;
        }

        public void SetTargetOrthoSize(float orthoSize)
        {
            TargetOrthoSize = orthoSize;
        }
    }
}
