/*
 * Darkens the camera image at night and cuts lights and shadows into it. Two hidden cameras copied
 * from the main camera render the light layer and the shadow layer into render textures, and
 * OnRenderImage blends both over the frame with the nightmask shader. Activate must run first to
 * create the textures and cameras, and Disable destroys them again. One instance is reachable
 * through GetInstance.
 */
using UnityEngine;

[RequireComponent(typeof (Camera))]
public class RTT_NightMgr : MonoBehaviour {
	Camera nightLightmapCam;
	Camera nightShadowCam;
	RenderTexture lightmap;
	RenderTexture shadowTex;
	bool isEnabled=false;
	public bool IsEnabled{ get{ return isEnabled; } }
	public float nightDarkness=0.5f;
	public LayerMask nightlightLayer;
	public LayerMask shadowLayer;
	public Canvas uiNightmaskCanvas;
	public Material nightLightMat;
	public float threshold = 1f;
	public float night_retro_post_threshold = 0.75f;
	public float night_retro_addi_threshold = 0.2f;
	/// <summary>
	/// Resolution divisors: the shadow texture is half the screen size and the lightmap is full
	/// size.
	/// </summary>
	readonly int shadowDiv = 2;
	readonly int lightDiv = 1;
	int nextRender;
	
	void Awake(){
		instance = this;
	}
	static RTT_NightMgr instance;
	public static RTT_NightMgr GetInstance(){
		return instance;
	}
	protected virtual void OnDestroy()
	{
		// Clears the static reference only if it still points at this object.
		if (instance == this){
			instance = null;
		}
	}
	void Update(){
		if (isEnabled && lightmap){
			// On a screen size change both textures are rebuilt and reassigned. At 1920x1080 the
			// lightmap becomes 1920x1080 and the shadow texture 960x540. The shadow texture and
			// both cameras are expected to exist whenever the lightmap does, since Activate
			// creates them together.
			if (Screen.width/lightDiv != lightmap.width || Screen.height/lightDiv != lightmap.height){
				lightmap.Release();
				Destroy(lightmap);
				lightmap = new RenderTexture(Screen.width/lightDiv, Screen.height/lightDiv, 0);
				lightmap.Create();
				nightLightmapCam.targetTexture = lightmap;
				
				shadowTex.Release();
				Destroy(shadowTex);
				shadowTex = new RenderTexture(Screen.width/shadowDiv, Screen.height/shadowDiv, 0);
				shadowTex.Create();
				nightShadowCam.targetTexture = shadowTex;
			}
		}
	
		if (uiNightmaskCanvas)
			uiNightmaskCanvas.gameObject.SetActive(isEnabled);
	}
	
	public void Activate(){
		// Textures that still exist are reused, so calling Activate twice does not rebuild them.
		if (!lightmap || !lightmap.IsCreated()){
			lightmap = new RenderTexture(Screen.width/lightDiv, Screen.height/lightDiv, 0);
			lightmap.Create();
		}
		
		if (!shadowTex || !shadowTex.IsCreated()){
			shadowTex = new RenderTexture(Screen.width/shadowDiv, Screen.height/shadowDiv, 0);
			shadowTex.Create();
		}
		
		if (!nightLightmapCam){
			GameObject night = new GameObject("Night lightmap camera");
			night.transform.parent = transform;
			nightLightmapCam = night.AddComponent<Camera>();
			nightLightmapCam.CopyFrom(Camera.main);
			nightLightmapCam.cullingMask = nightlightLayer;
			nightLightmapCam.targetTexture = lightmap;
			// Disabled so it renders only through the explicit Render calls in OnRenderImage. The
			// nightmask canvas is attached to this camera.
			nightLightmapCam.enabled = false;
			if (uiNightmaskCanvas)
				uiNightmaskCanvas.worldCamera = nightLightmapCam;
		}
		
		if (!nightShadowCam){
			GameObject night = new GameObject("Night shadow camera");
			night.transform.parent = transform;
			nightShadowCam = night.AddComponent<Camera>();
			nightShadowCam.CopyFrom(Camera.main);
			nightShadowCam.cullingMask = shadowLayer;
			nightShadowCam.targetTexture = shadowTex;
			nightShadowCam.enabled = false;
		}
		
		isEnabled = true;
	}
	
	public void Disable(){
		if (nightLightmapCam)
			Destroy(nightLightmapCam.gameObject);
		if (lightmap){
			lightmap.Release();
			Destroy(lightmap);
		}
		if (shadowTex){
			shadowTex.Release();
			Destroy(shadowTex);
		}
		if (nightShadowCam)
			Destroy(nightShadowCam.gameObject);
		isEnabled = false;
	}

	Material ppMat;
	void OnRenderImage(RenderTexture source, RenderTexture dest){
		// Falls back to a plain copy when the effect is off, or during full-motion video, still
		// frames and fullscreen messages.
		if (!isEnabled || !nightLightmapCam || !lightmap || 
		MenuStacking.GetInstance().IsMenuOpen(FullMotionVideo.GetInstance()) || FullMotionVideo.GetInstance().IsStillFrameDisplayOpen() || MessageMgr.GetInstance().IsFullscreenActive()){
			Graphics.Blit (source, dest);
			return;
		}
		
		if (!ppMat){
			// Created once. If the shader is not found, the whole component disables itself.
			ppMat = new Material( Shader.Find(("Custom/PostProcess/Nightmask")) );
			if (!ppMat){
				enabled = false;
				Debug.LogWarning("Couldn't create nightmask processing material, so the effect is now disabled.");
				return;
			}
		}
		if (MenuMgr.GetInstance())
		{
			// With MenuMgr present these values overwrite the inspector ones every frame. Retro
			// night 1 uses darkness 0 and the two retro thresholds; anything else uses darkness
			// 0.1 and threshold 0.
			if (MenuMgr.GetInstance().RetroNight == 1)
			{
				nightDarkness = 0.0f;
				threshold = night_retro_post_threshold;
				if (nightLightMat)
				{
					nightLightMat.SetFloat("_Threshold", night_retro_addi_threshold);
				}
			}
			else
			{
				nightDarkness = 0.1f;
				threshold = 0f;

				if (nightLightMat)
				{
					nightLightMat.SetFloat("_Threshold", 0f);
				}
			}
		}

		// Matching the main camera's zoom keeps the lightmap aligned with the frame.
		nightLightmapCam.orthographicSize = Camera.main.orthographicSize;
		// Trace: after a render nextRender goes from 0 to -1, and the next frame resets it to 0
		// and renders again, so both cameras render every frame.
		if (nextRender<=0){
			nextRender = 0;
			nightLightmapCam.Render();
			nightShadowCam.orthographicSize = Camera.main.orthographicSize;
			nightShadowCam.Render();
		}
		
		nextRender--;

		ppMat.SetTexture("_Nightmask", lightmap);
		ppMat.SetFloat("_Alpha", nightDarkness);
		ppMat.SetFloat("_Threshold", threshold);
		ppMat.SetTexture("_ShadowTex", shadowTex);
		

		Graphics.Blit (source, dest, ppMat);
		
	}
}
