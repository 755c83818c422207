/*
 * Resets the linked speaker's topic index, if a speaker is set.
 */
using UnityEngine;

public class Trigger_ZeroBumpSpeakIndex : MonoBehaviour {

    public BumpSpeak target;
	
	public void OnTrigger () {
        if(target)
        {
            target.ClearTopicIndex();
        }
	}
}
