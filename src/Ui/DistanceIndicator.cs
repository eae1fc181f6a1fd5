/*
 * Keeps a UI marker at the nearest point inside the screen for a world target, and shows an arrow
 * and a distance readout only while the target is off screen. With a target set, Update runs every
 * frame: it toggles those elements from the target's viewport position, moves the marker, and then
 * rotates the arrow and writes the distance. The last two steps skip their work while their
 * objects are inactive, so the toggle must run first.
 */
using IxriRen.RightClick.Player;
using IxriRen.RightClick.Utils;
using UnityEngine;
using UnityEngine.UI;

namespace IxriRen.RightClick.Ui
{
    public class DistanceIndicator : MonoBehaviour
    {
        public GameObject ObjectArrow;
        public Text TextDistance;

        private PlayerController Player;
        private Camera MainCamera;
        private GameObject Target;
        private RectTransform RectTransform;

        private void Start()
        {
            Player = CommonUtils.GetGameManager().Player;
            MainCamera = CommonUtils.GetGameManager().MainCamera;
            RectTransform = GetComponent<RectTransform>();
        }

        private void Update()
        {
            if (!Target) return;

            UpdateActiveUiElements();
            UpdatePositionOnScreen();
            UpdateArrowRotation();
            UpdateDistance();
        }

        public void SetTarget(GameObject target)
        {
            Target = target;
        }

        private void UpdateActiveUiElements()
        {
            Vector3 viewportPosition = MainCamera.WorldToViewportPoint(Target.transform.position);
            // Viewport coordinates span 0 to 1 across the visible area, so a value outside that
            // range on either axis counts as off screen.
            bool isInScreen = (viewportPosition.x >= 0 && viewportPosition.x <= 1) &&
                              (viewportPosition.y >= 0 && viewportPosition.y <= 1);
            ToggleUiElements(!isInScreen);
        }

        private void UpdatePositionOnScreen()
        {
            Vector3 closestPoint = GetClosestPointOnScreenEdge(Target.transform.position);
            transform.position = closestPoint;
        }

        private void UpdateArrowRotation()
        {
            if (!ObjectArrow.activeSelf) return;

            // The arrow points from the center of the player's unit bounds, while the distance
            // below is measured from the player's transform.
            Vector3 direction = Target.transform.position - Player.UnitsBounds.center;
            ObjectArrow.transform.rotation = Quaternion.FromToRotation(Vector3.up, direction);
        }

        private void UpdateDistance()
        {
            if (!TextDistance.gameObject.activeSelf) return;

            var distance = Vector3.Distance(Player.transform.position, Target.transform.position);
            TextDistance.text = distance.ToString("0.00") + " m";
        }

        private void ToggleUiElements(bool isActive)
        {
            ObjectArrow.SetActive(isActive);
            TextDistance.gameObject.SetActive(isActive);
        }

        private Vector3 GetClosestPointOnScreenEdge(Vector3 position)
        {
            Vector3 center = MainCamera.ViewportToScreenPoint(new Vector3(0.5f, 0.5f));
            // Shrinks the screen box by the marker's own size so the clamped point keeps the whole
            // marker visible. For example, a 1920-wide screen with a 100-wide marker gives an
            // 1820-wide box, or 910 each side of center.
            Vector3 area = new Vector3(Screen.width - RectTransform.sizeDelta.x, Screen.height - RectTransform.sizeDelta.y);
            var screenArea = new Bounds(center, area);
            Vector3 localPosition = MainCamera.WorldToScreenPoint(position);

            return screenArea.ClosestPoint(localPosition);
        }
    }
} // End of namespace.
