using UnityEngine;
using System.Linq;

/// <summary>
/// One action's binding, with a slot per input column (0 keyboard, 1 joypad): a key, or an axis
/// and the side of it that presses. currentState follows an axis-bound button from frame to frame.
/// </summary>
[System.Serializable]
public class CustomButton
{
	public enum KeyState { Up, Down, JustUp, JustDown }

	public string name = string.Empty;
	public KeyCode[] bcode = new KeyCode[2];
	public string[] axis = new string[] { string.Empty, string.Empty };
	public bool[] axisSidePositive = new bool[2];
	[System.NonSerialized]
	public KeyState currentState = KeyState.Up;

	/// <summary>
	/// Copies the arrays, so later edits of either binding leave the other alone.
	/// </summary>
	public void CopyFrom(CustomButton other)
	{
		name = other.name;
		bcode = (KeyCode[])other.bcode.Clone();
		axis = (string[])other.axis.Clone();
		axisSidePositive = (bool[])other.axisSidePositive.Clone();
	}

	public override bool Equals(object obj)
	{
		CustomButton o = obj as CustomButton;
		return o != null && name == o.name && bcode.SequenceEqual(o.bcode)
			&& axis.SequenceEqual(o.axis) && axisSidePositive.SequenceEqual(o.axisSidePositive);
	}

	public override int GetHashCode()
	{
		return name.GetHashCode();
	}
}
