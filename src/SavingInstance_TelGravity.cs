/*
 * Saves and restores a levitated object's position and its TelekinesisGravity armed flag as four
 * entries. SaveData_TelGravity goes through the base class's text format. Save and Load both need
 * a TelekinesisGravity on the same object.
 */
using UnityEngine;
using System.Runtime.Serialization;

[System.Serializable]
public class SaveData_TelGravity : ISerializable
{
	public bool gravityActivated;
	public float x, y, z;

	/// <summary>
	/// Deserialize calls this constructor, so each name read here must match a name GetObjectData
	/// writes.
	/// </summary>
	public SaveData_TelGravity(SerializationInfo info, StreamingContext context)
	{
		gravityActivated = (bool)info.GetValue("gravityActivated", typeof(bool));
		x = (float)info.GetValue("x", typeof(float));
		y = (float)info.GetValue("y", typeof(float));
		z = (float)info.GetValue("z", typeof(float));
	}

	public SaveData_TelGravity()
	{
	}

	public void GetObjectData(SerializationInfo info, StreamingContext context)
	{
		info.AddValue("gravityActivated", gravityActivated, typeof(bool));
		info.AddValue("x", x, typeof(float));
		info.AddValue("y", y, typeof(float));
		info.AddValue("z", z, typeof(float));
	}
}

/// <summary>
/// Keeps where a levitated object is and whether its TelekinesisGravity is armed, so a loaded
/// object rests or falls as it did.
/// </summary>
public class SavingInstance_TelGravity : SavingInstance_Base
{
	public override string Save()
	{
		SaveData_TelGravity save = new SaveData_TelGravity();
		save.gravityActivated = GetComponent<TelekinesisGravity>().gravityActivated;
		// The position is stored as three floats because Deserialize rebuilds each entry with
		// Convert.ChangeType, which takes plain convertible types such as float and not a Vector3.
		save.x = transform.position.x;
		save.y = transform.position.y;
		save.z = transform.position.z;
		return Serialize(save);
	}

	public override void Load(string data)
	{
		SaveData_TelGravity save = Deserialize<SaveData_TelGravity>(data);
		GetComponent<TelekinesisGravity>().gravityActivated = save.gravityActivated;
		transform.position = new Vector3(save.x, save.y, save.z);
	}
}
