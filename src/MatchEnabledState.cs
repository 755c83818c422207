using UnityEngine;

public class MatchEnabledState : MonoBehaviour {
    public GameObject linkedComponent;
    public bool invert = false;

    // Use this for initialization
    void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

    /// <summary>
    /// The linked object shows this component's enabled state, or the opposite when invert is set.
    /// </summary>
    void OnDisable() {
        linkedComponent.SetActive(invert ? true : false);
    }

    void OnEnable() {
        linkedComponent.SetActive(invert ? false : true);
    }
}
