// Stand-in for the camera-shake asset: a shake description only; nothing shakes.
using UnityEngine;

namespace EZCameraShake;

public class CameraShakeInstance
{
    public float Magnitude;
    public float Roughness;
    public Vector3 PositionInfluence;
    public Vector3 RotationInfluence;
    private float FadeInDuration;
    private float FadeOutDuration;

    /// <summary>
    /// Stores values only; the asset's instance also updates the shake.
    /// </summary>
    public CameraShakeInstance(float magnitude, float roughness, float fadeInTime, float fadeOutTime)
    {
        Magnitude = magnitude;
        Roughness = roughness;
        FadeInDuration = fadeInTime;
        FadeOutDuration = fadeOutTime;
    }
}
