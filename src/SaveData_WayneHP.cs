/*
 * Goes through SavingInstance_Base's Serialize and Deserialize by its ISerializable members, under
 * the single entry name "health".
 */
using System.Runtime.Serialization;

[System.Serializable]
public class SaveData_WayneHP : ISerializable
{
	public float health;

	public SaveData_WayneHP(SerializationInfo info, StreamingContext context)
	{
		health = (float)info.GetValue("health", typeof(float));
	}

	public SaveData_WayneHP()
	{
	}

	public void GetObjectData(SerializationInfo info, StreamingContext context)
	{
		info.AddValue("health", health, typeof(float));
	}
}
