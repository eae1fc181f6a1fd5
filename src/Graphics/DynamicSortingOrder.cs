/*
 * Sets every child sprite's sorting order from its world height, so lower objects draw in front of
 * higher ones. Static objects set the order on the first physics step and then disable themselves.
 */
using IxriRen.RightClick.Core;
using UnityEngine;

namespace IxriRen.RightClick.Graphics
{
    public class DynamicSortingOrder : MonoBehaviour
    {
        public bool IsStatic;
        public Collider2D Collider;

        SpriteRenderer[] Sprites;

        void Start()
        {
            Sprites = GetComponentsInChildren<SpriteRenderer>();
        }

        void FixedUpdate()
        {
            UpdateSortingOrder();
            if (IsStatic)
            {
                enabled = false;
            }
        }

        void UpdateSortingOrder()
        {
            // Uses the collider's centre when one is assigned, else the transform. For example, y
            // = 2.5 with a precision of 100 gives order -250.
            int sortingOrder = -Mathf.RoundToInt(
                (Collider ? Collider.bounds.center.y : transform.position.y) 
                *
                Parameters.DynamicSortingLayerPrecision
                );

            for (int i = 0; i < Sprites.Length; i++)
            {
                Sprites[i].sortingOrder = sortingOrder;
            }
        }
    }
}
