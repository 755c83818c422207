/*
 * Moves the player in FixedUpdate. Button input plus touchOverride gives a direction; when that is
 * near zero, the direction instead points at the next waypoint from PlayerPathfinder. The
 * direction is applied through Rigidbody2D.MovePosition at walking or tricycle speed, and the
 * distance moved per step feeds Speed, the journal stats and a stuck check. CheckAborts halts all
 * of this during menus, cutscenes, transitions, messages and telekinesis. A path carries a
 * priority mode, an optional callback and, for touches, a marker object, and every way a path ends
 * clears all three.
 */
using UnityEngine;
using System.Collections.Generic;

public class Movement : MonoBehaviour {
    public GameObject CloudFace;
    Telekinesis tk;
	void Start () {
        tk = GetComponent<Telekinesis>();
        // Needs a child named chr_cloudface: if Find returns null this line throws, and
        // FixedUpdate uses CloudFace without a check.
        CloudFace = transform.Find("chr_cloudface").gameObject;

        if (SavingManager.GetInstance())
            SavingManager.GetInstance().OnLoaded += delegate
            {
                pf_path.Clear();
                _curPathfindCallback = null;
                pathfindMode = PathfindMode.None;
            };
	}

    private AnimationSystem _aniSys;
    private AnimationSystem CurAniSys
    {
        get
        {
            if (!_aniSys)
                _aniSys = GetComponentInChildren<AnimationSystem>();
            return _aniSys;

        }
    }

    /// <summary>
    /// Shows the cloud face for one second unless the death animation is playing; FixedUpdate hides
    /// it after _cloudtimer passes or on game over.
    /// </summary>
    public void CloudMovement()
    {
        if(CurAniSys)
        {
            switch(CurAniSys.GetCurrentAnimationName())
            {
                case "death":
                    return;
            }
        }

        CloudFace.SetActive(true);
        _cloudtimer = Time.time + 1.0f;
    }
	
    private float _cloudtimer = 0;
    public Vector3 movVec { get; private set; }
    public Vector3 lastMovementDirection { get; private set; }

    public float Speed { get; private set; }

    void Awake()
    {
        // Set in Awake, so the last Movement to wake wins; OnDestroy clears it only if it is still
        // this one.
        instance = this;
    }

    private static Movement instance = null;
    public static Movement GetInstance()
    {
        return instance;
    }

    protected virtual void OnDestroy()
    {
        if (instance == this)
            instance = null;
    }

    public GameObject tricycleSceneObject = null;
    public bool isUsingTricycle = false;

    /// <summary>
    /// Mounts the tricycle: footsteps become the single tricycle sound, and CancelNext skips the
    /// next footstep call. FindObjectOfType sees only active objects, so an active Tricycle_Item
    /// must exist when none is assigned.
    /// </summary>
    public void StartTricycle()
    {
        FootstepSys fs = GetComponent<FootstepSys>();
        if (fs)
        {
            fs.monoFootstep = true;
            fs.customName = "tricycle";
            fs.CancelNext = true;
        }

        if (!tricycleSceneObject)
        {
            tricycleSceneObject = FindObjectOfType<Tricycle_Item>().gameObject;
        }

        IndependentActivator ia = tricycleSceneObject.GetComponent<IndependentActivator>();
        if (ia)
            ia.isCollected = true;
        tricycleSceneObject.SetActive(false);
        isUsingTricycle = true;

        avatarAnimationMgr aam = GetComponent<avatarAnimationMgr>();
        if (aam)
            aam.AnimateMovement(new Vector2(-1, 0));
    }

    public void StopTricycle()
    {
        FootstepSys fs = GetComponent<FootstepSys>();
        if (fs)
        {
            fs.monoFootstep = false;
            fs.customName = string.Empty;
            fs.CancelNext = true;
        }

        if (!tricycleSceneObject) {
            // FindObjectsOfTypeAll also returns inactive objects, which the tricycle is after
            // StartTricycle hid it; at least one Tricycle_Item must be loaded.
            tricycleSceneObject = Resources.FindObjectsOfTypeAll<Tricycle_Item>()[0].gameObject;
        }


        IndependentActivator ia = tricycleSceneObject.GetComponent<IndependentActivator>();
        if (ia)
            ia.isCollected = false;
        tricycleSceneObject.SetActive(true);
        tricycleSceneObject.transform.position = transform.position;
        isUsingTricycle = false;

        avatarAnimationMgr aam = GetComponent<avatarAnimationMgr>();
        if (aam)
            aam.AnimateMovement(new Vector2(-1, 0));
    }

    public float speed = 3.0f;
    public float tricycleSpeed = 6.0f;

    private float GetOptimalSpeed()
    {
        return isUsingTricycle ? tricycleSpeed : speed;
    }

    private Vector3 oldPos = Vector3.zero;
    /// <summary>
    /// Zero means no previous position: the next FixedUpdate reseeds oldPos, so Speed is 0 for that
    /// step rather than the distance from a stale position.
    /// </summary>
    public void ResetOldPos()
    {
        oldPos = Vector3.zero;
    }

    public delegate void PathFindCompleteCallback();

    public void RoomTransition() {
        // If a path was active, walking goes on in the last direction. keepOnWalking falls by the
        // direction's magnitude times deltaTime, so a unit direction at 0.02 s per step lasts two
        // or three steps. As when input cancels a path, its callback and mode go with it.
        if (pf_path.Count > 0) {
            pf_path.Clear();
            _curPathfindCallback = null;
            pathfindMode = PathfindMode.None;
            // Do not give control immediately
            keepOnWalking = 0.05f;
        }

        if(pathfindingTargetObject)
        {
            Destroy(pathfindingTargetObject);
            pathfindingTargetObject = null;
        }
    }

    public Transform worldRoot = null;
    public Transform pathfindingTargetPF = null;
    GameObject pathfindingTargetObject = null;

    private PathFindCompleteCallback _curPathfindCallback = null;
    public PathfindMode pathfindMode = PathfindMode.None;
    private float _pfGoalDistance = -1f;
    public enum PathfindMode
    {
        None = 0,
        Speech,
        TriggerUse,
        ItemUse,
        Normal,
        Touch
    }
    /// <summary>
    /// Modes rank by enum value. A request below the running mode is ignored, and an equal or
    /// higher one replaces the path, callback and goal distance. For example, with Normal (4)
    /// running, Speech (1) is dropped but Touch (5) wins. Once a path ends the mode is None (0), so
    /// any request is accepted. A goalDistance above 0 replaces the 0.1 arrival radius for the last
    /// waypoint only.
    /// </summary>
    public void SetPathfindDestination(Vector3 pos, PathfindMode mode, PathFindCompleteCallback cb = null, float goalDistance = -1f)
    {
        if ((int)mode < (int)pathfindMode) {
            // Abort change
            Debug.Log("Pathfind destination setter aborted, since higher priority task already in process.");
            return;
        }

        pf_path = PlayerPathfinder.GetInstance().EasyGenPath(transform.position, pos);
        _curPathfindCallback = cb;
        _pfGoalDistance = goalDistance;
        pathfindMode = mode;

        if(pathfindingTargetObject)
        {
            Destroy(pathfindingTargetObject);
            pathfindingTargetObject = null;
        }

        // Only touch targets get a marker, placed at the goal under worldRoot; any previous marker
        // was removed above.
        if (mode == PathfindMode.Touch)
            pathfindingTargetObject = Instantiate(pathfindingTargetPF, pos, Quaternion.identity, worldRoot).gameObject;
    }

    private bool _needRetargetingPass = false;
    /// <summary>
    /// Replaces only the waypoints; mode, callback and goal distance stay. The flag makes the next
    /// completion in FixedUpdate return right after the callback, so a retargeting callback keeps
    /// its path and is called again at the new goal.
    /// </summary>
    public void RetargetPathfinding(Vector3 pos)
    {
        pf_path = PlayerPathfinder.GetInstance().EasyGenPath(transform.position, pos);
        _needRetargetingPass = true;
    }

    List<Vector3> pf_path = new List<Vector3>();

    void OnDrawGizmos()
    {
        Gizmos.color = Color.green;

        for(int i = 0; i < pf_path.Count - 1; i++)
        {
            Gizmos.DrawLine(pf_path[i], pf_path[i + 1]);
        }

        if (pf_path.Count > 0)
            Gizmos.DrawLine(transform.position, pf_path[0]);
    }

    private float keepOnWalking = 0;
    /// <summary>
    /// Counts consecutive path-following steps with almost no movement; the check is at the end of
    /// FixedUpdate.
    /// </summary>
    private int stuckCount = 0;
    private Vector2 lastpos;

    public bool allowed = true;

    /// <summary>
    /// Every condition is checked, and any one of them blocks. tk is read without a check, so the
    /// object needs a Telekinesis component.
    /// </summary>
    private bool CheckAborts()
    {
        bool blocked = false;
	    if (MenuStacking.GetInstance() && MenuStacking.GetInstance().IsMenuOpen(null))
            blocked = true;

        if (CameraFollowing.GetInstance() && CameraFollowing.GetInstance().HasTemporaryTarget)
            blocked = true; // Halt movement during Cutscenes

        if (StaticRoomBinding.GetInstance() && StaticRoomBinding.GetInstance().IsChangeEffectPlaying())
            blocked = true; // Halt movement during transitions

        if (MessageMgr.GetInstance() && MessageMgr.GetInstance().IsFullscreenActive())
            blocked = true; // Block movement during messages

        if (CameraFollowing.GetInstance() && CameraFollowing.GetInstance().TargetAccessor != transform)
            blocked = true; // Block movement during transitions

        if (!allowed)
            blocked = true;

        if (tk.powerActive) // No movement during skill cast
            blocked = true;

        if (InputManager.GetInstance() && InputManager.GetInstance().GetButton("Telekinesis")) // No movement during telekinesis
            blocked = true;

        return blocked;
    }

    void Update()
    {

        // Cleared every frame, so a touch steers only while some other script keeps setting it.
        touchOverride = new Vector3(0f, 0f, 0f);

        if (isUsingTricycle && InputManager.GetInstance().GetButtonDown("Mount") && !CheckAborts()) {
            Invoke("StopTricycle", 0.01f);
        }
    }

    public Vector3 touchOverride;
    void FixedUpdate()
    {
        if (CloudFace.activeSelf && _cloudtimer < Time.time)
        {
            CloudFace.SetActive(false);
        }

        if (CloudFace.activeInHierarchy && GameOverMgr.GetInstance().gameOverTriggered) {
            CloudFace.SetActive(false);
        }

        if (CheckAborts())
        {
            GetComponent<Rigidbody2D>().MovePosition(transform.position);
            movVec = Vector3.zero;
            Speed = 0F;
            return;
        }

        // Grab input
        Vector3 mov = new Vector3(0f, 0f, 0f);
        // Opposite buttons cancel, and diagonals are not normalized: Right plus Up gives (1, 1),
        // length about 1.41, so that step moves about 1.41 times the speed.
        if (InputManager.GetInstance() != null)
        {
            if (InputManager.GetInstance().GetButton("Move Right"))
                mov.x += 1;
            if (InputManager.GetInstance().GetButton("Move Left"))
                mov.x -= 1;
            if (InputManager.GetInstance().GetButton("Move Up"))
                mov.y += 1;
            if (InputManager.GetInstance().GetButton("Move Down"))
                mov.y -= 1;
        }
        // This will be cleared after each frame (only set when the screen is touched)
        mov += touchOverride;

        // keepOnWalking > set by a script to force movement in the current movement direction
        if (keepOnWalking > 0.01f) {
            mov += lastMovementDirection;
            keepOnWalking -= lastMovementDirection.magnitude * Time.deltaTime;
        }

        // Adopt a pathfinding trajectory, when no user input is found

        if (mov.magnitude < 0.01f) {
            if (pf_path.Count > 0) {
                Vector3 pfVec = pf_path[0] - transform.position;
                mov = pfVec.normalized;
                float goalDist = 0.1f;

                // Widens arrival only for the last waypoint: with goalDistance 1.5 and the target
                // 1.2 away, the path ends here and the player stops 1.2 from it.
                if (pf_path.Count == 1 && _pfGoalDistance > 0f)
                    goalDist = _pfGoalDistance;
                
                if (pfVec.magnitude < goalDist) {
                    // Early discard next target, still apply current target vector
                    pf_path.RemoveAt(0);
                }

                // When the path is finished, the callback runs once. If it called
                // RetargetPathfinding, the new path, mode and callback stay, and this step returns
                // without moving. Otherwise the callback, mode and marker are cleared.
                if (pf_path.Count == 0) {
                    pf_path.Clear();
                    if (_curPathfindCallback != null) {
                        _curPathfindCallback();
                        if (_needRetargetingPass) {
                            _needRetargetingPass = false;
                            return;
                        }
                    }
                    _curPathfindCallback = null;
                    pathfindMode = PathfindMode.None;
                    if (pathfindingTargetObject)
                    {
                        Destroy(pathfindingTargetObject);
                        pathfindingTargetObject = null;
                    }
                }
            }
        }
        else if (pf_path.Count > 0) {
            // Cancel out pf, user input overrides it
            pf_path.Clear();
            _curPathfindCallback = null;
            pathfindMode = PathfindMode.None;
            if (pathfindingTargetObject)
            {
                Destroy(pathfindingTargetObject);
                pathfindingTargetObject = null;
            }
        }

        movVec = mov;
        if (mov.magnitude > 0)
            lastMovementDirection = mov;

        // Each step moves the body by movVec times fixedDeltaTime times speed: a unit direction at
        // 0.02 s and speed 3 moves 0.06 units. MovePosition takes effect in the physics step, so
        // Speed below measures the distance covered since the previous FixedUpdate.
        GetComponent<Rigidbody2D>().MovePosition((Vector2)(transform.position + movVec * Time.fixedDeltaTime * GetOptimalSpeed()));
        if(oldPos == Vector3.zero)
            oldPos = transform.position;
        Speed = (transform.position - oldPos).magnitude;
        oldPos = transform.position;

        float unitsPerMeter = 5.0f;

        if(JournalMgr.GetInstance())
        {
            if (isUsingTricycle)
                JournalMgr.GetInstance().stats.IncreaseTravelOnTricycle(Speed * unitsPerMeter);
            else
                JournalMgr.GetInstance().stats.IncreaseTravelOnFoot(Speed * unitsPerMeter);
        }

        if (pf_path.Count > 0)
        {
            // Stuck check
            if (Speed / Time.deltaTime < 0.05)
            {
                // You are stuck!
                stuckCount++;
                Debug.Log("Stuck? " + stuckCount);
            }
            else
            {
                stuckCount = 0;
            }

            // From the fourth through the ninth stuck step, the player jumps halfway to the first
            // waypoint if no pathfindingObstacles lie within 0.1 of it. At ten, or when the
            // waypoint is blocked, the path is abandoned: the count resets, the player is pushed
            // back 2 × deltaTime along the last direction, and the path ends as if reached, with
            // the same callback rules.
            if (stuckCount > 3)
            {
                var ppf = PlayerPathfinder.GetInstance();
                if(!Physics2D.OverlapCircle(pf_path[0], 0.1f, ppf.pathfindingObstacles) && stuckCount < 10)
                    transform.position = (transform.position + pf_path[0]) / 2.0f;
                else
                {
                    // Cancel step, but nudge in opposite position
                    stuckCount = 0;
                    transform.position += (-lastMovementDirection) * Time.deltaTime * 2;

                    pf_path.Clear();
                    if (_curPathfindCallback != null) {
                        _curPathfindCallback();
                        if (_needRetargetingPass) {
                            _needRetargetingPass = false;
                            return;
                        }
                    }
                    _curPathfindCallback = null;
                    pathfindMode = PathfindMode.None;
                    if (pathfindingTargetObject)
                    {
                        Destroy(pathfindingTargetObject);
                        pathfindingTargetObject = null;
                    }
                }
            }
        }
    }
}
