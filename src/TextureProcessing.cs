/*
 * Blits source into destination through the cached material of the shader named after the mode,
 * "Hidden/BlendAdd" for Add, with _Amount set first.
 */
using UnityEngine;

public enum BlendModes { Add }

public static class TextureProcessing
{
	public static void BlendTextures(RenderTexture source, RenderTexture destination, BlendModes mode, float amount)
	{
		Material material = PostProcessingHelper.GetMaterial(Shader.Find("Hidden/Blend" + mode));
		material.SetFloat("_Amount", amount);
		Graphics.Blit(source, destination, material);
	}
}
