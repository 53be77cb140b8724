/*
 * Post-processes the camera image through a material, passing a blend value in the _bwBlend
 * property. When the value is zero or below, the image is copied unchanged. Setintensity clamps an
 * amount to the range 0 to 1 and stores intensity = 1 - amount, so an amount of 0.25 gives 0.75.
 */
using UnityEngine;

public class CameraGrayscale : MonoBehaviour
{

    public float intensity;

    private float Previntensity;

    public Material material;

    void Start()
    {
        Previntensity = -1.0f;
    }

    void FixedUpdate()
    {

    }

    public void Setintensity(float amount)
    {
        if (amount > 1.0f)
            amount = 1.0f;
        else if (amount < 0.0f)
            amount = 0.0f;

        intensity = 1.0f - amount;
    }

    void OnRenderImage(RenderTexture source, RenderTexture destination)
    {
        // intensity is public and can be set without going through Setintensity, so it is clamped
        // here as well.
        if (intensity <= 0.0f)
        {
            intensity = 0.0f;
            Graphics.Blit(source, destination);
        }
        else if (intensity > 1.0f)
        {
            intensity = 1.0f;
            material.SetFloat("_bwBlend", intensity);
            Graphics.Blit(source, destination, material);
        }
        else
        {
            material.SetFloat("_bwBlend", intensity);
            Graphics.Blit(source, destination, material);
        }
    }
}
