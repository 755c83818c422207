/*
 * Persists the weakMind flag of the MindCon_Trg_JovitaSuicide component on the same object through
 * a small serializable record.
 */
using System.Runtime.Serialization.Formatters.Binary;
using System.Runtime.Serialization;
using UnityEngine.UI;

[System.Serializable()]
public class SaveData_WeakMindState : ISerializable {
    public bool wmind;

    /// <summary>
    /// Deserialization constructor that reads the key "wmind" written by GetObjectData, so both key
    /// names must change together.
    /// </summary>
    public SaveData_WeakMindState(SerializationInfo info, StreamingContext context) {
        wmind = (bool)info.GetValue("wmind", typeof(bool));
    }

    /// <summary>
    /// Parameterless constructor used by Save before it fills the field.
    /// </summary>
    public SaveData_WeakMindState() { }

    public void GetObjectData(SerializationInfo info, StreamingContext context) {
        info.AddValue("wmind", wmind, typeof(bool));
    }
}

public class SavingInstance_WeakMindState : SavingInstance_Base {
    public override string Save() {
        var save = new SaveData_WeakMindState();

        save.wmind = GetComponent<MindCon_Trg_JovitaSuicide>().weakMind;

        return Serialize(save);
    }

    public override void Load(string data) {
        var save = Deserialize<SaveData_WeakMindState>(data);

        GetComponent<MindCon_Trg_JovitaSuicide>().weakMind = save.wmind;
    }
}
