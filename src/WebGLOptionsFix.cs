/*
 * Holds three option button references; Start and Update do nothing.
 */
using UnityEngine;
using UnityEngine.UI;

public class WebGLOptionsFix : MonoBehaviour {

    public Button Game;
    public Button Graphics;
    public Button Audio;

    void Start () {
	
	}
	
	void Update () {
	
	}
}
