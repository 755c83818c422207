using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shrinks the font one point per frame, down to size 1, while the text is taller than its rect.
/// The original size comes back once the preferred height changes.
/// </summary>
public class TextOverflow : MonoBehaviour
{
	Text text;
	RectTransform parentRect;
	float currentHeight;

	int origSize;

	bool resized;


	// Use this for initialization
	protected void Start ()
	{
		parentRect = GetComponent<RectTransform>();
		text = GetComponent<Text>();
	}
	
	// Update is called once per frame
	void Update ()
	{
		if(!text)
			text = GetComponent<Text>();

		if(text)
		{
			float height = LayoutUtility.GetPreferredHeight(text.rectTransform);
			float pheight = parentRect.rect.height;

			if(height > pheight && text.fontSize > 1)
			{
				// 0 means not yet recorded. The size is taken before the first shrink.
				if(origSize == 0)
					origSize = text.fontSize;

				text.fontSize--;
				resized = true;
			}
			else
			{
				// The height that fits is remembered. A later change, such as new text, restores
				// the original size, which may shrink again.
				if(resized)
				{
					currentHeight = height;
					resized = false;
				}

				if(currentHeight != height)
				{
					//size growing from before!
					if(text.fontSize < origSize)
						text.fontSize = origSize;
				}
			}
		}
	}
}
