// Stand-in for Unity's UnityEngine.Animator: keeps the parameters it is told; animates nothing.
using System.Collections.Generic;

namespace UnityEngine
{
	public partial class Animator : Behaviour
	{
		readonly Dictionary<string, float> floats = new Dictionary<string, float>();
		readonly Dictionary<string, int> ints = new Dictionary<string, int>();
		readonly Dictionary<string, bool> bools = new Dictionary<string, bool>();

		/// <summary>
		/// Any name is accepted here, and one never set reads as 0 or false; Unity warns on
		/// parameters its controller lacks.
		/// </summary>
		static T Get<T>(Dictionary<string, T> d, string name) { T v; d.TryGetValue(name, out v); return v; }

		public void SetFloat(string name, float value) { floats[name] = value; }
		public float GetFloat(string name) { return Get(floats, name); }
		public void SetInteger(string name, int value) { ints[name] = value; }
		public int GetInteger(string name) { return Get(ints, name); }
		public void SetBool(string name, bool value) { bools[name] = value; }
		public bool GetBool(string name) { return Get(bools, name); }
		public void SetTrigger(string name) { bools[name] = true; }
		public void ResetTrigger(string name) { bools[name] = false; }
	}
}
