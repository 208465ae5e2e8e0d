/*
 * Runs the CSMain compute kernel once at start, writing into a newly created 256 by 256 texture.
 */
using UnityEngine;


public class ShaderToTexture : MonoBehaviour
{
	public ComputeShader shader;


    void RunShader()
    {
        int kernel = shader.FindKernel("CSMain");

        RenderTexture tex = new RenderTexture(256,256,24);
        // Random write must be enabled before Create so the kernel can write to the texture.
        tex.enableRandomWrite = true;
        tex.Create();

        shader.SetTexture(kernel, "Result", tex);
        shader.Dispatch(kernel, 32, 32, 1);
    }




    void Start ()
    {
        RunShader();
    }


    void Update ()
	{
	}
}
