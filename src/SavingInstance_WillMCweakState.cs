/*
 * Persists the weakminded flag of the MindCon_Trg_Will component on the same object through a
 * small serializable record.
 */
using System.Runtime.Serialization.Formatters.Binary;
using System.Runtime.Serialization;
using UnityEngine.UI;

[System.Serializable()]
public class SaveData_WillMCweakState : ISerializable {
    public bool isWeak;

    /// <summary>
    /// Deserialization constructor that reads the key "isWeak" written by GetObjectData, so both
    /// key names must change together.
    /// </summary>
    public SaveData_WillMCweakState(SerializationInfo info, StreamingContext context) {
        isWeak = (bool)info.GetValue("isWeak", typeof(bool));
    }

    /// <summary>
    /// Parameterless constructor used by Save before it fills the field.
    /// </summary>
    public SaveData_WillMCweakState() { }

    public void GetObjectData(SerializationInfo info, StreamingContext context) {
        info.AddValue("isWeak", isWeak, typeof(bool));
    }
}

public class SavingInstance_WillMCweakState : SavingInstance_Base {
    public override string Save() {
        var save = new SaveData_WillMCweakState();

        save.isWeak = GetComponent<MindCon_Trg_Will>().weakminded;

        return Serialize(save);
    }

    public override void Load(string data) {
        var save = Deserialize<SaveData_WillMCweakState>(data);

        GetComponent<MindCon_Trg_Will>().weakminded = save.isWeak;
    }
}
