using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Keeps a proxy (see uiMakeDuplicate) on its source's position, rotation and scale, showing the
/// source's sprite or overrideSprite while the source is active. The proxy goes with its source.
/// </summary>
public class uiCopyTransformFrom : MonoBehaviour
{
	public GameObject source;
	public Sprite overrideSprite = null;

	void LateUpdate()
	{
		if (!source)
		{
			Destroy(gameObject);
			return;
		}
		transform.position = source.transform.position;
		transform.rotation = source.transform.rotation;
		transform.localScale = source.transform.localScale;
		RectTransform from = source.transform as RectTransform;
		RectTransform to = transform as RectTransform;
		if (from && to)
		{
			to.sizeDelta = from.sizeDelta;
		}

		Image img = GetComponent<Image>();
		Image srcImg = source.GetComponent<Image>();
		SpriteRenderer srcRen = source.GetComponent<SpriteRenderer>();
		img.sprite = overrideSprite ? overrideSprite : (srcImg ? srcImg.sprite : (srcRen ? srcRen.sprite : null));
		img.enabled = source.activeInHierarchy;
	}
}
