/*
 * Copies the inspector's version into the static vStr in Start, also in edit mode, and shows it on
 * this Text. GetVersion adds the "v. " prefix and returns just "v. " before any Start has run.
 */
using UnityEngine;
using UnityEngine.UI;

[ExecuteInEditMode]
public class uiVersionString : MonoBehaviour {

    public static string vStr = string.Empty;
    public static string GetVersion()
    {
        return "v. " + vStr;
    }

    public string version;

    void SetVersion()
    {
        vStr = version;
    }
	
	void Start ()
    {
        SetVersion();

        Text tx = GetComponent<Text>();
        if (tx)
        {
            tx.text = GetVersion();
        }
    }

    void Update()
    {
    }

}
