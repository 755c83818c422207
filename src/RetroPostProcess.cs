/*
 * Applies a CRT look with scanlines, drifting color channels and noise. Update picks one preset
 * from the parallel set_ arrays using MenuMgr's RetroCRT setting. OnRenderImage feeds the chosen
 * values to the retro shader.
 */
using UnityEngine;

public class RetroPostProcess : MonoBehaviour {
	
	Material ppMat;
	public float[] set_scanlinesScale;
	public float[] set_scanlinesAlpha;
	public Vector3[] set_colorOffsets;
	public Vector3[] set_colorSpeeds;
	public float[] set_noiseScale;
	public float[] set_noiseStrength;
	float scanlinesScale = 1000.0f;		// number of scanlines
	float scanlinesAlpha = 0.05f;
	Vector3 colorOffsets = new Vector3(-1.0f, +1.0f, 0.0f);
	Vector3 colorSpeeds = new Vector3(1.0f, 1.0f, 1.0f);
	float noiseScale = 500.0f;
	float noiseStrength = 0.5f;
	public bool isEnabled = true;
	
	// Stays at 640x480 screen resolutions even while in fullscreen.
	public int scWidth = 640;
	public int scHeight = 480;

	void Update ()
	{
		if (MenuMgr.GetInstance())
		{
			// RetroCRT 0 turns the effect off, and n picks preset n-1. An index past
			// set_scanlinesScale keeps the previous values. Every set_ array must be at least as
			// long as set_scanlinesScale.
			int useValue = MenuMgr.GetInstance().RetroCRT - 1;
			isEnabled = (useValue >= 0) ;

			if (useValue >= 0 && useValue < set_scanlinesScale.Length)
			{
				scanlinesScale = set_scanlinesScale[useValue];
				scanlinesAlpha = set_scanlinesAlpha[useValue];
				colorOffsets = set_colorOffsets[useValue];
				colorSpeeds = set_colorSpeeds[useValue];
				noiseScale = set_noiseScale[useValue];
				noiseStrength = set_noiseStrength[useValue];
			}
		}
	}

	void OnRenderImage(RenderTexture source, RenderTexture dest){
		if (!isEnabled){
			Graphics.Blit (source, dest);
			return;
		}
		
		// Created once. If the shader is not found, the component disables itself.
		if (!ppMat){
			ppMat = new Material( Shader.Find(("Custom/PostProcess/Retro")) );
			if (!ppMat){
				enabled = false;
				Debug.LogWarning("Couldn't create retro post processing material, so the effect is now disabled.");
				return;
			}
		}
		
		// Zero or negative scWidth and scHeight fall back to the real screen size.
		float width = (scWidth>0) ? scWidth : Screen.width;
		float height = (scHeight>0) ? scHeight : Screen.height;
		
		// The scanline count scales with height, so a preset of 0.5 at height 480 gives 240.
		ppMat.SetFloat("_ScanlinesScale", scanlinesScale*height);
		ppMat.SetFloat("_ScanlinesAlpha", scanlinesAlpha );
		
		// Each channel's offset swings with a sine over time and is divided by width, so an offset
		// of 1 at width 640 moves at most 1/640.
		ppMat.SetVector("_ColorOffset", new Vector4(
			Mathf.Sin(Time.time*colorSpeeds.x)*colorOffsets.x/width,
			Mathf.Sin(Time.time*colorSpeeds.y)*colorOffsets.y/width,
			Mathf.Sin(Time.time*colorSpeeds.z)*colorOffsets.z/width
			));
		// Two fresh random values each frame vary the noise.
		ppMat.SetVector("_Noise", new Vector4(noiseScale, noiseStrength, Random.value, Random.value));
		
		Graphics.Blit (source, dest, ppMat);
	}
}
