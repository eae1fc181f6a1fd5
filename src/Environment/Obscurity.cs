/*
 * Lowers the alpha of a set of sprites while at least one player unit is inside this trigger, and
 * restores full opacity when none remain. A running count of player units is kept. The sprites are
 * recoloured only when that count moves between zero and one, whether the change comes from the
 * physics trigger callbacks or from other code calling TriggeredCollision.
 */
using IxriRen.RightClick.Core;
using IxriRen.RightClick.Units;
using UnityEngine;

namespace IxriRen.RightClick.Environment
{
    public class Obscurity : MonoBehaviour
    {
        public SpriteRenderer[] Sprites;

        int PlayerUnitCount;

        void Start()
        {
            UpdateSpriteColorAlpha();
        }

        public void TriggeredCollision(bool IsEnter)
        {
            PlayerUnitCount += IsEnter ? 1 : -1;
            // Only the 0 and 1 boundaries change what is visible, so going from 1 to 2 or 2 to 1
            // skips the recolour loop.
            if (PlayerUnitCount == 0 || PlayerUnitCount == 1)
            {
                UpdateSpriteColorAlpha();
            }
        }

        void OnTriggerEnter2D(Collider2D collision)
        {
            Unit unit = collision.GetComponent<Unit>();
            if (unit && unit.IsPlayerUnit)
            {
                PlayerUnitCount += 1;
            }
            else
            {
                return;
            }

            if (PlayerUnitCount == 1)
            {
                UpdateSpriteColorAlpha();
            }
        }

        void OnTriggerExit2D(Collider2D collision)
        {
            Unit unit = collision.GetComponent<Unit>();
            if (unit && unit.IsPlayerUnit)
            {
                PlayerUnitCount -= 1;
            }
            else
            {
                return;
            }

            if (PlayerUnitCount == 0)
            {
                UpdateSpriteColorAlpha();
            }
        }

        void UpdateSpriteColorAlpha()
        {
            // Any positive count selects the configured transparency, and zero selects 1. Start
            // runs this with a count of 0, so the sprites begin fully opaque.
            bool isLowerAlpha = PlayerUnitCount > 0;
            for (int i = 0; i < Sprites.Length; i++)
            {
                SpriteRenderer sprite = Sprites[i];
                Color color = sprite.color;
                color.a = isLowerAlpha ? Parameters.ObscurityTransparency : 1f;
                sprite.color = color;
            }
        }
    }
}
