/*
 * Holds every language's localization lists as a scene component that LocalizationSys reads
 * through Get. On Awake, the first instance keeps itself across scene loads and parses each
 * language's XML file into that language's elements list through LocalizationSys.LoadFile. It then
 * rebuilds LocalizationSys's static tables from the filled lists.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class SavedLocalization : MonoBehaviour
{
    [System.Serializable]
    public class LanguageContainer
    {
        public string name;
        public string code;
        public string file;
        public string androidOverrideFile;
        public string androidTVOverrideFile;
        public string webglOverrideFile;
        public Sprite flag;
        public List<LocalizationSys.LocElement> elements;
        public List<LocalizationSys.LocElement> android;
        public List<LocalizationSys.LocElement> androidTV;
        public List<LocalizationSys.LocElement> webgl;
    }

    public LanguageContainer[] languages;

    static SavedLocalization _instance = null;
    public static SavedLocalization Get
    {
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType<SavedLocalization>();
            }

            return _instance;
        }
    }

    public void Awake()
    {
        // The first instance persists across scene loads, also when Get found it before this
        // Awake. A later one destroys only its own component, leaving its GameObject.
        if (!_instance || _instance == this)
        {
            _instance = this;
            DontDestroyOnLoad(gameObject);
            // Each language uses its own new SortedList, so LoadFile never clears locData. A
            // missing file leaves that language's elements list empty.
            foreach (var lang in languages) { var lines = new SortedList<string, LocalizationSys.LocElement>(); LocalizationSys.LoadFile(lang.file, lines); lang.elements = new List<LocalizationSys.LocElement>(lines.Values); }
            // This call is needed because LoadFile's first use runs the static constructor, which
            // loads the tables before the elements lists are filled.
            LocalizationSys.Reload();
        }
        else
            Destroy(this);
    }
}
