/*
 * Builds a god-ray effect in two stages. Before culling, it copies this camera onto a shared
 * post-processing camera and renders the scene with a replacement shader into a named temporary
 * texture. It then runs a composite material over that texture, given the ray origin in viewport
 * space plus density, decay, exposure and weight. During image rendering, it fetches the same
 * named texture, blends it additively onto the source, and copies the result to the destination.
 * Named textures are released at each pre-cull and on disable, so OnPreCull must run before
 * OnRenderImage each frame.
 */
using UnityEngine;

[RequireComponent(typeof(Camera))]
[ExecuteInEditMode]
public class Godray : MonoBehaviour {
    public Shader godrayCompositeShader;
    public Shader godrayReplaceShader;
    public Transform godrayOrigin;
    public int renderTextureWidth;
    public int renderTextureHeight;
    public float density;
    public float decay;
    public float exposure;
    public float weight;
    
    private Camera cameraCache;
    
    public Godray() {
	        this.renderTextureWidth = 256;
	        this.renderTextureHeight = 256;
	        this.density = 1f;
	        this.decay = 1f;
	        this.exposure = 1f;
	        this.weight = 1f;
	    }
    
    public void OnEnable() {
        if (!this.cameraCache) this.cameraCache = this.camera;
    }
    
    public void OnPreCull() {
        PostProcessingHelper.ReleaseTemporaryRenderTextures();
        UnityEngine.Camera ppCamera = PostProcessingHelper.GetPPCamera();
        ppCamera.CopyFrom(this.cameraCache);
        UnityEngine.RenderTexture godrayTexture = PostProcessingHelper.NewTemporaryRenderTexture("godray", this.renderTextureWidth, this.renderTextureHeight, 24, RenderTextureFormat.ARGB32);
        UnityEngine.RenderTexture.active = godrayTexture;
        ppCamera.clearFlags = UnityEngine.CameraClearFlags.Skybox;
        ppCamera.targetTexture = godrayTexture;
        ppCamera.aspect = this.cameraCache.aspect;
        ppCamera.RenderWithShader(this.godrayReplaceShader, "RenderType");
        UnityEngine.Material material = PostProcessingHelper.GetMaterial(this.godrayCompositeShader);
        UnityEngine.Vector4 origin = this.cameraCache.WorldToViewportPoint(this.godrayOrigin.position);
        UnityEngine.Vector2 texelSize = godrayTexture.texelSize;
        // Since texelSize.x is 1/width, a 256-wide texture gives 256 × 1/256 = 1, which leaves the
        // viewport coordinate unchanged.
        origin.x *= godrayTexture.width * texelSize.x;
        origin.y *= godrayTexture.height * texelSize.y;
        material.SetVector("_GodrayOrigin", origin);
        material.SetVector("_Data", new UnityEngine.Vector4(this.density, this.decay, this.exposure, this.weight));
        UnityEngine.RenderTexture tempTexture = UnityEngine.RenderTexture.GetTemporary(godrayTexture.width, godrayTexture.height);
        // Blitting into a separate temporary and copying back leaves the processed result under
        // the "godray" name for OnRenderImage.
        UnityEngine.Graphics.Blit(godrayTexture, tempTexture, material);
        UnityEngine.Graphics.Blit(tempTexture, godrayTexture);
        UnityEngine.RenderTexture.ReleaseTemporary(tempTexture);
    }
    
    public void OnRenderImage(UnityEngine.RenderTexture source, UnityEngine.RenderTexture dest) {
        UnityEngine.RenderTexture godrayTexture = PostProcessingHelper.GetTemporaryRenderTexture("godray");
        TextureProcessing.BlendTextures(godrayTexture, source, BlendModes.Add, 1f);
        UnityEngine.Graphics.Blit(source, dest);
    }
    
    public void OnDisable() {
        PostProcessingHelper.ReleaseTemporaryRenderTextures();
    }
}
