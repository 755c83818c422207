/*
 * Overrides selected RectTransform values on this object once, in Awake, from text fields set in
 * the Inspector. Each field holds a vector such as "(0.5, #)". The parsers turn each '#' component
 * into NaN, and Awake replaces any NaN with the transform's current value before assigning it, so
 * only the given axes change. An empty field leaves that value untouched. Values are applied in a
 * fixed order, with the anchors and pivot first and sizeDelta last.
 */
using System;
using UnityEngine;

public class AndroidTransformOverride : MonoBehaviour
{
    [Header ("Tranform vectors (# for no change)")]
    public string anchoredPosition;

    public string anchorMin;
    public string anchorMax;

    public string offsetMin;
    public string offsetMax;

    public string pivot;
    public string localPosition;
    public string localScale;

    public string sizeDelta;

    /// <summary>
    /// For an empty string this returns NaN in both axes and sets allNull. Otherwise it strips
    /// round and square brackets and spaces, splits on commas, and maps any part that begins with
    /// '#' to NaN.
    /// </summary>
    Vector2 str2vec2 (string str, out bool allNull)
    {
        if (str.Length == 0)
        {
            allNull = true;
            return new Vector2 (float.NaN, float.NaN);
        }

        string[] parts = string.Join (string.Empty, str.Split (new System.Char[] { '(', ')', '[', ']', ' ' })).Split (new System.Char[] { ',' });
        // Only the first character is checked, so "#" and "#x" both mean no change.
        float x = parts[0][0] == '#' ? float.NaN : System.Convert.ToSingle (parts[0], System.Globalization.CultureInfo.InvariantCulture);
        float y = parts[1][0] == '#' ? float.NaN : System.Convert.ToSingle (parts[1], System.Globalization.CultureInfo.InvariantCulture);
        Vector2 vect = new Vector2 (x, y);

        // Logs every parsed string together with its result.
        Debug.Log (str + " ==> " + x + ", " + y);

        allNull = false;
        return vect;
    }

    Vector3 str2vec3 (string str, out bool allNull)
    {
        if (str.Length == 0)
        {
            allNull = true;
            return new Vector3 (float.NaN, float.NaN, float.NaN);
        }

        string[] parts = string.Join (string.Empty, str.Split (new System.Char[] { '(', ')', '[', ']', ' ' })).Split (new System.Char[] { ',' });
        float x = parts[0][0] == '#' ? float.NaN : System.Convert.ToSingle (parts[0], System.Globalization.CultureInfo.InvariantCulture);
        float y = parts[1][0] == '#' ? float.NaN : System.Convert.ToSingle (parts[1], System.Globalization.CultureInfo.InvariantCulture);
        // A missing third part also yields NaN, so "[2, 2]" given for localScale keeps the current
        // z.
        float z = parts.Length < 3 ? float.NaN : (parts[2][0] == '#' ? float.NaN : System.Convert.ToSingle (parts[2], System.Globalization.CultureInfo.InvariantCulture));

        Vector3 vect = new Vector3 (x, y, z);

        Debug.Log (str + " ==> " + x + ", " + y + ", " + z);

        allNull = false;
        return vect;
    }

    void Awake ()
    {
        if (!enabled) return;

        RectTransform trans = gameObject.GetComponent<RectTransform> ();

        // do not attempt to unravel this mess ...

        // anchor min
        Vector2 vect;
        Vector3 vec;
        bool allNull = false;
        // Example: anchorMin "(#, 1)" parses to (NaN, 1), x is filled from the current
        // anchorMin.x, and only y actually changes.
        vect = str2vec2 (anchorMin, out allNull);
        if (float.IsNaN (vect.x)) vect.x = trans.anchorMin.x;
        if (float.IsNaN (vect.y)) vect.y = trans.anchorMin.y;
        // allNull is false for any non-empty string, so "(#, #)" still assigns and writes the
        // current values back unchanged.
        if (!allNull) trans.anchorMin = vect;

        vect = str2vec2 (anchorMax, out allNull);
        if (float.IsNaN (vect.x)) vect.x = trans.anchorMax.x;
        if (float.IsNaN (vect.y)) vect.y = trans.anchorMax.y;
        if (!allNull) trans.anchorMax = vect;

        vect = str2vec2 (pivot, out allNull);
        if (float.IsNaN (vect.x)) vect.x = trans.pivot.x;
        if (float.IsNaN (vect.y)) vect.y = trans.pivot.y;
        if (!allNull) trans.pivot = vect;

        vect = str2vec2 (anchoredPosition, out allNull);
        if (float.IsNaN (vect.x)) vect.x = trans.anchoredPosition.x;
        if (float.IsNaN (vect.y)) vect.y = trans.anchoredPosition.y;
        if (!allNull) trans.anchoredPosition = vect;

        // Offsets, anchoredPosition and sizeDelta all describe the same rectangle relative to its
        // anchors, so each assignment can shift the others, and the later ones win.
        vect = str2vec2 (offsetMin, out allNull);
        if (float.IsNaN (vect.x)) vect.x = trans.offsetMin.x;
        if (float.IsNaN (vect.y)) vect.y = trans.offsetMin.y;
        if (!allNull) trans.offsetMin = vect;

        vect = str2vec2 (offsetMax, out allNull);
        if (float.IsNaN (vect.x)) vect.x = trans.offsetMax.x;
        if (float.IsNaN (vect.y)) vect.y = trans.offsetMax.y;
        if (!allNull) trans.offsetMax = vect;

        vec = str2vec3 (localScale, out allNull);
        if (float.IsNaN (vec.x)) vec.x = trans.localScale.x;
        if (float.IsNaN (vec.y)) vec.y = trans.localScale.y;
        if (float.IsNaN (vec.z)) vec.z = trans.localScale.z;
        if (!allNull) trans.localScale = vec;

        vec = str2vec3 (localPosition, out allNull);
        if (float.IsNaN (vec.x)) vec.x = trans.localPosition.x;
        if (float.IsNaN (vec.y)) vec.y = trans.localPosition.y;
        if (float.IsNaN (vec.z)) vec.z = trans.localPosition.z;
        if (!allNull) trans.localPosition = vec;

        // sizeDelta is applied last, so its size holds over any size implied by the offsets above.
        vect = str2vec2 (sizeDelta, out allNull);
        if (float.IsNaN (vect.x)) vect.x = trans.sizeDelta.x;
        if (float.IsNaN (vect.y)) vect.y = trans.sizeDelta.y;
        if (!allNull) trans.sizeDelta = vect;

    }

    // Update is called once per frame
    void Update ()
    {

    }
}
