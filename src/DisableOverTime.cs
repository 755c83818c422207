using UnityEngine;

/// <summary>
/// Deactivates the object timer seconds after it becomes active. The countdown is reset first, so
/// each re-enable waits the full time again.
/// </summary>
public class DisableOverTime : MonoBehaviour {

    public float timer = 1;
    float _timer;
	// Use this for initialization
	void Start () {
        _timer = timer;
	}
	
	// Update is called once per frame
	void Update () {
        _timer -= Time.deltaTime;

        if(_timer < 0)
        {
            _timer = timer;
            gameObject.SetActive(false);
        }
	}
}
