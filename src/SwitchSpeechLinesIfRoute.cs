/*
 * Once the target route uses the required waypoints, replaces the target's "normal" speech topic
 * with resultSpeech. It then deactivates itself, which stops further checks.
 */
using UnityEngine;

public class SwitchSpeechLinesIfRoute : MonoBehaviour 
{
    public Route target;
    public WaypointData requiredRoute;

    [LocalizationField]
    public string[] resultSpeech;

	void Update () 
    {
        if (target.waypointsContainer == requiredRoute)
        {
            target.GetComponent<BumpSpeak>().ReplaceTopic("normal", resultSpeech);
            this.gameObject.SetActive(false);
        }
	}
}
