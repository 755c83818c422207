/*
 * On start, shows androidText in this object's Text component. When that text is empty, it
 * deactivates this object and every object in objects.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
public class CreditsPortText : MonoBehaviour {
	public List<GameObject> objects;
	Text textField;
	public string androidText = string.Empty;
	public string webglText = string.Empty;
	public string standaloneText = string.Empty;

	void Disable(){
		foreach (GameObject ob in objects){
			ob.SetActive(false);
		}
		gameObject.SetActive(false);
	}

	void Start () {
		textField = GetComponent<Text>();
		// Without a Text component nothing is set or disabled.
		if (textField)
		{
			textField.text =  androidText;
			if (androidText == string.Empty){
				Disable();
			}
		}
	}
	
	void Update () {
	
	}
}
