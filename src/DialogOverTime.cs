/*
 * Feeds an NPC's dialog lines one by one to DialogMgr and reports when they are done. Update
 * pauses for menus and loads initialDialog on first run, unless Arm already set hasInited. It then
 * shows the current line through ShowLine once nextLineTime has passed, or, for interrupting
 * lines, once this object's dialog has closed. After the last line it fires fireTriggerAfterEnd,
 * the one-shot CustomTrigger and the one-shot OnLineEnd event. ShowLine can also point the camera
 * at the speaker, and Update releases that hold when the dialog closes.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public class DialogOverTime : MonoBehaviour {
	public delegate void OnLineEndDel();
	public event OnLineEndDel OnLineEnd;
	public string charName;
	[LocalizationField]
	public string localizedCharName;
	public DialogMgr.CharacterName charAvatar;
	public string[] lines;
	[LocalizationField]
	public string[] initialDialog;
	public Vector2 offset;
	public GameObject fireTriggerAfterEnd;
	public bool disableObjectAfterEnd=true;
	public bool useThoughtBubble;
	public bool useWorldPosition=true;
	public bool refocusCameraOnSpeech=true;
	public enum DisableAction{SpeakWhenNotVisible, PauseWhenNotVisible, StopWhenNotVisible}
	public DisableAction npcDisableAction=DisableAction.SpeakWhenNotVisible;
	public int currentLine=0;
	[System.NonSerialized]
	public float nextLineTime=0;
	public Texture2D speechBubble;
	public bool showInGameSpeechIcon=true;
	public bool allowDuringMenus=false;
	public bool allowNPCtoLockCamera=true;
	bool isInterrupting=false;
	[System.NonSerialized]
	public bool hasInited=false;
	bool prepTrig=false;

	public string CharacterName
	{
		get
		{
			if (localizedCharName.Length>0)
				return LocalizationSys.GetWithKey(localizedCharName);
			else
				return charName;
		}
	}

	public GameObject CustomTrigger
	{	get; set; }

	public bool IsSpeaking()
	{
		// Counts as speaking while DialogMgr still shows a bubble for this object, even after
		// every line has been queued.
		if (DialogMgr.GetInstance().GetIsDialogOpen(this.gameObject))
			return true;
		else
			return currentLine<lines.Length;
	}

	float GetLineDuration(){ return GetLineDuration(currentLine); }
	float GetLineDuration(int ind)
	{
		// Out-of-range indices, including the one just past the last line, give 0 seconds.
		if (lines.Length<=ind)
			return 0;
		return DialogMgr.GetDialogDurationFromID(lines[ind],0);
	}

	public float GetTotalDuration()
	{
		float dur = 0;
		for (int i=0; i<lines.Length; i++){
			dur += GetLineDuration(i);
		}
		return dur;
	}

	void ShowLine(){
		string lineText = string.Empty;
		if (CharacterName!=string.Empty)
			lineText = CharacterName+": ";
		// Lines are queued only when both JournalMgr and DialogMgr exist. Otherwise ShowLine shows
		// nothing, but Update still advances the counter.
		if (JournalMgr.GetInstance() && lines.Length>0){
			if (DialogMgr.GetInstance()){
				//keep track of all text for journalspeak
				string speakerText = lineText;
				string lineLocText = lines[currentLine];
				string questID = string.Empty;
				JournalMgr.GetInstance().RegisterLine(speakerText, lineLocText, questID);
				
				GameObject bubbleTarget = this.gameObject;
				BumpSpeak bumpSpeak = GetComponent<BumpSpeak>();
				if (bumpSpeak && bumpSpeak.overrideBubbleParent)
					bubbleTarget = bumpSpeak.overrideBubbleParent.gameObject;
				
				DialogMgr.DialogData data = new DialogMgr.DialogData(
									charAvatar, speakerText, lineLocText, questID, 
									showInGameSpeechIcon ? bubbleTarget : null, allowDuringMenus);
				if (isInterrupting)
					data.isIndefinite = true;
				
				DialogMgr.GetInstance().AddToQueue(data, useThoughtBubble);
				//in normal queued mode, it doesn't matter when nextLineTime is because it's only looked
				//at for interrupting dialogue.
				nextLineTime = Time.time + data.GetDuration(true);
				
				// Interrupting lines never time out, so Update waits for the dialog to close
				// instead.
				if (isInterrupting)
					nextLineTime = Mathf.Infinity;
			}

			//Make the camera focus on the object doing the dialog as long as its not too close to the player.
			if (DialogMgr.GetInstance().GetIsDialogOpen(this.gameObject) && !CameraFollowing.GetInstance().HasTemporaryTarget && allowNPCtoLockCamera)
			{
				float distanceFromPlayer = (Movement.GetInstance().transform.position - transform.position).magnitude;
				// The camera is taken only when the speaker is at least
				// dialogFreezeCancelDistanceThreshold from the player, or the line interrupts.
				// _hasCamHook records the hold so Update can release it.
				if (distanceFromPlayer >= DialogMgr.dialogFreezeCancelDistanceThreshold || isInterrupting)
				{
					CameraFollowing.GetInstance().SetTargetFor(this.transform, 60);
					_hasCamHook = true;
				}
			}
		}
	}

	public void Clear()
	{
		// No lines and currentLine 0 keep the end branch in Update quiet, because that branch
		// needs currentLine above 0.
		lines = new string[0];
		currentLine = 0;
	}

	public void Arm(string line, bool interrupt=false){
		Arm(new string[]{line}, interrupt);
	}

	public void Arm(string[] newLines, bool interrupt=false)
	{
		gameObject.SetActive(true);
		lines = newLines;
		currentLine=0;
		// -1 lets the first line show on the next Update, and first-run setup is skipped so that
		// it does not replace the armed lines or their start.
		nextLineTime = -1;
		hasInited = true;
        isInterrupting = interrupt;
		// Any CustomTrigger must be set after Arm, since arming clears it.
		CustomTrigger = null;
	}

	void Update()
	{
		// Journal and inventory menus always pause dialog, even when allowDuringMenus is set.
		if (MenuStacking.GetInstance().IsMenuOpen(MenuStacking.MenuMask.Journal | MenuStacking.MenuMask.Inventory))
			return;
		
		if (!allowDuringMenus && MenuStacking.GetInstance().IsMenuOpen())
			return;

		if (refocusCameraOnSpeech && DialogMgr.GetInstance() && !MenuStacking.GetInstance().IsMenuOpen(MenuStacking.MenuMask.FMV))
		{
			//Focus to temporary was called from here so let's release the focus.
			if( _hasCamHook && !DialogMgr.GetInstance().GetIsDialogOpen(this.gameObject))
			{
				CameraFollowing.GetInstance().ResetTemporaryTarget();
				_hasCamHook = false;
			}
		}
		if (!hasInited)
		{
			// An empty initialDialog keeps whatever lines were serialized. Otherwise they are
			// replaced by a copy of initialDialog.
			if (initialDialog.Length>0)
			{
				List<string> lns = new List<string>();
				for (int i=0; i<initialDialog.Length; i++){
					lns.Add(initialDialog[i]);
				}
				lines = lns.ToArray();
			}
			
			// The first line waits its own duration before showing, so a 3 second line first
			// appears 3 seconds after the first Update.
			nextLineTime = Time.time + GetLineDuration();
			currentLine = 0;
			hasInited = true;
		}
		
		// Visibility comes from a Route on this object, and without one this setting has no
		// effect. Pause skips the whole frame, while Stop jumps to the end so the end-of-dialog
		// triggers can still fire.
		if (npcDisableAction!=DisableAction.SpeakWhenNotVisible){
			if (!_rt)
				_rt = GetComponent<Route>();
			if (_rt){
				if (!_rt.GetVisible() || MessageMgr.GetInstance().msgHostFullscreen.gameObject.activeSelf){
					if (npcDisableAction==DisableAction.PauseWhenNotVisible)
						return;
					else if (npcDisableAction==DisableAction.StopWhenNotVisible)
						currentLine = lines.Length;
				}
			}
		}
		
		bool canHandleFMV = true;
		// While the current dialog allows menus, full-motion video and the main menu no longer
		// block progress.
		if (DialogMgr.GetInstance() && DialogMgr.GetInstance().curData!=null
		&& DialogMgr.GetInstance().curData.allowMenus)
		{
			canHandleFMV = false;
		}
		
		if (canHandleFMV && MenuStacking.GetInstance().IsMenuOpen(MenuStacking.MenuMask.FMV|MenuStacking.MenuMask.MainMenu))
			return;
		
		
		
		var advanceLine = Time.time > nextLineTime;
		if (isInterrupting)
			advanceLine = !DialogMgr.GetInstance().GetIsDialogOpen(this.gameObject);

		if (advanceLine && currentLine<lines.Length){
			ShowLine();
			currentLine++;
			// prepTrig makes the end branch run once per batch of lines.
			prepTrig = true;
		}
		else if (prepTrig && advanceLine && currentLine>=lines.Length && currentLine>0){
			if (fireTriggerAfterEnd)
				TriggerHandler.FireTrigger( fireTriggerAfterEnd, "OnTrigger" );
			if (CustomTrigger){
				TriggerHandler.FireTrigger( CustomTrigger, "OnTrigger" );
				CustomTrigger = null;
			}
			
			if (OnLineEnd!=null){
				OnLineEnd();
				OnLineEnd = null;
			}
			
			prepTrig = false;
		}
	}
	

	
	private Route _rt;
	/// <summary>
	/// True while this component holds a temporary camera target that it must release.
	/// </summary>
	private bool _hasCamHook = false;
}
