/*
 * On Start, when targetCanvas is set, creates a "(proxy)" object under it carrying an Image and a
 * uiCopyTransformFrom whose source is this object and whose sprite override is overrideSprite.
 */
using UnityEngine;
using UnityEngine.UI;

public class uiMakeDuplicate : MonoBehaviour {

    public Canvas targetCanvas;

    public Sprite overrideSprite = null;

    void Start()
    {
        if (targetCanvas)
        {
            GameObject go = new GameObject(gameObject.name + " (proxy)");
            go.transform.SetParent(targetCanvas.transform);
            go.AddComponent<uiCopyTransformFrom>();
            go.GetComponent<uiCopyTransformFrom>().source = gameObject;
            go.GetComponent<uiCopyTransformFrom>().overrideSprite = overrideSprite;
            go.AddComponent<Image>();
        }
    }
}
