using IxriRen.RightClick.Core;
using UnityEngine;

namespace IxriRen.RightClick.Utils
{
    public static class CommonUtils
    {
        private static GameManager GameManager;

        /// <summary>
        /// Cached; found again once the cached one is destroyed with its scene.
        /// </summary>
        public static GameManager GetGameManager()
        {
            if (!GameManager)
            {
                GameManager = Object.FindObjectOfType<GameManager>();
            }
            return GameManager;
        }

        public static bool IsNearPlayer(Vector2 position)
        {
            Vector2 playerPos = GetGameManager().Player.UnitsBounds.center;
            return Vector2.Distance(position, playerPos) <= Parameters.NodeActiveDistance;
        }

        public static bool IsNearActiveLaunchPad(Vector2 position)
        {
            LaunchPad launchPad = GetGameManager().LaunchPad;
            return launchPad.Progress > 0f &&
                Vector2.Distance(position, launchPad.transform.position) <= Parameters.NodeActiveDistance;
        }

        public static bool IsOnScreen(Vector2 position)
        {
            Vector3 viewportPos = GetGameManager().MainCamera.WorldToViewportPoint(position);
            return viewportPos.x >= 0 && viewportPos.x <= 1 && viewportPos.y >= 0 && viewportPos.y <= 1;
        }

        /// <summary>
        /// True when no collider of the mask lies in the box of that size centred on the position.
        /// </summary>
        public static bool IsSiteClear(Vector2 position, Vector2 size, int layerMask)
        {
            return !Physics2D.OverlapBox(position, size, 0f, layerMask);
        }
    }
}
