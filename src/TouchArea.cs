/*
 * Turns presses and drags on a full-screen input area into player actions. A two-finger pinch
 * scales the camera follower's view size. A press while telekinesis, mind control or combustion is
 * active starts that power on the nearest targetable object. A drag steers the player through the
 * nested joystick, and a plain tap either selects a target or sends the player pathfinding.
 * OnPointerDown picks the mode and sets usingPower; Update feeds held-pointer motion to the active
 * power or to the joystick each frame; OnPointerUp ends powers, handles taps and resets the shared
 * flags. Joystick output goes to the static TouchMgr.movement, not to the player directly.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

public class TouchArea : MonoBehaviour, IPointerDownHandler, IPointerUpHandler, IPointerExitHandler, IPointerEnterHandler
{
    /// <summary>
    /// Found by name in Start. Start and every pointer handler dereference it and its power
    /// components, so that object must exist with all of them before any input arrives.
    /// </summary>
    private GameObject player;
    private Movement playerMovement;

    //power stuff
    private Telekinesis playerTk;
    private MindControl playerMC;
    private Confusion playerConf;
    private Combustion playerComb;

    /// <summary>
    /// Overwritten every LateUpdate by TouchMgr from the menu's tap-movement setting.
    /// </summary>
    public bool allowPathfind = true;

    public CameraFollowing cameraFollower;

    /// <summary>
    /// Overwritten every LateUpdate by TouchMgr from the menu's drag-movement setting.
    /// </summary>
    public bool
        allowVirtualJoystick = false;

    //held state, delta since last update, time held

    private bool pointerHeld = false;
    /// <summary>
    /// Set when a press starts a power, or when a power is active at any point during a hold. While
    /// it is true the joystick gets no input and the release skips all tap handling. It is cleared
    /// only at the end of OnPointerUp.
    /// </summary>
    private bool usingPower = false;

    /// <summary>
    /// Seconds the pointer has been down. Past 0.5 the joystick is switched on even without any
    /// drag.
    /// </summary>
    private float pointerHeldTime = 0f;

    /// <summary>
    /// Pointer position on the previous held frame, in pixels; frameDelta is the change since then.
    /// </summary>
    private Vector3 lastPos = Vector3.zero;
    private Vector3 frameDelta = Vector3.zero;

    /// <summary>
    /// Zero means no pinch is in progress. It is set on the first two-touch frame and reset only by
    /// OnPointerDown and Start, so it stays non-zero after a pinch until the next press. That makes
    /// OnPointerUp ignore the release that ends a pinch.
    /// </summary>
    public float pinchDistanceStart = 0f;
    /// <summary>
    /// View size captured when the pinch began; every later pinch frame scales from this, not from
    /// the current size.
    /// </summary>
    public float pinchZoom = 0f;

    /// <summary>
    /// The joystick in use; TouchMgr pushes drag sensitivity into it.
    /// </summary>
    public VirtualJoystick vjoy;

    /// <summary>
    /// Per-axis state machine joystick. Each axis is either free (Null) or latched in one direction
    /// until the drag runs back far enough the other way. Its thresholds come from the TouchMgr
    /// presets.
    /// </summary>
    [System.Serializable]
    public class VirtualJoystick_v1
    {
        public enum JoyState { Null, Left, Right, Up, Down }

        [Header("Debug Output")]
        public bool on = false;
        public JoyState xState = JoyState.Null;
        public JoyState yState = JoyState.Null;
        /// <summary>
        /// Move distances are pixels of further drag still needed to latch that direction while the
        /// axis is free; reaching zero or below latches it.
        /// </summary>
        public float leftMoveDistance;
        /// <summary>
        /// Release distances are pixels of drag against the latched direction still needed to free
        /// the axis.
        /// </summary>
        public float leftReleaseDistance;
        public float rightReleaseDistance;
        public float rightMoveDistance;
        public float deadzone = 32f;
        public float releaseDistance = 4f;
        public float directionChangeDistance = 32f;
        public float hysteresis = 2f;

        /// <summary>
        /// Added to the other axis's move distances when one axis latches, so a diagonal needs
        /// extra travel.
        /// </summary>
        public float directionSnapStrength;

        public float decay = 1f;

        public float leftMax;
        public float rightMax;

        public float upMoveDistance;
        public float upReleaseDistance;
        public float downReleaseDistance;
        public float downMoveDistance;
        public float upMax;
        public float downMax;

        public void SetSensitivity(int value)
        {

            // Needs TouchMgr.Instance to exist and value to be a valid index into its presets.
            deadzone = TouchMgr.Instance.presets[value].deadzone;
            releaseDistance = TouchMgr.Instance.presets[value].releaseDistance;
            directionChangeDistance = TouchMgr.Instance.presets[value].directionChangeDistance;
            hysteresis = TouchMgr.Instance.presets[value].hysteresis;

        }

        public void Update(Vector3 frameDelta)
        {

            switch (xState)
            {
                case JoyState.Null:

                    // Net drag accumulates: moving right lowers the right budget and raises the
                    // left one. With deadzone 32, a drag of 20 px right and then back left needs
                    // 52 px of leftward travel to latch Left.
                    rightMoveDistance -= frameDelta.x;
                    leftMoveDistance += frameDelta.x;

                    if (rightMoveDistance <= 0)
                    {
                        xState = JoyState.Right;
                        rightMax = rightReleaseDistance = releaseDistance;
                        downMoveDistance += directionSnapStrength;
                        upMoveDistance += directionSnapStrength;
                    }

                    if (leftMoveDistance <= 0)
                    {
                        xState = JoyState.Left;
                        leftMax = leftReleaseDistance = releaseDistance;
                        downMoveDistance += directionSnapStrength;
                        upMoveDistance += directionSnapStrength;
                    }

                    break;

                case JoyState.Left:

                    // Only motion against the latched direction wears down the release budget;
                    // more leftward drag does not restore it.
                    if (frameDelta.x > 0)
                    {
                        leftReleaseDistance -= System.Math.Abs(frameDelta.x);
                    }

                    if (leftReleaseDistance <= 0)
                    {
                        // On release, switching to the opposite direction costs
                        // directionChangeDistance, while resuming the released direction costs
                        // only hysteresis. With the defaults that is 32 px right versus 2 px left.
                        xState = JoyState.Null;
                        rightMax = rightMoveDistance = directionChangeDistance;
                        leftMax = leftMoveDistance = hysteresis;
                    }

                    break;

                case JoyState.Right:

                    if (frameDelta.x < 0)
                    {
                        rightReleaseDistance -= System.Math.Abs(frameDelta.x);
                    }

                    if (rightReleaseDistance <= 0)
                    {
                        xState = JoyState.Null;
                        leftMax = leftMoveDistance = directionChangeDistance;
                        rightMax = rightMoveDistance = hysteresis;
                    }

                    break;

            }

            // Same scheme as the x axis. Screen y grows upwards, so positive deltas drive Up.
            switch (yState)
            {
                case JoyState.Null:

                    upMoveDistance -= frameDelta.y;
                    downMoveDistance += frameDelta.y;

                    if (upMoveDistance <= 0)
                    {
                        yState = JoyState.Up;
                        upMax = upReleaseDistance = releaseDistance;
                        leftMoveDistance += directionSnapStrength;
                        rightMoveDistance += directionSnapStrength;
                    }

                    if (downMoveDistance <= 0)
                    {
                        yState = JoyState.Down;
                        downMax = downReleaseDistance = releaseDistance;
                        leftMoveDistance += directionSnapStrength;
                        rightMoveDistance += directionSnapStrength;
                    }

                    break;

                case JoyState.Down:

                    if (frameDelta.y > 0)
                    {
                        downReleaseDistance -= System.Math.Abs(frameDelta.y);
                    }

                    if (downReleaseDistance <= 0)
                    {
                        yState = JoyState.Null;
                        upMax = upMoveDistance = directionChangeDistance;
                        downMax = downMoveDistance = hysteresis;
                    }

                    break;

                case JoyState.Up:

                    if (frameDelta.y < 0)
                    {
                        upReleaseDistance -= System.Math.Abs(frameDelta.y);
                    }

                    if (upReleaseDistance <= 0)
                    {
                        yState = JoyState.Null;
                        downMax = downMoveDistance = directionChangeDistance;
                        upMax = upMoveDistance = hysteresis;
                    }

                    break;

            }

            // Only latched axes write TouchMgr.movement; a free axis leaves that component as it
            // already was.
            if (xState == JoyState.Left)
            {
                TouchMgr.movement.x = -1;
            }

            if (xState == JoyState.Right)
            {
                TouchMgr.movement.x = 1;
            }

            if (yState == JoyState.Down)
            {
                TouchMgr.movement.y = -1;
            }

            if (yState == JoyState.Up)
            {
                TouchMgr.movement.y = 1;
            }

            // on latches true here and is cleared only by the pointer handlers.
            if (xState != JoyState.Null || yState != JoyState.Null)
            {
                on = true;
            }

        }

        /// <summary>
        /// Starts a gesture with both axes free and every direction needing the full deadzone.
        /// </summary>
        public void OnPointerDown()
        {

            on = false;
            xState = JoyState.Null;
            yState = JoyState.Null;
            leftMoveDistance = deadzone;
            rightMoveDistance = deadzone;
            downMoveDistance = deadzone;
            upMoveDistance = deadzone;

        }
        /// <summary>
        /// Only frees the axes; the move budgets are reset on the next press.
        /// </summary>
        public void OnPointerUp()
        {

            on = false;
            xState = JoyState.Null;
            yState = JoyState.Null;

        }

    }

    /// <summary>
    /// Joystick in use. It sums the last few non-zero frame deltas, and once that sum has exceeded
    /// deadzone it snaps the drag to one of eight unit-step directions, which it writes to
    /// TouchMgr.movement on every call.
    /// </summary>
    [System.Serializable]
    public class VirtualJoystick
    {
        public bool on = false;

        /// <summary>
        /// hysteresis here is the maximum number of remembered deltas, and deadzone is the pixel
        /// length their sum must exceed.
        /// </summary>
        int hysteresis = 10;
        float deadzone = 2f;

        List<Vector2> history = new List<Vector2>();

        public void Update(Vector3 frameDelta)
        {

            // Frames without motion are not recorded, so holding still keeps the last direction
            // instead of letting it decay.
            if (frameDelta.magnitude > 0)
            {
                history.Add(frameDelta);
                // Trims only one entry per added delta. A smaller cap set by SetSensitivity
                // therefore takes full effect only after history is cleared on the next press or
                // release.
                if (history.Count > hysteresis)
                {
                    history.RemoveAt(0);
                }
            }

            // avgHistory holds the sum, not the mean, of the remembered deltas. For example, ten 1
            // px steps right give (10, 0), which is past a deadzone of 2.
            Vector2 avgHistory = new Vector2(0, 0);
            foreach (Vector2 v in history)
            {
                avgHistory += v;
            }

            // Once set, on stays true; this class never clears it, TouchArea.OnPointerDown does.
            if (avgHistory.magnitude > deadzone)
            {
                on = true;
            }

            if (on)
            {

                // Vector2.Angle is unsigned, 0 to 180 from up. The cross product of up with the
                // drag has z equal to minus the drag's x, so z > 0 means a leftward drag and the
                // angle is negated. For example, a sum of (-10, 10) gives 45, negated to -45,
                // which lands in the band above -68 as (-1, 1, 0), up-left.
                float angle = Vector2.Angle(Vector2.up, avgHistory);
                var crossProduct = Vector3.Cross(Vector2.up, avgHistory.normalized);
                if (crossProduct.z > 0)
                {
                    angle = -angle;
                }

                Vector3 direction = new Vector3(0, 0, 0);
                // Sectors are about 45 degrees wide, centred on each of the eight directions, with
                // borders near 22.5, 67.5, 112.5 and 157.5.
                // With no drag recorded (on from a long press alone) the direction stays zero.
                if (avgHistory.magnitude > 0 && Mathf.Abs(angle) < 23f)
                {
                    direction = new Vector3(0, 1, 0);
                }
                else
                {

                    if (angle < 0)
                    {

                        if (angle > -68)
                        {
                            direction = new Vector3(-1, 1, 0);
                        }
                        else if (angle > -113)
                        {
                            direction = new Vector3(-1, 0, 0);
                        }
                        else if (angle > -158)
                        {
                            direction = new Vector3(-1, -1, 0);
                        }
                        else
                        {
                            direction = new Vector3(0, -1, 0);
                        }

                    }
                    else if (angle > 0)
                    {

                        if (angle < 68)
                        {
                            direction = new Vector3(1, 1, 0);
                        }
                        else if (angle < 113)
                        {
                            direction = new Vector3(1, 0, 0);
                        }
                        else if (angle < 158)
                        {
                            direction = new Vector3(1, -1, 0);
                        }
                        else
                        {
                            direction = new Vector3(0, -1, 0);
                        }

                    }

                }

                // Assigns the whole vector, replacing anything already written to movement this
                // frame.
                TouchMgr.movement = direction;

            }

        }

        public void OnPointerDown ()
        {

            history.Clear();

        }
        public void OnPointerUp()
        {

            history.Clear();

        }

        public void SetSensitivity(int value)
        {

            // Values outside 0 to 4 leave the current settings unchanged.
            switch (value)
            {
                case 0: //least sensitive
                    hysteresis = 25;
                    deadzone = 6f;
                    break;
                case 1:
                    hysteresis = 16;
                    deadzone = 4f;
                    break;
                case 2:
                    hysteresis = 10;
                    deadzone = 3f;
                    break;
                case 3:
                    hysteresis = 6;
                    deadzone = 2.5f;
                    break;
                case 4: //most sensitive
                    hysteresis = 2;
                    deadzone = 2f;
                    break;
            }

        }

    }

    // Use this for initialization
    void Start()
    {
        player = GameObject.Find("Lucius");
        playerMovement = player.GetComponent<Movement>();
        playerTk = player.GetComponent<Telekinesis>();
        playerMC = player.GetComponent<MindControl>();
        playerConf = player.GetComponent<Confusion>();
        playerComb = player.GetComponent<Combustion>();
        pinchDistanceStart = 0f;
    }

    void OnEnable()
    {

        // A hold left over from before the area was disabled would otherwise keep feeding powers
        // or the joystick.
        pointerHeld = false;

    }

    // Update is called once per frame
    void Update()
    {

        // Pinch needs exactly two touches and a camera follower; any other touch count falls
        // through to single-pointer handling.
        if (Input.touchCount == 2 && cameraFollower != null)
        {
            Touch touchZero = Input.GetTouch(0);
            Touch touchOne = Input.GetTouch(1);

            if (pinchDistanceStart == 0)
            {
                pinchDistanceStart = (touchZero.position - touchOne.position).magnitude;
                pinchZoom = cameraFollower.viewSize;
                Debug.Log("Pinch Start (" + pinchDistanceStart + " : " + pinchZoom + ")");
            }
            else
            {
                float currentDistance = (touchZero.position - touchOne.position).magnitude;

                // Start distance over current distance: spreading the fingers to twice their
                // distance halves the size. For example, pinchZoom 4 with the distance going from
                // 200 px to 400 px gives 2. The result is kept within 2 to 6.
                float changeRatio = pinchDistanceStart / currentDistance;

                cameraFollower.viewSize = Mathf.Clamp(pinchZoom * changeRatio, 2f, 6f);
            }
        }
        else
        {

            if (pointerHeld)
            {

                pointerHeldTime += Time.deltaTime;
                // Uses the mouse position, which Unity also drives from the first touch on touch
                // devices.
                frameDelta = Input.mousePosition - lastPos;
                lastPos = Input.mousePosition;

                // Powers take priority. Either one being active makes usingPower true for the rest
                // of the hold, even if it was switched on partway through.
                if (playerTk.powerActive)
                {
                    playerTk.Held(Input.mousePosition);
                    usingPower = true;
                }
                if (playerMC.powerActive)
                {
                    playerMC.Held(Input.mousePosition);
                    usingPower = true;
                }

                if (!usingPower)
                {
                    if (allowVirtualJoystick)
                    {

                        // A hold longer than half a second turns the joystick on without any drag;
                        // with nothing recorded, its direction stays zero.
                        if (pointerHeldTime > 0.5f)
                        {
                            vjoy.on = true;
                        }

                        vjoy.Update(frameDelta);

                    }

                }

            }

        }

    }

    /// <summary>
    /// Returns the targetable object whose screen position lies nearest, in pixels, to where the
    /// pointer was pressed, and puts that pixel distance in distance. Each position is lifted by
    /// the object's TargetOffsetter offset, plus 0.35 world units for objects with a Route. With no
    /// targetables it returns null and 9999. Callers treat distances under 30 as hits.
    /// </summary>
    private GameObject getTarget(PointerEventData eventData, out float distance)
    {

        GameObject target;
        TargetingMgr tgtMgr = TargetingMgr.GetInstance();
        List<GameObject> targetables = new List<GameObject>();
        targetables = tgtMgr.targetable;

        string list = targetables.Count + " OBJECTS: ";
        float shortest = 9999f;
        int shortestIndex = -1;

        for (int i = 0; i < targetables.Count; i++)
        {

            GameObject tgt = targetables[i];

            TargetOffsetter offsetter = targetables[i].GetComponent<TargetOffsetter>();
            Vector3 offset = Vector3.zero;
            if (offsetter)
            {
                offset = offsetter.GetCurrentOffset();
            }

            Route route = targetables[i].GetComponent<Route>();
            if (route != null)
            {
                offset += Vector3.up * 0.35f;
            }

            Vector2 screenSpace = Camera.main.WorldToScreenPoint(tgt.transform.position + offset);
            // Measured from the press position, so OnPointerUp also picks its target from where
            // the press began, not from where it ended.
            float dist = (screenSpace - eventData.pointerPressRaycast.screenPosition).magnitude;
            if (dist < shortest)
            {
                shortest = dist;
                shortestIndex = i;
            }

            list += tgt.name + "(" + Camera.main.WorldToScreenPoint(tgt.transform.position) + " (" + dist + ")),    ";

        }

        if (shortestIndex >= 0)
        {
            target = targetables[shortestIndex];
        }
        else
        {
            target = null;
        }
        distance = shortest;

        // On a tricycle, the player is returned instead when a point 0.15 units above it is within
        // 20 px and closer than any targetable. distance still reports the targetable's distance.
        if (playerMovement.isUsingTricycle)
        {
            Vector2 playerPos = Camera.main.WorldToScreenPoint(player.transform.position + new Vector3(0, 0.15f, 0));
            float dist = (playerPos - eventData.pointerPressRaycast.screenPosition).magnitude;

            if (dist < shortest && dist < 20f)
            {
                target = player;
            }

        }

        return target;

    }

    /// <summary>
    /// Handles only the first active power, checked in the order telekinesis, mind control,
    /// combustion. With none active, the press starts a joystick gesture.
    /// </summary>
    public void OnPointerDown(PointerEventData eventData)
	{

        pinchDistanceStart = 0f;

        pointerHeld = true;
        // Held time starts at one frame's delta.
        pointerHeldTime = Time.deltaTime;

        float dist;
        GameObject target = getTarget(eventData, out dist);

        if (playerTk.powerActive)
        {

            usingPower = true;

            // A distance under 30 implies a target was found, since an empty list reports 9999.
            if (dist < 30f)
            {
                playerTk.Begin(target);
            }
            else
            {
                // Otherwise it searches for touch target areas that contain the world point under
                // the press. Begin runs once for each containing area, so overlapping areas
                // produce several Begin calls.
                TelekinesisTouchTargetArea[] allTouchTargetAreas = FindObjectsOfType<TelekinesisTouchTargetArea>();
                foreach (TelekinesisTouchTargetArea area in allTouchTargetAreas)
                {
                    if (area.isInside(Camera.main.ScreenToWorldPoint(eventData.pointerPressRaycast.screenPosition)))
                    {
                        playerTk.Begin(area.target.gameObject);
                    }
                }
            }

        }
        else if (playerMC.powerActive)
        {

            usingPower = true;

            if (dist < 30f)
            {
                playerMC.Begin(target);
            }
            else
            {
                MindControlTouchTargetArea[] allTouchTargetAreas = FindObjectsOfType<MindControlTouchTargetArea>();
                foreach (MindControlTouchTargetArea area in allTouchTargetAreas)
                {
                    if (area.isInside(Camera.main.ScreenToWorldPoint(eventData.pointerPressRaycast.screenPosition)))
                    {
                        playerMC.Begin(area.target);
                    }
                }
            }

        }
        else if (playerComb.powerActive)
        {

            // usingPower stays true until release, so a fireball press never feeds the joystick or
            // triggers tap pathfinding.
            usingPower = true;

            if (dist < 30f)
            {
                TargetingMgr.GetInstance().SetTarget(target);
                playerComb.DoFireball(target.transform.position);
            }
            else
            {
                // An off-target fireball goes to the world point under the press, 0.225 units
                // lower.
                playerComb.DoFireball(Camera.main.ScreenToWorldPoint(eventData.pointerPressRaycast.screenPosition) + new Vector3(0, -0.225f, 0));
            }
        }
        else
        {
            vjoy.on = false;
            // Resetting lastPos makes the first held frame's delta count from this press rather
            // than from the previous gesture.
            lastPos = Input.mousePosition;
            frameDelta = new Vector3(0f, 0f, 0f);
            vjoy.OnPointerDown();
        }

	}

    /// <summary>
    /// Searches growing squares of offsets, nodeSize apart, around targetAt. Radius 0 probes the
    /// point itself and radius 1 a 3 by 3 block, up to radius maxRad - 1, which is a 9 by 9 block
    /// by default. In the first radius that yields any accessible node, it returns the one whose
    /// realPosition is nearest targetAt. It returns null if none is found within the limit.
    /// </summary>
    PlayerPathfinder.Node getClosestAccessibleNode(Vector3 targetAt, int maxRad = 5)
    {

        PlayerPathfinder pathfinder = player.GetComponent<PlayerPathfinder>();

        PlayerPathfinder.Node best = null;
        for (int rad = 0; rad < maxRad; rad++)
        {

            float minDist = 999;
            for (int y = -rad; y <= rad; y++)
            {
                for (int x = -rad; x <= rad; x++)
                {
                    PlayerPathfinder.Node n = pathfinder.TryGetClosestNode(((Vector2)targetAt + new Vector2(x * pathfinder.nodeSize, y * pathfinder.nodeSize)));
                    if (n != null)
                    {
                        float d = (n.realPosition - (Vector2)targetAt).magnitude;
                        if (n.accessible && d < minDist)
                        {
                            minDist = d;
                            best = n;
                        }
                    }
                }
            }

            if (best != null)
            {
                return best;
            }

        }

        return null;

    }

    /// <summary>
    /// Probes for an accessible node in a fixed order and returns the first hit, or null. The order
    /// is: one node right of targetAt, one node left, up from that left point, then one to three
    /// nodes straight below targetAt. The tap point itself is never probed directly.
    /// </summary>
    PlayerPathfinder.Node getNodeAt(Vector3 targetAt)
    {

        Vector3 target = targetAt;

        PlayerPathfinder pathfinder = player.GetComponent<PlayerPathfinder>();
        PlayerPathfinder.Node node = null;

        target = targetAt + new Vector3(pathfinder.nodeSize, 0, 0);
        node = pathfinder.TryGetClosestNode(target);
        if (node != null && node.accessible)
        {
            return node;
        }

        target = targetAt + new Vector3(-pathfinder.nodeSize, 0, 0);
        node = pathfinder.TryGetClosestNode(target);
        if (node != null && node.accessible)
        {
            return node;
        }

        // target still holds the left-shifted point, so this scan climbs the column one node to
        // the left. Its first probe repeats the left check, and it reaches three nodes up.
        for (int i = 0; i < 4; i++)
        {
            node = pathfinder.TryGetClosestNode(target);
            if (node != null && node.accessible)
            {
                return node;
            }
            if (i < 3)
            {
                target = target + new Vector3(0, pathfinder.nodeSize, 0);
            }
            else
            {
                target = target + new Vector3(0, 0.15f, 0);
            }
        }

        // The downward scan restarts from targetAt itself.
        target = targetAt + new Vector3(0, -pathfinder.nodeSize, 0);

        for (int i = 0; i < 3; i++)
        {
            node = pathfinder.TryGetClosestNode(target);
            if (node != null && node.accessible)
            {
                return node;
            }
            target = target + new Vector3(0, -pathfinder.nodeSize, 0);
        }

        return null;

    }

    /// <summary>
    /// Ends any active power. A release that neither used a power nor followed a pinch is then
    /// treated as a tap: pick a new target and walk to it, or walk to the tapped point. The
    /// joystick and usingPower are reset at the end in every case.
    /// </summary>
    public void OnPointerUp(PointerEventData eventData)
	{

        bool foundTargetToChange = false;

        float dist;
        GameObject closest = getTarget(eventData, out dist);

        pointerHeld = false;
        pointerHeldTime = 0f;

        if (playerTk.powerActive)
        {
            playerTk.End();
        }

        if (playerMC.powerActive)
        {
            playerMC.End();
        }

        if (!usingPower && pinchDistanceStart == 0)
        {

            // Tapping near the player on a tricycle dismounts it and does not count as a target
            // tap. Pathfinding to the tapped point still follows if it is allowed.
            if (closest == player)
            {
                if (playerMovement.isUsingTricycle)
                {
                    playerMovement.StopTricycle();
                }
                closest = null;
            }

            if (closest != null)
            {
                Debug.Log("Closest: " + closest.name + " D: " + dist);
                GameObject currentTarget = TargetingMgr.GetInstance().GetCurrentTarget();
                // Tapping the current target, or anything 30 px or farther away, leaves
                // foundTargetToChange false, so the tap walks to the tapped point instead.
                if (closest != currentTarget && dist < 30f)
                {
                    TargetingMgr.GetInstance().SetTarget(closest);
                    foundTargetToChange = true;
                }
            }

            // vjoy.on means the gesture was a drag or a long hold, so it never triggers
            // pathfinding.
            if (!vjoy.on && allowPathfind)
            {
                if (foundTargetToChange)
                {

                    bool characterComponent = closest.GetComponent<Tel_Target_Base>() != null;
                    TargetingItem targetingItem = closest.GetComponentInChildren<TargetingItem>();
                    NpcAnimationMgr npcMgr = closest.GetComponentInChildren<NpcAnimationMgr>();
                    World_Item worldItem = closest.GetComponentInChildren<World_Item>();

                    Vector3 target;
                    bool callRetarget = true;
                    // Items can name their own pathfinding position. Items without one, world
                    // items and NPCs use the nearest accessible node around the object, falling
                    // back to the object's own position.
                    if (targetingItem)
                    {
                        if (targetingItem.useDifferentPositionForPathfinding)
                        {
                            target = targetingItem.pathfindingTargetPosition;
                        }
                        else
                        {
                            PlayerPathfinder.Node node = getClosestAccessibleNode(closest.transform.position);
                            if (node != null)
                            {
                                target = node.realPosition;
                            }
                            else
                            {
                                target = closest.transform.position;
                            }
                        }
                    }
                    else if (worldItem || npcMgr)
                    {

                        PlayerPathfinder.Node node = getClosestAccessibleNode(closest.transform.position);
                        if (node != null)
                        {
                            target = node.realPosition;
                        }
                        else
                        {
                            target = closest.transform.position;
                        }

                    }
                    else
                    {
                        // Any other target is walked to at its own position, with no retarget
                        // callback.
                        target = closest.transform.position;
                        callRetarget = false;
                    }

                    if (callRetarget)
                    {
                        // The callback handed to Movement starts retarget for the tapped object.
                        playerMovement.SetPathfindDestination(target, Movement.PathfindMode.Touch, () => {
                            StartCoroutine(retarget(closest));
                        }, -1f);
                    }
                    else
                    {
                        playerMovement.SetPathfindDestination(target, Movement.PathfindMode.Touch, null, -1f);
                    }
                }
                else
                {

                    Debug.Log("Pathfind to coordinates");

                    // The world point under the press, 0.15 units lower, is snapped to a node by
                    // getNodeAt. If no node is found, the player does not move.
                    Vector3 target = Camera.main.ScreenToWorldPoint(eventData.pointerPressRaycast.screenPosition) + new Vector3(0, -0.15f, 0);
                    PlayerPathfinder.Node n = getNodeAt(target);
                    if (n != null && n.accessible)
                    {
                        playerMovement.SetPathfindDestination(n.realPosition, Movement.PathfindMode.Touch, null, -1f);
                    }

                }

            }

        }

        vjoy.OnPointerUp();
        usingPower = false;

	}

    /// <summary>
    /// Sets the target immediately, again on the next frame and again after 0.1 s, then raises
    /// TouchMgr.use. TouchMgr.Update clears that flag every frame, so it acts as a one-frame use
    /// request.
    /// </summary>
    public System.Collections.IEnumerator retarget (GameObject target)
    {

        TargetingMgr.GetInstance().SetTarget(target);
        yield return null;
        TargetingMgr.GetInstance().SetTarget(target);
        yield return new WaitForSeconds(0.1f);
        TargetingMgr.GetInstance().SetTarget(target);
        TouchMgr.use = true;
    }

    public void OnPointerExit(PointerEventData eventData) {
	}

	public void OnPointerEnter(PointerEventData eventData) {
	}

}
