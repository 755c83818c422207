/*
 * Applies a full-screen brightness effect. Each frame it copies brightness and contrast from the
 * menu settings when that option is on. On render it blits through a lazily created gamma material
 * given 1 - brightness, so a brightness of 0.2 sends 0.8.
 */
using UnityEngine;

public class BrightnessPostProcess : MonoBehaviour
{
	public float brightness;
	public float contrast = 1f;
	Material ppMat;
	
	
	public bool readSettingsFromMenuMgr = true;
	
	
	// Update is called once per frame
	void Update ()
	{
		if(MenuMgr.GetInstance() && readSettingsFromMenuMgr)
		{
			brightness = MenuMgr.GetInstance().Brightness;
			contrast = MenuMgr.GetInstance().Contrast;
		}
	}
	void OnRenderImage(RenderTexture source, RenderTexture dest)
	{
		if(!ppMat)
		{
			ppMat = new Material( Shader.Find("Custom/PostProcess/Gamma") );
			if (!ppMat)
			{
				enabled = false;
				Debug.LogWarning("Couldn't create brightness post processing material, so the effect is now disabled.");
				return;
			}
		}
		ppMat.SetFloat("_Gamma", 1f-brightness);
		Graphics.Blit (source, dest, ppMat );
	}
}
