/*
 * Shared caches for image effects. GetMaterial makes one material per shader and reuses it, and
 * GetPPCamera makes a single camera the first time it is asked. Named temporary render textures
 * stay held until ReleaseTemporaryRenderTextures hands them all back to Unity's pool and empties
 * the map.
 */
using System.Collections.Generic;
using UnityEngine;

public static class PostProcessingHelper
{
	static Dictionary<Shader, Material> materials = new Dictionary<Shader, Material>();
	static Dictionary<string, RenderTexture> textures = new Dictionary<string, RenderTexture>();
	static Camera ppCamera;

	public static Material GetMaterial(Shader shader)
	{
		Material material;
		if (!materials.TryGetValue(shader, out material))
			materials[shader] = material = new Material(shader);
		return material;
	}

	public static Camera GetPPCamera()
	{
		if (ppCamera == null)
		{
			ppCamera = (Camera)new GameObject("PostProcessingCamera").AddComponent(typeof(Camera));
			// Disabled, so it renders only when code asks it to.
			ppCamera.enabled = false;
		}
		return ppCamera;
	}

	public static RenderTexture NewTemporaryRenderTexture(string name, int width, int height, int depth, RenderTextureFormat format)
	{
		RenderTexture texture = RenderTexture.GetTemporary(width, height, depth, format);
		textures[name] = texture;
		return texture;
	}

	public static RenderTexture GetTemporaryRenderTexture(string name)
	{
		RenderTexture texture;
		// A name that has no texture gives null.
		textures.TryGetValue(name, out texture);
		return texture;
	}

	public static void ReleaseTemporaryRenderTextures()
	{
		foreach (RenderTexture texture in textures.Values)
			RenderTexture.ReleaseTemporary(texture);
		textures.Clear();
	}
}
