/*
 * Maps named game actions to keyboard keys, joystick buttons and analog axes, and answers
 * per-frame queries about whether an action is pressed, just pressed or just released. Each
 * CustomButton in buttonList holds parallel per-column arrays of key codes and axis names; a
 * column is treated as axis-based when its axis string is non-empty, otherwise its key code is
 * polled through Unity's Input. Awake snapshots the inspector-configured bindings into
 * defaultButtonList, which later resets and the Android override copy from. Update turns axis
 * values into edge states once per frame, so the Get*Button queries rely on it having run. Each
 * successful query records the column that fired in ActiveInputColumn, which the name and
 * reserved-key helpers then read.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Linq;

public class InputManager : MonoBehaviour {
	public enum ButtonName {
		Forward,
		Back,
		Left,
		Right,
		Sneak,
		Run,
		Skill1,
		Skill2,
		Skill3,
		Skill4,
		Skill5,
		Skill6,
		Manipulate1,
		Manipulate2,
		Manipulate3,
		Manipulate4,
		Map,
		SkillTree,
		QuestLog,
		Select,
		Throw,
		Drop,
		WebGL_ESC
	}

	//唯一实现的实例。
	private static InputManager instance;

	public bool openWindow = false;

	public List<CustomButton> buttonList = new List<CustomButton>();
	public List<CustomButton> defaultButtonList = new List<CustomButton>();
	public List<CustomButton> androidButtonList = new List<CustomButton>();
	private CustomButton selectedButton = null;

	public bool touchUse;
	public bool touchSkip;

	/// <summary>
	/// Only the first instance to wake registers itself; a later one keeps running but is reached
	/// only through its own reference.
	/// </summary>
	void Awake () {
		if (!instance) {
			instance = this;
		}
		
		// Must run before any rebinding, because the defaults are taken from whatever buttonList
		// holds at this moment.
		PopulateDefaultList ();
	}

	/// <summary>
	/// Falls back to a scene search when called before any Awake has registered an instance, or
	/// after the registered one was destroyed; returns null if none exists.
	/// </summary>
	public static InputManager GetInstance () {
		if (instance == null) {
			instance = FindObjectOfType<InputManager>();
		}
		return instance;
	}

	/// <summary>
	/// Rebuilds the live bindings with one entry per default, taking the Android entry at the same
	/// index when there is one. For example, with 22 defaults and 20 Android entries, indices 20
	/// and 21 fall back to their defaults. Entries are copied, so later edits to buttonList leave
	/// both source lists untouched.
	/// </summary>
	public void OverrideAndroid () {
		buttonList.Clear ();
		
		for(int s = 0; s < defaultButtonList.Count ; s++)
		{
			CustomButton btn = new CustomButton();
			// A button that the Android list lacks keeps its default binding.
			btn.CopyFrom(s < androidButtonList.Count ? androidButtonList[s] : defaultButtonList[s]);
			
			buttonList.Add(btn);
		}
	}

	/// <summary>
	/// Copies each entry rather than storing references, so rebinding a live button cannot change
	/// its stored default.
	/// </summary>
	public void PopulateDefaultList () {
		defaultButtonList.Clear ();
		
		for(int s = 0; s < buttonList.Count ; s++)
		{
			CustomButton btn = new CustomButton();
			btn.CopyFrom(buttonList[s]);
			
			defaultButtonList.Add(btn);
		}
	}
	
	/// <summary>
	/// Replaces the live list with fresh copies of the defaults, so later changes to buttonList
	/// leave defaultButtonList intact.
	/// </summary>
	public void SetKeysToDefault () {
		buttonList.Clear ();
		
		for(int s = 0; s < defaultButtonList.Count ; s++)
		{
			CustomButton btn = new CustomButton();
			btn.CopyFrom(defaultButtonList[s]);
			
			buttonList.Add(btn);
		}
	}
	/// <summary>
	/// Compares entry by entry at the same index, so it needs defaultButtonList to have at least as
	/// many entries as buttonList and both to be in the same order.
	/// </summary>
	public bool IsUsingDefaultKeys () {
		for(int i = 0; i < buttonList.Count; i++)
		{
			if(!buttonList[i].Equals(defaultButtonList[i])) {
				return false;
			}
		}
		return true;
	}
	
	/// <summary>
	/// Does a linear search over 180 codes: generic JoystickButton0–19 and Button0–19 for each of
	/// joysticks 1 to 8.
	/// </summary>
	public static bool GetIsJoystickKey (KeyCode kc) {
		KeyCode[] kcs = new KeyCode[] {KeyCode.JoystickButton0,KeyCode.JoystickButton1,KeyCode.JoystickButton2,KeyCode.JoystickButton3,KeyCode.JoystickButton4,KeyCode.JoystickButton5,KeyCode.JoystickButton6,KeyCode.JoystickButton7,KeyCode.JoystickButton8,KeyCode.JoystickButton9,KeyCode.JoystickButton10,KeyCode.JoystickButton11,KeyCode.JoystickButton12,KeyCode.JoystickButton13,KeyCode.JoystickButton14,KeyCode.JoystickButton15,KeyCode.JoystickButton16,KeyCode.JoystickButton17,KeyCode.JoystickButton18,KeyCode.JoystickButton19
			,KeyCode.Joystick1Button0,KeyCode.Joystick1Button1,KeyCode.Joystick1Button2,KeyCode.Joystick1Button3,KeyCode.Joystick1Button4,KeyCode.Joystick1Button5,KeyCode.Joystick1Button6,KeyCode.Joystick1Button7,KeyCode.Joystick1Button8,KeyCode.Joystick1Button9,KeyCode.Joystick1Button10,KeyCode.Joystick1Button11,KeyCode.Joystick1Button12,KeyCode.Joystick1Button13,KeyCode.Joystick1Button14,KeyCode.Joystick1Button15,KeyCode.Joystick1Button16,KeyCode.Joystick1Button17,KeyCode.Joystick1Button18,KeyCode.Joystick1Button19
			,KeyCode.Joystick2Button0,KeyCode.Joystick2Button1,KeyCode.Joystick2Button2,KeyCode.Joystick2Button3,KeyCode.Joystick2Button4,KeyCode.Joystick2Button5,KeyCode.Joystick2Button6,KeyCode.Joystick2Button7,KeyCode.Joystick2Button8,KeyCode.Joystick2Button9,KeyCode.Joystick2Button10,KeyCode.Joystick2Button11,KeyCode.Joystick2Button12,KeyCode.Joystick2Button13,KeyCode.Joystick2Button14,KeyCode.Joystick2Button15,KeyCode.Joystick2Button16,KeyCode.Joystick2Button17,KeyCode.Joystick2Button18,KeyCode.Joystick2Button19
			,KeyCode.Joystick3Button0,KeyCode.Joystick3Button1,KeyCode.Joystick3Button2,KeyCode.Joystick3Button3,KeyCode.Joystick3Button4,KeyCode.Joystick3Button5,KeyCode.Joystick3Button6,KeyCode.Joystick3Button7,KeyCode.Joystick3Button8,KeyCode.Joystick3Button9,KeyCode.Joystick3Button10,KeyCode.Joystick3Button11,KeyCode.Joystick3Button12,KeyCode.Joystick3Button13,KeyCode.Joystick3Button14,KeyCode.Joystick3Button15,KeyCode.Joystick3Button16,KeyCode.Joystick3Button17,KeyCode.Joystick3Button18,KeyCode.Joystick3Button19
			,KeyCode.Joystick4Button0,KeyCode.Joystick4Button1,KeyCode.Joystick4Button2,KeyCode.Joystick4Button3,KeyCode.Joystick4Button4,KeyCode.Joystick4Button5,KeyCode.Joystick4Button6,KeyCode.Joystick4Button7,KeyCode.Joystick4Button8,KeyCode.Joystick4Button9,KeyCode.Joystick4Button10,KeyCode.Joystick4Button11,KeyCode.Joystick4Button12,KeyCode.Joystick4Button13,KeyCode.Joystick4Button14,KeyCode.Joystick4Button15,KeyCode.Joystick4Button16,KeyCode.Joystick4Button17,KeyCode.Joystick4Button18,KeyCode.Joystick4Button19
			,KeyCode.Joystick5Button0,KeyCode.Joystick5Button1,KeyCode.Joystick5Button2,KeyCode.Joystick5Button3,KeyCode.Joystick5Button4,KeyCode.Joystick5Button5,KeyCode.Joystick5Button6,KeyCode.Joystick5Button7,KeyCode.Joystick5Button8,KeyCode.Joystick5Button9,KeyCode.Joystick5Button10,KeyCode.Joystick5Button11,KeyCode.Joystick5Button12,KeyCode.Joystick5Button13,KeyCode.Joystick5Button14,KeyCode.Joystick5Button15,KeyCode.Joystick5Button16,KeyCode.Joystick5Button17,KeyCode.Joystick5Button18,KeyCode.Joystick5Button19
			,KeyCode.Joystick6Button0,KeyCode.Joystick6Button1,KeyCode.Joystick6Button2,KeyCode.Joystick6Button3,KeyCode.Joystick6Button4,KeyCode.Joystick6Button5,KeyCode.Joystick6Button6,KeyCode.Joystick6Button7,KeyCode.Joystick6Button8,KeyCode.Joystick6Button9,KeyCode.Joystick6Button10,KeyCode.Joystick6Button11,KeyCode.Joystick6Button12,KeyCode.Joystick6Button13,KeyCode.Joystick6Button14,KeyCode.Joystick6Button15,KeyCode.Joystick6Button16,KeyCode.Joystick6Button17,KeyCode.Joystick6Button18,KeyCode.Joystick6Button19
			,KeyCode.Joystick7Button0,KeyCode.Joystick7Button1,KeyCode.Joystick7Button2,KeyCode.Joystick7Button3,KeyCode.Joystick7Button4,KeyCode.Joystick7Button5,KeyCode.Joystick7Button6,KeyCode.Joystick7Button7,KeyCode.Joystick7Button8,KeyCode.Joystick7Button9,KeyCode.Joystick7Button10,KeyCode.Joystick7Button11,KeyCode.Joystick7Button12,KeyCode.Joystick7Button13,KeyCode.Joystick7Button14,KeyCode.Joystick7Button15,KeyCode.Joystick7Button16,KeyCode.Joystick7Button17,KeyCode.Joystick7Button18,KeyCode.Joystick7Button19
			,KeyCode.Joystick8Button0,KeyCode.Joystick8Button1,KeyCode.Joystick8Button2,KeyCode.Joystick8Button3,KeyCode.Joystick8Button4,KeyCode.Joystick8Button5,KeyCode.Joystick8Button6,KeyCode.Joystick8Button7,KeyCode.Joystick8Button8,KeyCode.Joystick8Button9,KeyCode.Joystick8Button10,KeyCode.Joystick8Button11,KeyCode.Joystick8Button12,KeyCode.Joystick8Button13,KeyCode.Joystick8Button14,KeyCode.Joystick8Button15,KeyCode.Joystick8Button16,KeyCode.Joystick8Button17,KeyCode.Joystick8Button18,KeyCode.Joystick8Button19};
		for (int i = 0; i < kcs.Length; i++) {
			if (kcs[i] == kc) {
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Negates the raw value for the negative side, so one threshold serves both directions. For
	/// example, a raw value of -0.7 with side false becomes 0.7, which is above 0.5 and counts as
	/// down.
	/// </summary>
	private bool GetAxisDown (string axis, bool side) {
		float axisRaw = Input.GetAxisRaw (axis);
		if (!side) {
			axisRaw = -axisRaw;
		}
		return axisRaw > axisSimulatedButtonDownDepth;
	}

	/// <summary>
	/// A non-negative index checks only that column and does not test whether its axis name is
	/// empty. An index of -1 checks every axis-based column and reports down if any of them is past
	/// the threshold.
	/// </summary>
	private bool GetAxisDownFromButton (CustomButton btn, int index) {
		if (index >= 0) {
			return GetAxisDown (btn.axis [index], btn.axisSidePositive [index]);
		}
		
		for (int i=0; i<btn.axis.Length; i++) {
			if(!IsButtonAxisBased(btn,i)) {
				continue;
			}
			
			if(GetAxisDown(btn.axis[i],btn.axisSidePositive[i])) {
				return true;
			}
		}
		return false;
	}
	
	/// <summary>
	/// Same index convention as GetAxisDownFromButton: a given column, or any column when the index
	/// is -1.
	/// </summary>
	private static bool IsButtonAxisBased (CustomButton btn, int index) {
		if (index >= 0) {
			return !String.IsNullOrEmpty (btn.axis[index]);
		}
		
		for (int i=0; i<btn.axis.Length; i++) {
			if(!String.IsNullOrEmpty (btn.axis[i])) {
				return true;
			}
		}
		return false;
	}
	
	/// <summary>
	/// Deflection that an axis must strictly exceed, on its chosen side, to count as a held button.
	/// </summary>
	private float axisSimulatedButtonDownDepth = 0.5f;

	/// <summary>
	/// Key codes treated as reserved by IsReservedButton: arrows, Space, Return, Escape, and
	/// buttons 0 and 1 on the generic joystick and on joysticks 1 to 8.
	/// </summary>
	private KeyCode[] reservedKeyCodes = new KeyCode[]
	{
			KeyCode.LeftArrow,
			KeyCode.RightArrow,
			KeyCode.UpArrow,
			KeyCode.DownArrow,
			KeyCode.Space,
			KeyCode.Return,
			KeyCode.Escape,
			KeyCode.JoystickButton0,
			KeyCode.Joystick1Button0,
			KeyCode.Joystick2Button0,
			KeyCode.Joystick3Button0,
			KeyCode.Joystick4Button0,
			KeyCode.Joystick5Button0,
			KeyCode.Joystick6Button0,
			KeyCode.Joystick7Button0,
			KeyCode.Joystick8Button0,
			KeyCode.JoystickButton1,
			KeyCode.Joystick1Button1,
			KeyCode.Joystick2Button1,
			KeyCode.Joystick3Button1,
			KeyCode.Joystick4Button1,
			KeyCode.Joystick5Button1,
			KeyCode.Joystick6Button1,
			KeyCode.Joystick7Button1,
			KeyCode.Joystick8Button1
	};
	private string[] reservedAxis = new string[]
	{
			"L Horizontal",
			"L Vertical",
			"D Pad X",
			"D Pad Y"
	};
	
	/// <summary>
	/// Checks only one column of the named button: by default the column of the input that fired
	/// most recently. Returns false for an unknown name, and true if that column's key code or axis
	/// name is in a reserved list.
	/// </summary>
	public bool IsReservedButton (string btnName, int column = -1)
	{
		if (column < 0) {
			column = ActiveInputColumn;
		}
		
		CustomButton targetButton = GetButtonObject (btnName);
		if(targetButton == null) {
			return false;
		}
		
		for (int i=0; i<reservedKeyCodes.Length; i++) {
			if(reservedKeyCodes[i] == targetButton.bcode[column]) {
				return true;
			}
		}
		
		for (int i=0; i<reservedAxis.Length; i++) {
			if(reservedAxis[i] == targetButton.axis[column]) {
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Reads as 1 whenever MenuMgr.AndroidTV is set, whatever was last stored. The setter still
	/// stores the value, so it takes effect again once that flag is cleared.
	/// </summary>
	public int ActiveInputColumn {
		get {
			if (MenuMgr.AndroidTV) {
				return 1;
			} else {
				return _ActiveInputColumn;
			}
		}
		private set {
			_ActiveInputColumn = value;
		}
	}
	private int _ActiveInputColumn;

	/// <summary>
	/// Key columns need no work here because Unity already reports their edges. Only buttons with
	/// at least one axis column get a synthetic state each frame, computed across all their axis
	/// columns.
	/// </summary>
	void Update () {
		for (int i=0; i<buttonList.Count; i++) {
			if(IsButtonAxisBased(buttonList[i], -1)) {
				CustomButton.KeyState buttonState = GetAxisDownFromButton(buttonList[i], -1)? CustomButton.KeyState.Down : CustomButton.KeyState.Up;
				
				//逐帧的时候，JustUp与JustDown会持续多帧，故特殊处理一下
				if(buttonState != buttonList[i].currentState
				   && buttonList[i].currentState != CustomButton.KeyState.JustUp
				   && buttonList[i].currentState != CustomButton.KeyState.JustDown) {
					if(buttonState == CustomButton.KeyState.Up) {
						buttonState = CustomButton.KeyState.JustUp;
					} if(buttonState == CustomButton.KeyState.Down) {
						buttonState = CustomButton.KeyState.JustDown;
					}
				}
				buttonList[i].currentState = buttonState;
			}
		}

		// Mirrors the touch flags once per frame so the Use and skip queries read a value that is
		// stable for the whole frame.
		touchUse = TouchMgr.use;
		touchSkip = TouchMgr.skip;
	}
	
	/// <summary>
	/// The name match ignores case and returns the first match, so a duplicate name later in the
	/// list is never found.
	/// </summary>
	public CustomButton GetButtonObject (string btnName) {
		for (int i=0; i<buttonList.Count; i++) {
			if (buttonList [i].name.Equals (btnName, StringComparison.OrdinalIgnoreCase)) {
				return buttonList [i];
			}
		}
		return null;
	}
	
	/// <summary>
	/// Returns "NULL" for a missing button; otherwise uses the key code of the given column only,
	/// ignoring any axis binding there.
	/// </summary>
	public static string GetKeyName (CustomButton btn, int column = 0) {
		if (btn == null) {
			return "NULL";
		}
		return GetKeyName (btn.bcode [column]);
	}

	/// <summary>
	/// Short display names for the top-row digits and numeric keypad keys; every other key uses its
	/// KeyCode enum name.
	/// </summary>
	private static readonly Dictionary<string, KeyCode> keycodeMap = new Dictionary<string, KeyCode>()
	{
		{"0", KeyCode.Alpha0},
		{"1", KeyCode.Alpha1},
		{"2", KeyCode.Alpha2},
		{"3", KeyCode.Alpha3},
		{"4", KeyCode.Alpha4},
		{"5", KeyCode.Alpha5},
		{"6", KeyCode.Alpha6},
		{"7", KeyCode.Alpha7},
		{"8", KeyCode.Alpha8},
		{"9", KeyCode.Alpha9},
		{"NUM0", KeyCode.Keypad0},
		{"NUM1", KeyCode.Keypad1},
		{"NUM2", KeyCode.Keypad2},
		{"NUM3", KeyCode.Keypad3},
		{"NUM4", KeyCode.Keypad4},
		{"NUM5", KeyCode.Keypad5},
		{"NUM6", KeyCode.Keypad6},
		{"NUM7", KeyCode.Keypad7},
		{"NUM8", KeyCode.Keypad8},
		{"NUM9", KeyCode.Keypad9},
	};

	/// <summary>
	/// Reverse lookup of the table above; for example, KeyCode.Keypad3 gives "NUM3" and
	/// KeyCode.Space gives "Space".
	/// </summary>
	public static string GetKeyName (KeyCode kc) {
		if (keycodeMap.ContainsValue (kc)) {
			return keycodeMap.FirstOrDefault(x => x.Value == kc).Key;
		}
		return kc.ToString();
	}
	
	/// <summary>
	/// Accepts both the short names in the table and KeyCode enum names, so the output of
	/// GetKeyName parses back. A name that is in neither makes Enum.Parse throw ArgumentException.
	/// </summary>
	public static KeyCode GetKeyCode (string kc) {
		if (keycodeMap.ContainsKey (kc)) {
			return keycodeMap [kc];
		}
		return (KeyCode)Enum.Parse (typeof(KeyCode), kc);
	}

	/// <summary>
	/// Builds a short controller-style label for one column: an axis with its direction, a numbered
	/// joystick button, or a key name.
	/// </summary>
	public static string GetButtonNameFromObject (CustomButton cb, int index = 0) {
		if (IsButtonAxisBased (cb, index)) {
			switch (cb.axis [index]) {
			case "L Horizontal":
				return "LS " + (cb.axisSidePositive [index] ? "Right" : "Left");
			case "L Vertical":
				return "LS " + (cb.axisSidePositive [index] ? "Down" : "Up");
			case "R Horizontal":
				return "RS " + (cb.axisSidePositive [index] ? "Right" : "Left");
			case "R Vertical":
				return "RS " + (cb.axisSidePositive [index] ? "Down" : "Up");
			case "D Pad X":
				return "DPad " + (cb.axisSidePositive [index] ? "Right" : "Left");
			case "D Pad Y":
				return "DPad " + (cb.axisSidePositive [index] ? "Down" : "Up");
			case "AndroidDHorizontal":
				return "DPad " + (cb.axisSidePositive [index] ? "Right" : "Left");
			case "AndroidDVertical":
				// This Android vertical axis maps positive to Up, the reverse of the other
				// vertical axes here.
				return "DPad " + (cb.axisSidePositive [index] ? "Up" : "Down");
			case "AndroidRSHorizontal":
				return "RS " + (cb.axisSidePositive [index] ? "Right" : "Left");
			case "AndroidRSVertical":
				return "RS " + (cb.axisSidePositive [index] ? "Down" : "Up");
			case "AndroidLTrigger":			return "LT";
			case "AndroidRTrigger":			return "RT";
			}
			// An unrecognised axis falls back to its raw name plus the side, such as "Mouse X(+)".
			return cb.axis [index] + (cb.axisSidePositive [index] ? "(+)" : "(-)");
		} else {
			if (GetIsJoystickKey (cb.bcode [index])) {
				
				KeyCode[] keyChords = new KeyCode[] {
					KeyCode.JoystickButton0, KeyCode.Joystick1Button0, KeyCode.Joystick2Button0,
					KeyCode.Joystick3Button0, KeyCode.Joystick4Button0, KeyCode.Joystick5Button0,
					KeyCode.Joystick6Button0, KeyCode.Joystick7Button0, KeyCode.Joystick8Button0
				};
				string[] names = new string[] { "A", "B",
					"X",
					"Y",
					"LB",
					"RB",
					"6",
					"7",
					"LS PRESS",
					"RS PRESS",
					"START",
					"BACK"};
				// Finds the button's offset from Button0 of its source. This relies on each
				// source's 20 button codes being consecutive in KeyCode. For example,
				// Joystick2Button4 gives offset 4 and the label "LB", while Joystick1Button15
				// gives "BTN15".
				for (int i=0; i<keyChords.Length; i++) {
					for (int j=0; j<20; j++) {
						if ((int)keyChords [i] + j == (int)cb.bcode [index]) {
							if (j < names.Length) {
								return names [j];
							} else {
								return "BTN" + j;
							}
						}
					}
				}
			}
			return GetKeyName (cb.bcode [index]);
		}
	}

	/// <summary>
	/// The "Use" check matches case-sensitively, unlike the name lookup below. Axis columns read
	/// the shared state written by Update, so an axis press reports from the first column that is
	/// axis-based, even if another axis column caused it.
	/// </summary>
	public bool GetButtonDown (string btnName) {
		if ((btnName == "Use") && touchUse) {
			return true;
		}

		for (int i=0; i<buttonList.Count; i++) {
			if (buttonList [i].name.Equals (btnName, StringComparison.OrdinalIgnoreCase)) {
				for (int j=0; j<buttonList[i].bcode.Length; j++) {
					if (IsButtonAxisBased (buttonList [i], j)) {
						if(buttonList[i].currentState == CustomButton.KeyState.JustDown) {
							// Records the column that fired, so name and reserved-key lookups
							// follow the device in use.
							ActiveInputColumn = j;
							return true;
						}
					} else {
						if (Input.GetKeyDown (buttonList [i].bcode [j])) {
							ActiveInputColumn = j;
							return true;
						}
					}
				}
			}
		}
		return false;
	}

	/// <summary>
	/// Holds are polled live here rather than through Update's state, so an axis column counts for
	/// every frame it stays past the threshold.
	/// </summary>
	public bool GetButton (string btnName) {
		if ((btnName == "Use") && touchUse) {
			return true;
		}

		for (int i=0; i<buttonList.Count; i++) {
			if (buttonList [i].name.Equals (btnName, StringComparison.OrdinalIgnoreCase)) {
				for (int j=0; j<buttonList[i].bcode.Length; j++) {
					if (IsButtonAxisBased (buttonList [i], j)) {
						if(GetAxisDownFromButton(buttonList[i],j)) {
							ActiveInputColumn = j;
							return true;
						}
					} else {
						if (Input.GetKey (buttonList [i].bcode [j])) {
							ActiveInputColumn = j;
							return true;
						}
					}
				}
			}
		}
		return false;
	}

	/// <summary>
	/// Unlike the down and held queries, this has no touch shortcut.
	/// </summary>
	public bool GetButtonUp (string btnName) {

		for (int i=0; i<buttonList.Count; i++) {
			if (buttonList [i].name.Equals (btnName, StringComparison.OrdinalIgnoreCase)) {
				for (int j=0; j<buttonList[i].bcode.Length; j++) {
					if (IsButtonAxisBased (buttonList [i], j)) {
						if(buttonList[i].currentState == CustomButton.KeyState.JustUp) {
							ActiveInputColumn = j;
							return true;
						}
					} else {
						if (Input.GetKeyUp (buttonList [i].bcode [j])) {
							ActiveInputColumn = j;
							return true;
						}
					}
				}
			}
		}
		return false;
	}

	/// <summary>
	/// A touch skip returns before any device check, so it leaves ActiveInputColumn unchanged.
	/// Space selects column 0 and joystick button 0 selects column 1.
	/// </summary>
	public bool GetSkipKeyDownHold () {
		if (touchSkip) {
			return true;
		}

		if (Input.GetKey (KeyCode.Space)) {
			ActiveInputColumn = 0;
			return true;
		}
		if (Input.GetKey (KeyCode.JoystickButton0)) {
			ActiveInputColumn = 1;
			return true;
		}
		return false;
	}
	public bool GetSkipKeyDown () {
		if (touchSkip) {
			return true;
		}

		if (Input.GetKeyDown (KeyCode.Space)) {
			ActiveInputColumn = 0;
			return true;
		}
		if (Input.GetKeyDown (KeyCode.JoystickButton0)) {
			ActiveInputColumn = 1;
			return true;
		}
		return false;
	}

	/// <summary>
	/// Matches the keys polled by the skip queries: "Space" for column 0, otherwise the controller
	/// label "A".
	/// </summary>
	public string GetSkipKeyName () {
		if (ActiveInputColumn == 0) {
			return KeyCode.Space.ToString ();
		} else {
			return "A";
		}
	}

	/// <summary>
	/// Joystick button 1 counts only while a menu is open, while Escape and joystick button 7
	/// always count. The menu button is read before the Escape check, but a frame with both pressed
	/// still reports column 0.
	/// </summary>
	public bool GetEscKeyDown (bool isMenuOpen = false) {
		
		bool backPressed = false;
		if (isMenuOpen) {
			backPressed = Input.GetKeyDown (KeyCode.JoystickButton1);
		}
		
		if (Input.GetKeyDown (KeyCode.Escape)) {
			ActiveInputColumn = 0;
			return true;
		}
		if (Input.GetKeyDown (KeyCode.JoystickButton7) || backPressed) {
			ActiveInputColumn = 1;
			return true;
		}
		return false;
	}

	/// <summary>
	/// Clears the static reference only when it points to this object, so destroying a duplicate
	/// leaves the registered instance in place.
	/// </summary>
	void OnDestroy () {
		buttonList = null;
		if (instance == this) {
			instance = null;
		}
	}
}
