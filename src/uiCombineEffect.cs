using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The picture of a combine: a copy of each ingredient's icon flies from its slot to the slot
/// where the result appears, fading out, and is gone when it arrives.
/// </summary>
public class uiCombineEffect : MonoBehaviour
{
	RectTransform target;
	Vector3 startPos;
	Image img;
	float progress;
	const float duration = 0.4f;

	/// <summary>
	/// host holds the copies, so that they draw over the grid.
	/// </summary>
	public static void PrimeMaster(RectTransform host, RectTransform ingredientA, RectTransform ingredientB, RectTransform resultReveal)
	{
		Prime(host, ingredientA, resultReveal);
		Prime(host, ingredientB, resultReveal);
	}

	static void Prime(RectTransform host, RectTransform ingredient, RectTransform resultReveal)
	{
		GameObject go = new GameObject("combine effect", typeof(RectTransform));
		RectTransform rt = (RectTransform)go.transform;
		rt.SetParent(host, false);
		rt.sizeDelta = ingredient.sizeDelta;
		rt.localScale = ingredient.localScale;
		Image icon = go.AddComponent<Image>();
		icon.sprite = ingredient.GetComponent<Image>().sprite;
		icon.raycastTarget = false;
		uiCombineEffect effect = go.AddComponent<uiCombineEffect>();
		effect.img = icon;
		effect.target = resultReveal;
		effect.startPos = ingredient.position;
		rt.position = ingredient.position;
	}

	void Update()
	{
		// The result slot goes with the grid when the inventory closes.
		if (!target)
		{
			Destroy(gameObject);
			return;
		}
		progress = Mathf.Min(progress + Time.unscaledDeltaTime / duration, 1f);
		transform.position = Vector3.Lerp(startPos, target.position, progress);
		img.color = new Color(1f, 1f, 1f, 1f - progress);
		if (progress >= 1f)
		{
			Destroy(gameObject);
		}
	}
}
