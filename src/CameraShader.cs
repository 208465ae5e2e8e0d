/*
 * Applies a full-screen material to the camera image each frame, passing it the atmosphere
 * settings and bodyRadius. OnValidate turns on the camera's depth texture for the shader and
 * clamps bodyRadius to zero or more.
 */
using UnityEngine;

[ExecuteInEditMode]
public class CameraShader : MonoBehaviour {
    public float bodyRadius = 100;
    public Material material;
    public AtmosphereSettings settings;
    private Camera cam;
    private void OnValidate()
    {
        if (cam == null)
        {
            cam = GetComponent<Camera>();
        }
        cam.depthTextureMode = DepthTextureMode.Depth;
        if (bodyRadius < 0)
        {
            bodyRadius = 0;
        }
    }
    private void OnRenderImage(RenderTexture source, RenderTexture destination)
    {
        settings.SetProperties(material, bodyRadius);
        // The Blit that follows binds source as _MainTex, replacing this value.
        material.SetTexture("_MainTex", destination);
        Graphics.Blit(source, destination, material);
    }
}
