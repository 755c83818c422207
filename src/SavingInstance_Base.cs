using UnityEngine;
using System;
using System.Globalization;
using System.Reflection;
using System.Runtime.Serialization;

/// <summary>
/// Base of every savable component. SavingManager writes Save() under unique_id and hands it back
/// to Load. The SaveData_* classes go to text through their own ISerializable members: one
/// "name:type:value" entry per value, separated by ';', each part escaped.
/// </summary>
public abstract class SavingInstance_Base : MonoBehaviour
{
	/// <summary>
	/// Set once per object in the scene and kept; saved data is matched by it alone.
	/// </summary>
	public string unique_id;

	string _baseState;

	public abstract string Save();

	public abstract void Load(string data);

	// The state the object starts with, for HandleNoData.
	protected void Start()
	{
		_baseState = Save();
	}

	/// <summary>
	/// The save holds nothing for this object: it goes back to the state it started with.
	/// </summary>
	public virtual void HandleNoData()
	{
		if (_baseState != null)
			Load(_baseState);
	}

	protected string Serialize<T>(T data)
	{
		SerializationInfo info = new SerializationInfo(typeof(T), new FormatterConverter());
		((ISerializable)data).GetObjectData(info, new StreamingContext(StreamingContextStates.Persistence));
		string text = string.Empty;
		foreach (SerializationEntry e in info)
		{
			string value = Convert.ToString(e.Value, CultureInfo.InvariantCulture);
			text += (text.Length > 0 ? ";" : string.Empty) + Uri.EscapeDataString(e.Name) + ":" + Uri.EscapeDataString(e.ObjectType.FullName) + ":" + Uri.EscapeDataString(value);
		}
		return text;
	}

	protected T Deserialize<T>(string data)
	{
		SerializationInfo info = new SerializationInfo(typeof(T), new FormatterConverter());
		foreach (string entry in data.Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries))
		{
			string[] parts = entry.Split(':');
			Type type = Type.GetType(Uri.UnescapeDataString(parts[1]));
			info.AddValue(Uri.UnescapeDataString(parts[0]), Convert.ChangeType(Uri.UnescapeDataString(parts[2]), type, CultureInfo.InvariantCulture), type);
		}
		return (T)Activator.CreateInstance(typeof(T), BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null,
			new object[] { info, new StreamingContext(StreamingContextStates.Persistence) }, null);
	}
}
