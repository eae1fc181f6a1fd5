using UnityEngine;

namespace IxriRen.RightClick.Utils
{
    public static class ExtensionMethods
    {
        /// <summary>
        /// Mirrors the object horizontally through the sign of its x scale.
        /// </summary>
        public static void SetFlipX(this Transform transform, bool isFlip)
        {
            Vector3 scale = transform.localScale;
            scale.x = isFlip ? -Mathf.Abs(scale.x) : Mathf.Abs(scale.x);
            transform.localScale = scale;
        }

        /// <summary>
        /// Turns the object about the view axis so that its right axis points at the target.
        /// </summary>
        public static void LookAt2D(this Transform transform, Vector2 targetPos)
        {
            Vector2 direction = targetPos - (Vector2)transform.position;
            float angle = Mathf.Atan2(direction.y, direction.x) * Mathf.Rad2Deg;
            transform.rotation = Quaternion.AngleAxis(angle, Vector3.forward);
        }

        public static void SetActiveSafe(this GameObject gameObject, bool isActive)
        {
            if (gameObject && gameObject.activeSelf != isActive)
            {
                gameObject.SetActive(isActive);
            }
        }
    }
}
