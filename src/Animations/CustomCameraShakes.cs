/*
 * Defines the game's camera shake presets for the EZCameraShake library.
 */
using EZCameraShake;
using UnityEngine;

namespace IxriRen.RightClick.Animations
{
    public class CustomCameraShakes : MonoBehaviour
    {
        /// <summary>
        /// The arguments are magnitude, roughness, fade-in and fade-out time. A new instance is
        /// built on every access, so shakes never share state.
        /// </summary>
        public static CameraShakeInstance SmallGiantAttack
        {
            get
            {
                return new CameraShakeInstance(1f, 3f, 0.1f, 0.1f)
                {
                    PositionInfluence = Vector3.one,
                    RotationInfluence = Vector3.one
                };
            }
        }
        
        /// <summary>
        /// The same strength as the giant attack shake but smoother, with a longer fade-out of 0.5
        /// seconds.
        /// </summary>
        public static CameraShakeInstance Revive
        {
            get
            {
                return new CameraShakeInstance(1f, 1f, 0.1f, 0.5f)
                {
                    PositionInfluence = Vector3.one,
                    RotationInfluence = Vector3.one
                };
            }
        }
    }
}
