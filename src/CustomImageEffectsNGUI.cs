using UnityEngine;

// #################################################################################
//
//
//
//
//	COLOR FADE MASK
//
//
//
//
// #################################################################################

[RequireComponent(typeof(Camera))]
public class RenderColorMaskFade : MonoBehaviour
{
	// Masked AddFlash Module
	public Camera MaskCamera;
	/// <summary>
	/// True clears the mask to black, false to white, before the masked layers are drawn over it.
	/// </summary>
	public bool DoInvertMask = false;
	public LayerMask MaskLayer; // e.g. Hiding Places, Windows, floor, etc. the things that should be masked
	public Shader ColorMaskShader; // The shader used to render the scene with.
	
	// Internal Variables
	private int _width = 0;
	private int _height = 0;
	private RenderTexture _maskTexture; // pass a RenderTexture so there's no resizing done during Update
	private int _colorMaskLayer = 0;
	
	// -------------------------------------------------------------------
	// Start()
	// -------------------------------------------------------------------
	private void Start()
	{
		// Create buffers and render textures so they persist no matter what the settings are
		UpdateRenderTextures();
		UpdateCameraProperties();
	}
	
	// -------------------------------------------------------------------
	// Update()
	// -------------------------------------------------------------------
	private void Update()
	{
		// Create buffers and render textures so they update them whenever there's a resize in the parent camera
		UpdateRenderTextures();
		UpdateCameraProperties();
	}
	
	// -------------------------------------------------------------------
	// OnDestroy()
	// -------------------------------------------------------------------
	private void OnDestroy()
	{
		// The texture is kept out of the scene, so it is not released with it.
		if (_maskTexture != null)
			DestroyImmediate(_maskTexture);
	}
	
	// -------------------------------------------------------------------
	// UpdateRenderTextures()
	// Create buffers and render textures so they persist no matter what the settings are
	// -------------------------------------------------------------------
	private void UpdateRenderTextures ()
	{
		// Adding 0.5 before the cast rounds to the nearest integer, e.g. 799.6 becomes 800.
		int width = (int)(camera.pixelWidth + 0.5f); // rounds up to nearest int
		int height = (int)(camera.pixelHeight + 0.5f); // rounds up to nearest int
		
		// The texture is rebuilt only when the camera pixel size changes, and the old one is
		// destroyed first so it does not leak.
		if (_width != width || _height != height)
		{
			// if the size of the camera changed, need to regenerate color buffer.
			_width = width;
			_height = height;
			
			// destroy past color buffer
			if (_maskTexture != null)
				DestroyImmediate(_maskTexture);
			
			// HideAndDontSave keeps it out of the scene and hierarchy, so it must be destroyed by
			// hand as above.
			_maskTexture = new RenderTexture (_width, _height, 24, RenderTextureFormat.Default, RenderTextureReadWrite.Linear) { hideFlags = HideFlags.HideAndDontSave, name = "MaskTexture" };
			
			// Antialiasing follows the quality setting, with 1 meaning no antialiasing.
			_maskTexture.antiAliasing = (QualitySettings.antiAliasing > 0) ? QualitySettings.antiAliasing : 1;
			_maskTexture.Create();
		}
		
		// Requires an AmplifyColorEffect on this camera; without one this line throws every frame.
		if (camera != null)
		{
			// pass down color buffer texture so it can be used as a parameter in MainTex, if needed.
			camera.GetComponent<AmplifyColorEffect>().MaskTexture = _maskTexture;
		}
	}
	
	// -------------------------------------------------------------------
	// UpdateCameraProperties()
	// -------------------------------------------------------------------
	private void UpdateCameraProperties()
	{
		// Set every frame so the mask camera follows a rebuilt texture.
		MaskCamera.targetTexture = _maskTexture;
	}
	
	// -------------------------------------------------------------------
	// OnPostRender()
	// -------------------------------------------------------------------
	private void OnPostRender()
	{
		
		// Draws into the mask after this camera renders; active is reset to null afterwards so
		// later rendering goes to the screen.
		RenderTexture.active = _maskTexture;
		GL.Clear(true, true, DoInvertMask ? Color.black : Color.white);
		
		// render when being masked
		MaskCamera.cullingMask = MaskLayer;
		// The mask camera renders only MaskLayer with the replacement shader, into the cleared
		// texture.
		MaskCamera.RenderWithShader(ColorMaskShader, string.Empty);
		
		RenderTexture.active = null;
		
	}
}

// #################################################################################
//
//
//
//
//	COLOR FADE MASK - WITH BLOCKER
//
//
//
//
// #################################################################################

[RequireComponent(typeof(Camera))]
public class RenderColorMaskFadeAndBlocker : MonoBehaviour
{
	// Masked AddFlash Module
	public Camera MaskCamera;
	/// <summary>
	/// Same as RenderColorMaskFade, plus always-masked and blocker passes.
	/// </summary>
	public bool DoInvertMask = false;
	public LayerMask MaskLayer; // e.g. Hiding Places, Windows, floor, etc. the things that should be masked
	public LayerMask MaskBlockerLayer; // e.g. Doorways that don't have visual props to show they're doorways
	public LayerMask AlwaysMaskedLayer; // e.g. Characters, usnderwater spiders, hiding people...
	public Shader ColorMaskShader; // The shader used to render the scene with.
	public Shader ColorMaskBlockerShader; // The blocker shader used to render the scene with.
	public Shader ColorAlwaysMaskedShader; // The always masked shader used to render the scene with.
	
	// Internal Variables
	private int _width = 0;
	private int _height = 0;
	private RenderTexture _maskTexture; // pass a RenderTexture so there's no resizing done during Update
	
	// -------------------------------------------------------------------
	// Start()
	// -------------------------------------------------------------------
	private void Start()
	{
		// Create buffers and render textures so they persist no matter what the settings are
		UpdateRenderTextures();
		UpdateCameraProperties();
	}
	
	// -------------------------------------------------------------------
	// Update()
	// -------------------------------------------------------------------
	private void Update()
	{
		// Create buffers and render textures so they update them whenever there's a resize in the parent camera
		UpdateRenderTextures();
		UpdateCameraProperties();
	}
	
	// -------------------------------------------------------------------
	// OnDestroy()
	// -------------------------------------------------------------------
	private void OnDestroy()
	{
		// The texture is kept out of the scene, so it is not released with it.
		if (_maskTexture != null)
			DestroyImmediate(_maskTexture);
	}
	
	// -------------------------------------------------------------------
	// UpdateRenderTextures()
	// Create buffers and render textures so they persist no matter what the settings are
	// -------------------------------------------------------------------
	private void UpdateRenderTextures()
	{
		int width = (int)(camera.pixelWidth + 0.5f); // rounds up to nearest int
		int height = (int)(camera.pixelHeight + 0.5f); // rounds up to nearest int
		
		if (_width != width || _height != height)
		{
			// if the size of the camera changed, need to regenerate color buffer.
			_width = width;
			_height = height;
			
			// destroy past color buffer
			if (_maskTexture != null)
				DestroyImmediate(_maskTexture);
			
			// Rebuilt only on a size change; the old texture is destroyed first.
			_maskTexture = new RenderTexture (_width, _height, 24, RenderTextureFormat.Default, RenderTextureReadWrite.Linear) { hideFlags = HideFlags.HideAndDontSave, name = "MaskTexture" };
			
			_maskTexture.antiAliasing = (QualitySettings.antiAliasing > 0) ? QualitySettings.antiAliasing : 1;
			_maskTexture.Create();
		}
		
		// Needs an AmplifyColorEffect on the same camera.
		if (camera != null)
		{
			// pass down color buffer texture so it can be used as a parameter in MainTex, if needed.
			camera.GetComponent<AmplifyColorEffect>().MaskTexture = _maskTexture;
		}
	}
	
	// -------------------------------------------------------------------
	// UpdateCameraProperties()
	// -------------------------------------------------------------------
	private void UpdateCameraProperties()
	{
		MaskCamera.targetTexture = _maskTexture;
	}
	
	// -------------------------------------------------------------------
	// OnPostRender()
	// -------------------------------------------------------------------
	private void OnPostRender()
	{
		// The order matters: clear, then always-masked, then masked layers, then blockers, so each
		// later pass draws over the earlier ones.
		RenderTexture.active = _maskTexture;
		GL.Clear(true, true, DoInvertMask ? Color.black : Color.white);
		
		// call this here to avoid "Global properties can't be set at this time"
		Shader.SetGlobalColor("_FinalColor", Color.black);
		
		// render always masked layer
		MaskCamera.cullingMask = AlwaysMaskedLayer;
		// Always-masked and masked passes both render with _FinalColor set to black.
		MaskCamera.RenderWithShader(ColorAlwaysMaskedShader, string.Empty);
		
		// render when being masked
		MaskCamera.cullingMask = MaskLayer;
		MaskCamera.RenderWithShader(ColorMaskShader, string.Empty);
		
		// call this here to avoid "Global properties can't be set at this time"
		Shader.SetGlobalColor("_FinalColor", Color.white);
		
		// render when being unblocked.
		MaskCamera.cullingMask = MaskBlockerLayer;
		// Blockers draw last with _FinalColor white, on top of the masked areas.
		MaskCamera.RenderWithShader(ColorMaskBlockerShader, string.Empty);
		
		RenderTexture.active = null;
		
	}
}
