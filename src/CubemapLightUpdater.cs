using UnityEngine;

// Include this with the camera that is rendering your lit/cubemapped reflected, and shadowed objects...

[RequireComponent(typeof(Camera))]
public class CubemapLightUpdater : MonoBehaviour {
	public void OnPreRender () {
		Matrix4x4 camToWorldMatrix = camera.cameraToWorldMatrix;
		// Zeroing the translation column leaves only rotation, so shaders map view directions, not
		// positions.
		camToWorldMatrix.SetColumn(3, new Vector4(0.0f, 0.0f, 0.0f, 1.0f));
		Shader.SetGlobalMatrix("_ViewToWorld", camToWorldMatrix);
	}
}
