/*
 * Post effect that runs in the editor and in play mode. It asks the camera for a depth-and-normals
 * texture, then blits each frame through a material built from the chosen shader, passing
 * depthMultiplier as _DepthMult.
 */
using UnityEngine;

[RequireComponent(typeof(Camera))]
[ExecuteInEditMode]
public class DepthNormalsTest : MonoBehaviour {
    public Shader shader;
    public float depthMultiplier;
    
    public DepthNormalsTest() {
        this.depthMultiplier = 1f;
    }
    
    public void Start() {
        camera.depthTextureMode = DepthTextureMode.DepthNormals;
    }
    
    public void OnRenderImage(UnityEngine.RenderTexture source, UnityEngine.RenderTexture dest) {
        UnityEngine.Material material = PostProcessingHelper.GetMaterial(this.shader);
        material.SetFloat("_DepthMult", this.depthMultiplier);
        UnityEngine.Graphics.Blit(source, dest, material);
    }
}
