/*
 * Runs each camera frame through a material from the Hidden/BleedingColors shader, sending
 * intensity as _Intensity and shift as _ValueX every frame, in edit mode too.
 */
using UnityEngine;


[ ExecuteInEditMode ]
public class ShaderEffect_BleedingColors : MonoBehaviour
{
	public float intensity = 3;
	public float shift = 0.5f;


	private Material material;


	// Creates a private material used to the effect
	void Awake ()
	{
		material = new Material(Shader.Find("Hidden/BleedingColors"));
	}


	void OnRenderImage (RenderTexture source, RenderTexture destination)
	{
		material.SetFloat("_Intensity", intensity);
		material.SetFloat("_ValueX", shift);
		Graphics.Blit (source, destination, material);
	}
}
