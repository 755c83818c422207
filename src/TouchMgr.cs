/*
 * Central hub for touch input. Areas and buttons write the static movement, use, bug and skip
 * fields during a frame; Update clears them, and LateUpdate copies movement to the player's
 * touchOverride. It also keeps a first-come singleton and pushes drag sensitivity to every listed
 * TouchArea. Each LateUpdate it shows or hides the joypad and edge controls and sets TouchArea
 * modes from the menu settings.
 */
using UnityEngine;

public class TouchMgr : MonoBehaviour {

    /// <summary>
    /// Threshold sets read by VirtualJoystick_v1.SetSensitivity, indexed by sensitivity level.
    /// </summary>
    [System.Serializable]
    public class VJoyPresets
    {
        public float deadzone = 32f;
        public float releaseDistance = 4f;
        public float directionChangeDistance = 32f;
        public float hysteresis = 2f;
    }

    private static TouchMgr _instance = null;
    /// <summary>
    /// Null before the first Awake and after that instance is destroyed.
    /// </summary>
    public static TouchMgr Instance
    {
        get
        {
            return _instance;
        }
    }

    public static Vector3 movement = new Vector3(0, 0, 0);
    public static bool use = false;
    public static bool bug = false;
    public static bool skip = false;
    public GameObject[] visualJoypad;
    public GameObject[] touchArea;
    public GameObject[] edgeArea;
    public VJoyPresets[] presets;

    private static int _dragSensitivity;
    /// <summary>
    /// Static so it can be set with no instance present; Start applies the stored value later.
    /// </summary>
    public static int dragSensitivity
    {
        get
        {
            return _dragSensitivity;
        }
        set
        {
            _dragSensitivity = value;
            if (_instance)
            {
                _instance.SetSensitivity(value);
            }
        }
    }

    private void SetSensitivity(int value)
    {

        // Clamped to the presets range, whereas VirtualJoystick.SetSensitivity acts only on values
        // 0 to 4.
        value = Mathf.Clamp(value, 0, presets.Length - 1);

        Debug.Log("Set Drag Sensitivity to " + value);

        foreach (GameObject touch in _instance.touchArea)
        {

            TouchArea[] areas = touch.GetComponents<TouchArea>();

            foreach (TouchArea area in areas)
            {
                area.vjoy.SetSensitivity(value);
            }

        }

    }

    private void Awake()
    {

        // Later instances neither replace the first nor get destroyed.
        if (!_instance)
        {
            _instance = this;
        }

    }

    private void OnDestroy()
    {

        if (_instance == this)
        {
            _instance = null;
        }

    }

    // Use this for initialization
    private void Start () {
        SetSensitivity(dragSensitivity);
    }
	
	// Update is called once per frame
	private void Update () {
        // Cleared every frame, so each flag lasts only until the next Update.
        movement = new Vector3(0, 0, 0);
        use = false;
        bug = false;
        skip = false;
    }

    public Movement player;

    void LateUpdate()
    {

		player.touchOverride = movement;

        MenuMgr menu = MenuMgr.GetInstance();

        // A missing menu, or a touch object without TouchArea, throws inside this block. The catch
        // silently drops the rest of this frame's toggling; touchOverride has already been set
        // above.
        try
        {

            foreach (GameObject pad in visualJoypad)
            {
                pad.SetActive(menu.visualJoypad);
            }

            foreach (GameObject edge in edgeArea)
            {
                edge.SetActive(menu.edgeMovement);
            }

            foreach (GameObject touch in touchArea)
            {
                TouchArea area = touch.GetComponent<TouchArea>();
                area.allowVirtualJoystick = menu.dragMovement;
                area.allowPathfind = menu.tapMovement;
            }
        } catch (System.NullReferenceException)
        {

        }
    }

}
