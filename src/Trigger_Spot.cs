/*
 * Points the camera at the alert object and primes its delayed alert with a detection line, with a
 * cooldown between alerts.
 */
using UnityEngine;

public class Trigger_Spot : MonoBehaviour
{
    public Confu_Trg_DelayedAlert alertCom;
	[LocalizationField]
	public string detectionLine;

    public float allowDetect = 0;

    public void OnTrigger()
    {
        // Counts down only when called, by one frame's delta per call, so the time between calls
        // does not shorten it.
        allowDetect -= Time.deltaTime;
        if (allowDetect > 0f)
            return;

        allowDetect = 10f;
        if (alertCom)
        {
            Camera.main.GetComponent<CameraFollowing>().SetTargetFor(alertCom.transform, CameraFollowing.DefaultAlertBustTime);
            alertCom.PrimeAlert(alertCom.GetComponent<DialogOverTime>(), detectionLine);
        }
    }
}
