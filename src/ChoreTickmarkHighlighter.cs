using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Added to a chore's tick mark when the chore was just finished: blinks the mark for a while,
/// leaves it shown and removes itself.
/// </summary>
public class ChoreTickmarkHighlighter : MonoBehaviour
{
	public float duration = 2f;
	public float blinkInterval = 0.2f;

	Image img;
	float timer;

	void Start()
	{
		img = GetComponent<Image>();
	}

	void Update()
	{
		timer += Time.unscaledDeltaTime;
		if(timer >= duration)
		{
			Finish();
			return;
		}
		if(img)
			img.enabled = Mathf.FloorToInt(timer / blinkInterval) % 2 == 0;
	}

	void OnDisable()
	{
		Finish();
	}

	void Finish()
	{
		if(img)
			img.enabled = true;
		Destroy(this);
	}
}
