/*
 * Once at start, fits this object to the first sprite renderer found under its parent, if there is
 * one.
 */
using UnityEngine;

namespace IxriRen.RightClick.Graphics
{
    public class AutoScaler : MonoBehaviour
    {
        SpriteRenderer Renderer;

        void Start()
        {
            Renderer = transform.parent.GetComponentInChildren<SpriteRenderer>();
            if (Renderer)
            {
                SetTransformToRendererSize();
            }
        }

        void SetTransformToRendererSize()
        {
            Bounds bounds = Renderer.bounds;
            float scale = bounds.size.x;
            transform.localScale = new Vector3(scale, scale, scale);
            // Scale is the sprite's world width on every axis, and centre plus half the height
            // puts this object on the top edge of the bounds.
            transform.position = bounds.center + bounds.extents.y * Vector3.up;
        }
    }
}
