using UnityEngine;

namespace IxriRen.RightClick.Graphics
{
    /// <summary>
    /// The corpse outline: shown while this component is enabled.
    /// </summary>
    public class SpriteOutline : MonoBehaviour
    {
        public SpriteRenderer Outline;

        private void OnEnable()
        {
            Outline.enabled = true;
        }

        private void OnDisable()
        {
            Outline.enabled = false;
        }
    }
}
