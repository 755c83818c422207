using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Added to a journal line that was just revealed. The journal hands over the line and blanks
/// the Text; this types it back in, one letter per letterDuration, then removes itself.
/// </summary>
public class JournalEntryHighlighter : MonoBehaviour
{
	const float letterDuration = 0.03f;

	Text textObj;
	string line;
	float timer;
	bool running;

	public void InitLine(string fullText)
	{
		textObj = GetComponent<Text>();
		line = fullText;
		running = true;
	}

	/// <summary>
	/// Stops every highlighter on this line without writing the text, and removes them.
	/// </summary>
	public void Reset()
	{
		JournalEntryHighlighter[] all = GetComponents<JournalEntryHighlighter>();
		for(int i = 0; i < all.Length; i++)
		{
			all[i].running = false;
			Destroy(all[i]);
		}
	}

	void Update()
	{
		if(!running)
			return;

		timer += Time.unscaledDeltaTime;
		int count = Mathf.Min(line.Length, Mathf.FloorToInt(timer / letterDuration));
		textObj.text = line.Substring(0, count);
		if(count >= line.Length)
		{
			running = false;
			Destroy(this);
		}
	}

	// A journal closed mid-line shows the whole line when opened again.
	void OnDisable()
	{
		if(running)
		{
			running = false;
			textObj.text = line;
			Destroy(this);
		}
	}
}
