/*
 * On-screen button that feeds one command into the static TouchMgr fields while pressed. Direction
 * buttons add a unit step to movement every held frame, Use, Skip and Bug raise their flags, and
 * Target begins, continues and ends telekinesis or mind control on the current target. The pointer
 * handlers set pointerHeld and do the one-off work, while Update repeats the held work and tints
 * Visual buttons. The player is looked up by name in Start, and again in OnEnable if it was not
 * yet found.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class TouchControl : MonoBehaviour, IPointerDownHandler, IPointerUpHandler, IPointerExitHandler, IPointerEnterHandler
{

    public enum ControlType { Visual, Edge }
    protected Image buttonImage = null;
    public enum MoveCommand { Left, Right, Up, Down, Use, Target, Bug, Skip }

    GameObject player;
    private Movement playerMovement;

    //power stuff
    private Telekinesis playerTk;
    private MindControl playerMC;
    private Confusion playerConf;
    private Combustion playerComb;

    /// <summary>
    /// Shown on Use buttons whenever there is no current target.
    /// </summary>
    public GameObject disabledOverlay;

    /// <summary>
    /// Only Visual buttons with a sprite are tinted while held.
    /// </summary>
    public ControlType controlType = ControlType.Visual;
    public MoveCommand moveCommand = MoveCommand.Left;
    bool pointerHeld = false;

    // Use this for initialization
    void Start()
    {

        pointerHeld = false;

        buttonImage = GetComponentInChildren<Image>(true);

        player = GameObject.Find("Lucius");
        // Without the player, Start stops here and the power fields stay null until OnEnable finds
        // it on a later enable.
        if (!player)
        {
            return;
        }
        playerMovement = player.GetComponent<Movement>();
        playerTk = player.GetComponent<Telekinesis>();
        playerMC = player.GetComponent<MindControl>();
        playerConf = player.GetComponent<Confusion>();
        playerComb = player.GetComponent<Combustion>();

    }

    void OnEnable()
    {

        if (!player)
        {
            player = GameObject.Find("Lucius");
            if (player)
            {
                playerMovement = player.GetComponent<Movement>();
                playerTk = player.GetComponent<Telekinesis>();
                playerMC = player.GetComponent<MindControl>();
                playerConf = player.GetComponent<Confusion>();
                playerComb = player.GetComponent<Combustion>();
            }
        }

        pointerHeld = false;

    }

    // Update is called once per frame
    void Update()
    {

        if (pointerHeld)
        {

            switch (moveCommand)
            {
                case MoveCommand.Left:
                    // Adding lets held buttons combine; for example, Left and Up together give
                    // (-1, 1). TouchMgr.Update zeroes movement each frame, so the sum does not
                    // grow from frame to frame.
                    TouchMgr.movement = TouchMgr.movement + new Vector3(-1, 0);
                    break;
                case MoveCommand.Right:
                    TouchMgr.movement = TouchMgr.movement + new Vector3(1, 0);
                    break;
                case MoveCommand.Up:
                    TouchMgr.movement = TouchMgr.movement + new Vector3(0, 1);
                    break;
                case MoveCommand.Down:
                    TouchMgr.movement = TouchMgr.movement + new Vector3(0, -1);
                    break;
                case MoveCommand.Target:
                    GameObject target = TargetingMgr.GetInstance().GetCurrentTarget();
                    // A held Target button keeps any active power following the pointer.
                    if (playerTk.powerActive)
                    {
                        playerTk.Held(Input.mousePosition);
                    }
                    if (playerMC.powerActive)
                    {
                        playerMC.Held(Input.mousePosition);
                    }
                    break;
                case MoveCommand.Skip:
                    // skip is raised on every held frame, unlike use and bug, which are raised
                    // once on press.
                    TouchMgr.skip = true;
                    break;
            }

            if (buttonImage != null)
            {
                if (controlType == ControlType.Visual && buttonImage.sprite != null)
                {
                    buttonImage.color = new Color(1f, 0.5f, 0.5f);
                }
            }


        }
        else
        {
            if (buttonImage != null)
            {
                if (controlType == ControlType.Visual && buttonImage.sprite != null)
                {
                    buttonImage.color = new Color(1f, 1f, 1f);
                }
            }
        }

        // Runs whether or not the button is held, so the overlay tracks the target at all times.
        if (moveCommand == MoveCommand.Use)
        {
            GameObject target = TargetingMgr.GetInstance().GetCurrentTarget();
            if (disabledOverlay)
            {
                disabledOverlay.SetActive( target == null);
            }
        }

    }

    public void OnPointerDown(PointerEventData eventData)
	{
		Debug.Log ("POINTER DOWN");

		pointerHeld = true;

		// Skip buttons also raise use.
		if (moveCommand == MoveCommand.Use || moveCommand == MoveCommand.Skip) {
			TouchMgr.use = true;
		}

		if (moveCommand == MoveCommand.Bug) {
			TouchMgr.bug = true;
		}

        if (moveCommand == MoveCommand.Target)
        {

            GameObject target = TargetingMgr.GetInstance().GetCurrentTarget();

            // With no current target the press is an ordinary use.
            if (target != null && target.GetComponent<Tel_Target_Base>() != null && playerTk.powerActive)
            {
                //character, telekinesing
            }
            else
            {
                //world item
                TouchMgr.use = true;
            }

            // Begins every active power on the target, so both start if both are active.
            if (playerTk.powerActive && target != null)
            {
                playerTk.Begin(target);
            }
            if (playerMC.powerActive && target != null)
            {
                playerMC.Begin(target);
            }

        }

	}
	
	public void OnPointerUp(PointerEventData eventData) {
		pointerHeld = false;

		// Only Target buttons end powers on release.
		if (moveCommand == MoveCommand.Target) {
            if (playerTk.powerActive)
            {
                playerTk.End();
            }
            if (playerMC.powerActive)
            {
                playerMC.End();
            }
        }

	}

	public void OnPointerExit(PointerEventData eventData) {
	}

	public void OnPointerEnter(PointerEventData eventData) {
	}

}
