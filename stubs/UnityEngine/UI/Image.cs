// Stand-in for Unity's UnityEngine.UI.Image and RawImage: hold their sprite or texture and fill amount; draw nothing.
namespace UnityEngine.UI
{
	public class Image : MaskableGraphic
	{
		[SerializeField] Sprite m_Sprite;
		[SerializeField] bool m_PreserveAspect;
		[SerializeField] float m_FillAmount = 1f;
		[System.NonSerialized] Sprite m_OverrideSprite;

		public Sprite sprite { get { return m_Sprite; } set { if (m_Sprite != value) { m_Sprite = value; SetAllDirty(); } } }
		// Reads back the sprite shown: the override if one is set, else the sprite.
		public Sprite overrideSprite { get { return m_OverrideSprite != null ? m_OverrideSprite : sprite; } set { if (m_OverrideSprite != value) { m_OverrideSprite = value; SetAllDirty(); } } }
		public bool preserveAspect { get { return m_PreserveAspect; } set { m_PreserveAspect = value; SetVerticesDirty(); } }
		public float fillAmount { get { return m_FillAmount; } set { m_FillAmount = Mathf.Clamp01(value); SetVerticesDirty(); } }
	}

	public class RawImage : MaskableGraphic
	{
		[SerializeField] Texture m_Texture;

		public Texture texture { get { return m_Texture; } set { if (m_Texture != value) { m_Texture = value; SetMaterialDirty(); } } }
	}
}
