/*
 * Writes the state of every SavingInstance_Base object to an XML file and restores it by matching
 * each object's unique_id. Save puts a meta element holding the stamp, version and save history
 * under the root, then one object element per instance with its id and its own serialized string.
 * Load is a coroutine spread over several frames. It reads the file, builds an id-to-data lookup,
 * and feeds each instance its data or calls HandleNoData. It then refreshes activation triggers,
 * fades in, closes menus and raises OnLoaded. SaveGame and LoadGameAuto pick file names through
 * SaveFileMgr, and the quick save and load buttons in Update drive them.
 */
using UnityEngine;
using System;
using System.Xml;
using System.IO;
using System.Collections;
using System.Collections.Generic;

public class SavingManager : MonoBehaviour {
    public delegate void SaveCallback();
    public event SaveCallback OnSaved;
    public event SaveCallback OnLoaded;
    public event SaveCallback OnStartedLoading;

    public bool checkForIDconflictsOnStart = true; // do not disable

    /// <summary>
    /// Set in Awake, and cleared in OnDestroy only when it still points at this object.
    /// </summary>
    static SavingManager instance;

    bool _allowSaving = true;
    public bool AllowSaving {
        get {
            return _allowSaving;
        }
        set {
            _allowSaving = value;
        }
    }

    public string LastInteractedFile { get; private set; }

    public bool logOperations;

    /// <summary>
    /// For privacy
    /// </summary>
    public bool saveDebugData;
    /// <summary>
    /// Holds entries of the form "[yyyy-MM-dd HHmm]" joined by ", ". Save appends one entry. Load
    /// replaces the whole string with the file's history, or with "ANCIENT" when the file's meta
    /// has no history.
    /// </summary>
    string saveHistoryString = string.Empty;

    public string GetSaveHistory() {
        if (saveHistoryString.Length == 0) {
            return "NONE";
        } else {
            return saveHistoryString;
        }
    }

    /// <summary>
    /// Looks only at the first entry. "ANCIENT" counts as old, and any other entry is old when more
    /// than 7 days lie between it and now. An empty history or an unparsable entry counts as not
    /// old.
    /// </summary>
    bool CheckIfOldSave() {
        if (saveHistoryString.Length == 0) {
            return false;
        } else {
            var parts = saveHistoryString.Split(',');

            if (parts.Length > 0) {
                var time = parts[0].Trim();

                if (time == "ANCIENT") {
                    return true;
                }

                // Strips the surrounding brackets before parsing.
                time = time.Substring(1, time.Length - 2);

                DateTime result;
                if (DateTime.TryParseExact(time, "yyyy-MM-dd HHmm", System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.None, out result)) {
                    return (DateTime.Now - result).TotalDays > 7f;
                } else {
                    // ERROR
                    return false;
                }
            } else {
                return false;
            }
        }
    }

    void DealWithOldSave() {
        if (!DebugMgr.DebugAllowed) {
            return;
        }
    }

    public void Save(string path, string stamp = "") {
        // FindObjectsOfTypeAll also returns inactive objects, so disabled savable objects are
        // written too.
        var instances = Resources.FindObjectsOfTypeAll<SavingInstance_Base>();

        //make doc
        XmlDocument doc = new XmlDocument();
        XmlElement root = (XmlElement)doc.AppendChild(doc.CreateElement("root"));

        XmlElement metaNode = (XmlElement)root.AppendChild(doc.CreateElement("meta"));
        metaNode.SetAttribute("data", stamp);
        metaNode.SetAttribute("version", uiVersionString.GetVersion());

        // The separator goes in only when an entry exists, so the first entry has none.
        if (saveHistoryString.Length > 0) {
            saveHistoryString += ", ";
        }
        saveHistoryString += "[" + DateTime.Now.ToString("yyyy-MM-dd HHmm") + "]";

        metaNode.SetAttribute("history", saveHistoryString);

        for (int i = 0; i < instances.Length; i++) {
            // Each instance serializes itself, and the string is stored in an attribute, which the
            // XML writer escapes.
            var data = instances[i].Save();

            XmlElement currentElement = (XmlElement)root.AppendChild(doc.CreateElement("object"));
            currentElement.SetAttribute("id", instances[i].unique_id);
            currentElement.SetAttribute("data", data);
            if (saveDebugData) {
                currentElement.SetAttribute("helperObjectName", instances[i].name);
            }
        }

        // The file is written before LastInteractedFile, OnSaved and the message, so an exception
        // here skips all of them.
        doc.Save(path);

        LastInteractedFile = path;

        if (OnSaved != null) {
            OnSaved();
        }

        if (logOperations) {
            Debug.Log("Saved " + instances.Length + " objects. File: " + path);
        }

        DisplayMsg(LocalizationSys.GetWithKey("ID1194"));

        DealWithOldSave();
    }

    public IEnumerator Load(string path, bool sendStartEv = false) {
        // Waits one frame before any work. A missing file then shows a message, closes the load
        // screen and ends the coroutine.
        yield return null;

        if (!File.Exists(path)) {
            if (logOperations) {
                Debug.Log("Tried to load unexisting file: " + path);
            }

            DisplayMsg("Loading failed. File doesn't exist.");
            MenuMgr.GetInstance().CloseLoadScreen();
            yield break;
        }

        // LoadEnum raises OnStartedLoading itself and calls Load with the default false, so the
        // event is not raised twice.
        if (sendStartEv) {
            if (OnStartedLoading != null) {
                OnStartedLoading();
            }
        }

        var savables = Resources.FindObjectsOfTypeAll<SavingInstance_Base>();

        XmlDocument doc = new XmlDocument();
        doc.Load(path);


        // Reset first so that a file without a meta element leaves the history empty.
        saveHistoryString = string.Empty;
        XmlNode metaNode = doc.SelectSingleNode("root/meta");
        if (metaNode != null) {
            XmlElement metaEl = (XmlElement)metaNode;

            if (metaEl.HasAttribute("history")) {
                saveHistoryString = metaEl.GetAttribute("history");
            } else {
                // there wasn't any save history to begin with
                saveHistoryString = "ANCIENT";
            }
        }

        // The yields between stages spread parsing and restoring over several frames.
        yield return null;

        XmlNodeList allNodes = doc.SelectNodes("root/object");

        Dictionary<string, string> lookup = new Dictionary<string, string>();

        for (int i = 0; i < allNodes.Count; i++) {
            XmlElement cur = (XmlElement)allNodes.Item(i);

            var id = cur.GetAttribute("id");
            try {
                // Dictionary.Add throws on a repeated id, so the first entry for an id is kept and
                // later ones are only logged.
                lookup.Add(id, cur.GetAttribute("data"));
            }
            catch (System.ArgumentException) {
                Debug.Log("Savefile contains duplicated id:" + id);
            }
        }

        yield return null;

        for (int i = 0; i < savables.Length; i++) {
            var data = string.Empty;
            // Objects are matched by id, not by order. Any savable without an entry is logged and
            // reset through HandleNoData.
            if (lookup.TryGetValue(savables[i].unique_id, out data)) {
                savables[i].Load(data);
            } else {
                Debug.Log("Couldn't find saved data for: " + i + " (" + savables[i].unique_id + ") [" + savables[i].name + ", " + savables[i].GetType().ToString() + "]");

                // updates the objects to their base state, as if the object was created new
                savables[i].HandleNoData();
            }
        }

        yield return null;
        
        if (StaticRoomBinding.GetInstance()) {
            // Runs only after every object has been given its data or reset.
            StaticRoomBinding.GetInstance().RefreshActivationTriggers();
        }

        if (CameraFadeSys.GetInstance()) {
            CameraFadeSys.GetInstance().Fade(new CameraFadeSys.ParamData {
                duration = 0.5f,
                direction = CameraFadeSys.ParamData.Direction.FromColor
            });
        }

        if (MenuStacking.GetInstance()) {
            MenuStacking.GetInstance().CloseAllMenus();
        }

        if (OnLoaded != null) {
            OnLoaded();
        }

        if (logOperations) {
            Debug.Log("Loaded " + savables.Length + " objects. File: " + path);
        }

        DisplayMsg(LocalizationSys.GetWithKey("ID1195"));

        DealWithOldSave();

        // After a load that reaches this point, the state save file that SaveGame writes with
        // androidStateSave is deleted.
        if (File.Exists(SaveFileMgr.GetStateSaveFilename())) {
            Debug.Log("Deleted state file.");
            File.Delete(SaveFileMgr.GetStateSaveFilename());
        }

        MenuMgr.GetInstance().CloseLoadScreen();
    }

    /// <summary>
    /// Walks all savables and warns for every id already seen. With ids a, b, a only the third
    /// object is reported. The list search makes this quadratic in the number of objects.
    /// </summary>
    public void ReportIDconflicts() {
        var ids = new List<string>();

        var instances = Resources.FindObjectsOfTypeAll<SavingInstance_Base>();
        for (int i = 0; i < instances.Length; i++) {
            // find conflict
            bool conflict = false;

            for (int j = 0; j < ids.Count; j++) {
                if (ids[j] == instances[i].unique_id) {
                    conflict = true;
                    break;
                }
            }

            if (conflict) {
                Debug.LogWarning("Duplicated id: " + instances[i] + " [" + instances[i].GetType().ToString() + "] " + instances[i].unique_id, instances[i]);
            } else {
                ids.Add(instances[i].unique_id);
            }
        }
    }

    void DisplayMsg(string msg) {
        if (MessageMgr.GetInstance()) {
            MessageMgr.GetInstance().AddMessage(new MessageMgr.Message(msg, MessageMgr.MessageType.System));
        }

    }

    void Awake() {
        instance = this;
    }

    public static SavingManager GetInstance() {
        return instance;
    }

    /// <summary>
    /// Drops the OnSaved and OnLoaded subscribers along with the static instance.
    /// </summary>
    protected virtual void OnDestroy() {
        if (instance == this) {
            instance = null;
        }

        OnSaved = null;
        OnLoaded = null;
    }

    void Start() {
        // The check runs only inside the editor.
        if (checkForIDconflictsOnStart) {
            if (Application.isEditor) {
                ReportIDconflicts();
            }
        }
    }

    public IEnumerator SaveEnum(string file, string stamp) {
        // Posts the saving message and waits a frame before the synchronous Save.
        DisplayMsg(LocalizationSys.GetWithKey("ID1191"));

        yield return null;

        Save(file, stamp);

        yield return null;
    }

    public IEnumerator LoadEnum(string file) {
        if (OnStartedLoading != null) {
            OnStartedLoading();
        }

        DisplayMsg(LocalizationSys.GetWithKey("ID1192"));
        Debug.Log("SAVING MANAGER LOAD");
        yield return null;

        // Waits for the whole Load coroutine before finishing.
        yield return StartCoroutine(Load(file));

        yield return null;
    }

    public void SaveGame(bool levelStartSave = false, SetupActivation_Configurator overConf = null, bool androidStateSave = false) {

        // Level start saves ignore AllowSaving, while other saves are refused with a message.
        if (!AllowSaving && !levelStartSave) {
            DisplayMsg(LocalizationSys.GetWithKey("ID1193"));
            return;
        }


        SetupActivation_Configurator conf;

        if (overConf != null) {
            conf = overConf;
        } else {
            conf = FindObjectOfType<SetupActivation_Configurator>();
        }

        // With no configurator nothing is saved and no message is shown.
        if (!conf) {
            return;
        }

        var setupName = conf.GetCurrentSetupSavename();

        string name = conf.setupGraphicalName;

        // Level start saves go to an autosave file named from the setup save name with spaces
        // removed. Other saves go to the quicksave file, and an Android state save overrides both.
        string file = (levelStartSave ? SaveFileMgr.GetAutosaveFilename(setupName.Replace(" ", string.Empty)) : SaveFileMgr.GetQuicksaveFilename());

        if (androidStateSave) {
            file = SaveFileMgr.GetStateSaveFilename();
        }

        // When the setup's name key is ID1087 and the inventory holds the rat poison item, the
        // stamp shows key ID1181 instead.
        if (conf.setupGraphicalName == "ID1087") if (Inventory.GetInstance()) if (Inventory.GetInstance().HasItem("inv_item_Ratpoison")) name = "ID1181";

        // Addition runs left to right, so setupChapterIndex 2 and name "ID1087" give "3 - ID1087".
        // Quick saves then get the date and time appended.
        string stamp = conf.setupChapterIndex + 1 + " - " + name;

        if (!levelStartSave) {
            stamp += " " + System.DateTime.Now.ToString(@"yyyy-MM-dd HH:mm");
        }

        Save(file, stamp);
    }

    public void LoadGameAuto() {

        // Loading is refused with the same message while saving is not allowed.
        if (!AllowSaving) {
            DisplayMsg(LocalizationSys.GetWithKey("ID1193"));
            return;
        }


        // Loads the first entry of the list SaveFileMgr returns, and does nothing when there are
        // no saves.
        var saves = SaveFileMgr.GetSavesList(true);

        if (saves.Length > 0) {
            StartCoroutine(LoadEnum(saves[0]));
        }
    }

    void Update() {
        // No quick save or load happens after game over.
        if (GameOverMgr.GetInstance())
            if (GameOverMgr.GetInstance().gameOverTriggered)
                return;

        bool save = InputManager.GetInstance() && InputManager.GetInstance().GetButtonDown("Quick save");
        bool load = InputManager.GetInstance() && InputManager.GetInstance().GetButtonDown("Quick load");

        if (save || load) {
            // Quick save and load work only when no FMV or main menu is open, the camera is not
            // zooming and follows the player's Movement transform, and menu operations are
            // enabled. Otherwise the refusal message is shown. Pressing both buttons in one frame
            // saves first and then starts loading.
            if (MenuStacking.GetInstance() && CameraFollowing.GetInstance() && !MenuStacking.GetInstance().IsMenuOpen(MenuStacking.MenuMask.FMV) && !MenuStacking.GetInstance().IsMenuOpen(MenuStacking.MenuMask.MainMenu) && !CameraFollowing.GetInstance().IsZooming() && CameraFollowing.GetInstance().TargetAccessor == Movement.GetInstance().transform && !DisableMenuOps.AreMenuOpsDisabled()) {
                if (save) {
                    SaveGame();
                }
                if (load) {
                    LoadGameAuto();
                }
            } else {
                if (save || load) {
                    DisplayMsg(LocalizationSys.GetWithKey("ID1193"));
                }
            }
        }
    }

}
