/*
 * Shows a move tip over the player's units until the first left click, and a revive tip over a
 * unit chosen through the revive HUD until a revive succeeds. The revive HUD reports units
 * entering and leaving its trigger and also reports successful revives. Update keeps both tips
 * placed in screen space and disables the component once both tips are done.
 */
using IxriRen.RightClick.Core;
using IxriRen.RightClick.Units;
using IxriRen.RightClick.Utils;
using UnityEngine;

namespace IxriRen.RightClick.Player
{
    public class Tutorial : MonoBehaviour
    {
        public GameObject LeftClickTip;
        public GameObject RightClickTip;

        PlayerController Player;
        Camera MainCamera;

        bool HasLeftClicked;
        bool HasRightClicked;
        Unit RightClickUnit;

        void Start()
        {
            // Disabling the component stops Update and the revive HUD's tip, so the tips never
            // appear when the setting is off.
            if (!Settings.Current.IsShowTutorial)
            {
                enabled = false;
                return;
            }

            Player = CommonUtils.GetGameManager().Player;
            MainCamera = CommonUtils.GetGameManager().MainCamera;
            LeftClickTip.SetActive(true);
        }

        void Update()
        {
            // Both tips still update for this frame; Update stops running from the next frame.
            if (HasLeftClicked && HasRightClicked)
            {
                enabled = false;
            }

            UpdateLeftClickTip();
            UpdateRightClickTip();
        }

        void UpdateLeftClickTip()
        {
            if (HasLeftClicked || !LeftClickTip.activeSelf) return;

            // The tip's position is the screen point of the centre of the units' bounds, read from
            // PlayerController each frame.
            Vector3 tipPos = MainCamera.WorldToScreenPoint(Player.UnitsBounds.center);
            LeftClickTip.transform.position = tipPos;

            if (Input.GetMouseButtonDown(0))
            {
                HasLeftClicked = true;
                LeftClickTip.SetActiveSafe(false);
            }
        }

        void UpdateRightClickTip()
        {
            if (HasRightClicked || !RightClickTip.activeSelf || !RightClickUnit) return;

            Vector3 tipPos = MainCamera.WorldToScreenPoint(RightClickUnit.transform.position);
            RightClickTip.transform.position = tipPos;
        }

        public void NotifyRightClickSuccessful()
        {
            if (HasRightClicked) return;

            HasRightClicked = true;
            RightClickTip.SetActiveSafe(false);
        }

        public void OnReviveHudTriggerEnter(Unit unit)
        {
            if (HasRightClicked || !enabled) return;

            // Only the first unit to enter is tracked, and later units are ignored until it
            // leaves.
            if (!RightClickUnit)
            {
                RightClickUnit = unit;
                RightClickTip.SetActiveSafe(true);
            }
        }

        public void OnReviveHudTriggerExit(Unit unit)
        {
            if (HasRightClicked) return;

            // The exit of an untracked unit changes nothing. Once the tracked unit leaves, the
            // next unit to enter becomes the new target.
            if (RightClickUnit && unit == RightClickUnit)
            {
                RightClickUnit = null;
                RightClickTip.SetActiveSafe(false);
            }
        }
    }
}
