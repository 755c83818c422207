/*
 * Saves and restores only the health value of the Combustion_Trg_Wayne component on the same
 * object, through the base class's string serialization helpers.
 */
using System.Runtime.Serialization.Formatters.Binary;
using UnityEngine.UI;

public class SavingInstance_WayneHP : SavingInstance_Base {
    public override string Save() {
        var save = new SaveData_WayneHP();

        save.health = GetComponent<Combustion_Trg_Wayne>().health;

        return Serialize(save);
    }

    public override void Load(string data) {
        var save = Deserialize<SaveData_WayneHP>(data);

        GetComponent<Combustion_Trg_Wayne>().health = save.health;
    }
}
