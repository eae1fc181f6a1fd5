/*
 * Swaps the software-drawn cursor between an idle and a pressed texture on left mouse button down
 * and up, starting from the idle one; both textures share one hot spot.
 */
using UnityEngine;

namespace IxriRen.RightClick.Ui
{
    public class CursorManager : MonoBehaviour
    {
        public Vector2 CursorHotSpot;
        public Texture2D TextureCursorIdle;
        public Texture2D TextureCursorPressed;

        private void Start()
        {
            InitializeCursor();
        }

        private void Update()
        {
            UpdateCursor();
        }

        private void UpdateCursor()
        {
            if (Input.GetMouseButtonDown(0))
            {
                // ForceSoftware makes Unity draw the cursor itself instead of using the hardware
                // cursor.
                Cursor.SetCursor(TextureCursorPressed, CursorHotSpot, CursorMode.ForceSoftware);
            }
            else if (Input.GetMouseButtonUp(0))
            {
                Cursor.SetCursor(TextureCursorIdle, CursorHotSpot, CursorMode.ForceSoftware);
            }
        }

        private void InitializeCursor()
        {
            Cursor.SetCursor(TextureCursorIdle, CursorHotSpot, CursorMode.ForceSoftware);
        }
    }
} // End of namespace.
