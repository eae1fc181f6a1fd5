/*
 * Fades a sprite from its starting colour to the same colour at zero alpha over FadeDuration
 * seconds. It then returns the object to the named pool, or destroys it when no pool name is set.
 */
using IxriRen.RightClick.Core;
using UnityEngine;

namespace IxriRen.RightClick.Graphics
{
    public class FadeAwaySprite : MonoBehaviour
    {
        public SpriteRenderer Sprite;
        public float FadeDuration;
        public string PoolName;

        float Step;
        Color ColorStart;
        Color ColorEnd;

        void Start()
        {
            SetupColorLerp();
        }

        void OnEnable()
        {
            // Restarted on enable so each reuse from the pool fades again from the start colour.
            Step = 0;
        }

        void Update()
        {
            UpdateFadingTransparency();
        }

        void UpdateFadingTransparency()
        {
            Sprite.color = Color.Lerp(ColorStart, ColorEnd, Step);
            // Step grows by frame time over duration. For example, 0.02 s frames with a 0.5 s
            // duration add 0.04 per frame, so it reaches 1 after 25 frames.
            Step += Time.deltaTime / FadeDuration;

            if (Step >= 1)
            {
                if (PoolName.Length > 0)
                {
                    ObjectPool.Instance.Recycle(PoolName, gameObject);
                }
                else
                {
                    Destroy(gameObject);
                }
            }
        }

        void SetupColorLerp()
        {
            ColorStart = Sprite.color;
            ColorEnd = ColorStart;
            ColorEnd.a = 0f;
        }
    }
}
