/*
 * Saves and restores the allowShooting flag of the SpawnBullets component on the same GameObject,
 * as a one-field ISerializable record stored under the key allowShooting.
 */
using UnityEngine;
using System.Runtime.Serialization;

[System.Serializable]
public class SaveData_AllowShootingState : ISerializable
{
	public bool allowShooting;
	
	public SaveData_AllowShootingState(SerializationInfo info, StreamingContext context)
	{
		allowShooting = (bool)info.GetValue("allowShooting", typeof(bool));
	}
	
	public SaveData_AllowShootingState()
	{
	}
	
	public void GetObjectData (SerializationInfo info, StreamingContext context)
	{
		info.AddValue("allowShooting", allowShooting, typeof(bool));
	}
}

public class SavingInstance_AllowShootingState : SavingInstance_Base
{	
	public override string Save ()
	{
		SaveData_AllowShootingState save = new SaveData_AllowShootingState();
		// GetComponent requires SpawnBullets on this same object for both saving and loading.
		save.allowShooting = GetComponent<SpawnBullets>().allowShooting;
		return Serialize<SaveData_AllowShootingState>(save);
	}
	
	public override void Load (string data)
	{
		SaveData_AllowShootingState save = Deserialize<SaveData_AllowShootingState>(data);
		GetComponent<SpawnBullets>().allowShooting = save.allowShooting;
	}
}
