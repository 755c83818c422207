using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Added to a chore's tick mark when the chore was just finished: blinks the mark for a while,
/// leaves it shown and removes itself.
/// </summary>
public class ChoreTickmarkHighlighter : MonoBehaviour
{
	const float duration = 2f;
	const float blinkInterval = 0.2f;

	Image img;
	float timer;

	void Awake()
	{
		img = GetComponent<Image>();
	}

	void Update()
	{
		timer += Time.unscaledDeltaTime;
		if(timer >= duration)
			Destroy(this);
		else
			img.enabled = Mathf.FloorToInt(timer / blinkInterval) % 2 == 0;
	}

	// Runs when it removes itself too; the mark is left shown, also when the journal closes mid-blink.
	void OnDisable()
	{
		img.enabled = true;
		Destroy(this);
	}
}
