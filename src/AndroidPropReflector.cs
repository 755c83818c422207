/*
 * Applies a list of edits to one target component once, in Awake, finding each public property or
 * field by name through reflection. Each PropertySet names a member, a text value and a mode.
 * Multiplier and Addition read the current number, combine it with the parsed value and convert
 * the result back to the member's type. Absolute picks a parser from the value's first character,
 * and the two private helpers turn bracketed text into Unity vectors for that path. Nothing is
 * changed when the component is disabled or pc is set.
 */
using UnityEngine;
using System.Reflection;
using System;

public class AndroidPropReflector : MonoBehaviour {
	[HeaderAttribute ("Uses C# reflection to adjust a property by name")]
	public Component target;
    public bool pc;
	public PropertySet[] propertySet;

	[System.Serializable]
	public class PropertySet {
		public enum Mode {Absolute, Multiplier, Addition};
		public string property;
		public string value;
		public Mode mode;
	}
	
	private Vector2 str2vec2(string str) {
		// Brackets and spaces are split away and the pieces rejoined before the split on commas,
		// so "(1.5, 2)" becomes "1.5,2" and then "1.5" and "2". Parts after the second are
		// ignored.
		string[] parts = string.Join(string.Empty, str.Split(new Char[] {'(', ')', ' '})).Split(new Char[] {','});
		float x = System.Convert.ToSingle(parts[0], System.Globalization.CultureInfo.InvariantCulture);
		float y = System.Convert.ToSingle(parts[1], System.Globalization.CultureInfo.InvariantCulture);
		Vector2 vect = new Vector2(x,y); 
		
		return vect;
	}
	
	private Vector3 str2vec3(string str) {
		// Same scheme with square brackets, so "[1, 2, 3]" yields "1", "2" and "3".
		string[] parts = string.Join(string.Empty, str.Split(new Char[] {'[', ']', ' '})).Split(new Char[] {','});
		float x = System.Convert.ToSingle(parts[0], System.Globalization.CultureInfo.InvariantCulture);
		float y = System.Convert.ToSingle(parts[1], System.Globalization.CultureInfo.InvariantCulture);
		float z = System.Convert.ToSingle(parts[2], System.Globalization.CultureInfo.InvariantCulture);
		Vector3 vect = new Vector3(x,y,z); 
		
		return vect;
	}
	void Awake () {
		// Unity calls Awake even on a disabled component, so this check is what makes disabling it
		// skip the edits.
		if (!enabled) return;
		
		if (pc) return;
		
		foreach (PropertySet set in propertySet) {
			double value = 0; 
			bool isProp = false;
			bool isField = false;
			// Both lookups run for every set. A name that matches neither member leaves both flags
			// false, and that set changes nothing.
			PropertyInfo propInfo = target.GetType().GetProperty (set.property);
			FieldInfo fieldInfo = target.GetType().GetField(set.property);
			
			if (propInfo != null) isProp = true;
			if (fieldInfo != null) isField = true;
			
			try {
	            if (isProp) {
	                switch (set.mode) {
	                case PropertySet.Mode.Multiplier:
						// The current value passes through double and back through ChangeType, so
						// an int property holding 10 with value "1.5" ends up as 15.
						value = System.Convert.ToDouble(propInfo.GetValue(target, null));
						// Parsed with the invariant culture, so "1.5" reads the same where a comma is
						// the decimal separator.
						value *= float.Parse(set.value, System.Globalization.CultureInfo.InvariantCulture);
	                    propInfo.SetValue(target, System.Convert.ChangeType(value, propInfo.PropertyType), null);
	                    break;
	                case PropertySet.Mode.Addition:
						value = System.Convert.ToDouble(propInfo.GetValue(target, null));
						value += float.Parse(set.value, System.Globalization.CultureInfo.InvariantCulture);
	                    propInfo.SetValue(target, System.Convert.ChangeType(value, propInfo.PropertyType), null);
	                    break;
                        
	                case PropertySet.Mode.Absolute:
						// check type first
						switch (set.value[0]) {
							// Vector2
							case '(':
								Vector2 vec2value = str2vec2(set.value);
								propInfo.SetValue(target, vec2value, null);
								break;
							// Vector3
							case '[':
								Vector3 vec3value = str2vec3(set.value);
								propInfo.SetValue(target, vec3value, null);
								break;
							// int
							case '@':
								int castInto = 0;
								// Every '@' is removed and the rest is converted to int, so "@42"
								// sets 42.
								propInfo.SetValue(target, System.Convert.ChangeType(string.Join(string.Empty, set.value.Split(new System.Char[] {'@'})), castInto.GetType()), null);
								break;
							// Fallback -- still handles all the regular types
							default:
					        	// Unlike the numeric modes, this conversion uses the current
					        	// culture.
					        	propInfo.SetValue(target, System.Convert.ChangeType(set.value, propInfo.PropertyType), null);
								break;
						}
                        
	                    break;
	                }
				}
				
				if (isField) {
					switch (set.mode) {
					case PropertySet.Mode.Multiplier:
						value = System.Convert.ToDouble(fieldInfo.GetValue(target));
						value *= float.Parse(set.value, System.Globalization.CultureInfo.InvariantCulture);
                        fieldInfo.SetValue(target, System.Convert.ChangeType(value, fieldInfo.FieldType));
						break;
					case PropertySet.Mode.Addition:
						value = System.Convert.ToDouble(fieldInfo.GetValue(target));
						value += float.Parse(set.value, System.Globalization.CultureInfo.InvariantCulture);
						fieldInfo.SetValue(target, System.Convert.ChangeType(value, fieldInfo.FieldType));
						break;
					case PropertySet.Mode.Absolute:
						// check type first
						switch (set.value[0]) {
							// Vector2
							case '(':
								Vector2 vec2value = str2vec2(set.value);
								fieldInfo.SetValue(target, vec2value);
								break;
							// Vector3
							case '[':
								Vector3 vec3value = str2vec3(set.value);
								fieldInfo.SetValue(target, vec3value);
								break;
							// int
							case '@':
								int castInto = 0;
								fieldInfo.SetValue(target, System.Convert.ChangeType(string.Join(string.Empty, set.value.Split(new System.Char[] {'@'})), castInto.GetType()));
								break;
							// Fallback -- still handles all the regular types
							default:
					        	fieldInfo.SetValue(target, System.Convert.ChangeType(set.value, fieldInfo.FieldType));
								break;
						}
						break;
					}
				}
			} catch (Exception e) {
				Debug.Log (e.ToString());
			}
		}
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
