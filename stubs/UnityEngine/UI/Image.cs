// Stand-in for Unity's UnityEngine.UI.Image and RawImage: hold their sprite or texture and fill settings; draw nothing.
namespace UnityEngine.UI
{
	public class Image : MaskableGraphic
	{
		public enum Type { Simple = 0, Sliced = 1, Tiled = 2, Filled = 3 }
		public enum FillMethod { Horizontal = 0, Vertical = 1, Radial90 = 2, Radial180 = 3, Radial360 = 4 }
		public enum OriginHorizontal { Left, Right }
		public enum OriginVertical { Bottom, Top }

		[SerializeField] Sprite m_Sprite;
		[SerializeField] Type m_Type = Type.Simple;
		[SerializeField] bool m_PreserveAspect;
		[SerializeField] bool m_FillCenter = true;
		[SerializeField] FillMethod m_FillMethod = FillMethod.Radial360;
		[SerializeField] float m_FillAmount = 1f;
		[SerializeField] bool m_FillClockwise = true;
		[SerializeField] int m_FillOrigin;
		[SerializeField] float m_AlphaHitTestMinimumThreshold;
		[System.NonSerialized] Sprite m_OverrideSprite;

		public Sprite sprite { get { return m_Sprite; } set { if (m_Sprite != value) { m_Sprite = value; SetAllDirty(); } } }
		// Reads back the sprite shown: the override if one is set, else the sprite.
		public Sprite overrideSprite { get { return m_OverrideSprite != null ? m_OverrideSprite : sprite; } set { if (m_OverrideSprite != value) { m_OverrideSprite = value; SetAllDirty(); } } }
		public Type type { get { return m_Type; } set { m_Type = value; SetVerticesDirty(); } }
		public bool preserveAspect { get { return m_PreserveAspect; } set { m_PreserveAspect = value; SetVerticesDirty(); } }
		public bool fillCenter { get { return m_FillCenter; } set { m_FillCenter = value; } }
		public FillMethod fillMethod { get { return m_FillMethod; } set { m_FillMethod = value; SetVerticesDirty(); } }
		public float fillAmount { get { return m_FillAmount; } set { m_FillAmount = Mathf.Clamp01(value); SetVerticesDirty(); } }
		public bool fillClockwise { get { return m_FillClockwise; } set { m_FillClockwise = value; } }
		public int fillOrigin { get { return m_FillOrigin; } set { m_FillOrigin = value; } }
		public float alphaHitTestMinimumThreshold { get { return m_AlphaHitTestMinimumThreshold; } set { m_AlphaHitTestMinimumThreshold = value; } }
		public bool hasBorder { get { return false; } }
		public override Texture mainTexture { get { return overrideSprite != null ? overrideSprite.texture : null; } }
	}

	public class RawImage : MaskableGraphic
	{
		[SerializeField] Texture m_Texture;
		[SerializeField] Rect m_UVRect = new Rect(0f, 0f, 1f, 1f);

		public Texture texture { get { return m_Texture; } set { if (m_Texture != value) { m_Texture = value; SetMaterialDirty(); } } }
		public Rect uvRect { get { return m_UVRect; } set { m_UVRect = value; SetVerticesDirty(); } }
		public override Texture mainTexture { get { return m_Texture; } }
	}
}
