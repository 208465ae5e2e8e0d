/*
 * Runs each camera frame through a material built from the Hidden/BWDiffuse shader, sending
 * intensity as _bwBlend, in both edit mode and play mode.
 */
using UnityEngine;


[ ExecuteInEditMode ]
public class BWEffect : MonoBehaviour
{
	public float intensity;


	private Material material;


    // Creates a private material used to the effect
    void Awake ()
	{
		material = new Material(Shader.Find("Hidden/BWDiffuse"));
	}


	void OnRenderImage (RenderTexture source, RenderTexture destination)
	{
		// A zero intensity copies the frame straight through, so the shader is skipped entirely.
		if (intensity == 0)
		{
			Graphics.Blit(source, destination);
			return;
		}

		material.SetFloat("_bwBlend", intensity);
		Graphics.Blit (source, destination, material);
	}
}
