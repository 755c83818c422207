/*
 * Runs the in-game journal as a singleton MonoBehaviour. It keeps per-chapter hint pages, a set of
 * chores that share one progress counter, a short history of spoken lines and a block of play
 * statistics, and it turns all of these into the journal UI. Gameplay code pushes changes in
 * through AdvanceJournal, SetJournal, StartChore, IncrementChoreProgress and RegisterLine, and
 * these raise a notification icon. The icon's target decides whether the next open jumps to the
 * current chapter's page and animates newly visible hints. Update polls input to open and close
 * the journal, copies isOpen onto the UI, counts play minutes and saves statistics every ten
 * seconds. Statistics persists its counters through the achievement local storage and advances
 * achievements when counters pass thresholds.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System;
using System.Collections.Generic;

/// <summary>
/// Overrides CloseMenu and IsMenuOpen from Menu_Base, so the journal reports its open state through
/// the same calls as other menus.
/// </summary>
public class JournalMgr : Menu_Base
{
	private bool[] choreUnread;
	/// <summary>
	/// Holds a localization key, not display text. openJournal resolves it through LocalizationSys
	/// each time the journal opens, and currentDate below is handled the same way.
	/// </summary>
	public string currentMission;
	public string currentDate;

	/// <summary>
	/// Set by OpenJournalNotification. KillPage makes the next open jump to the current chapter's
	/// page and highlight its new hints. MainPage only shows the icon. CloseJournalNotification
	/// puts it back to None.
	/// </summary>
	private NotificationLinkTarget notificationLinkTarget;
	private bool notificationIsVisible;

	/// <summary>
	/// Indexed by chapter number. The same index selects the tab in hook.killPageLinks and the slot
	/// in the statistics arrays.
	/// </summary>
	public KillPage[] killPages;
	public Chore[] chores;
	/// <summary>
	/// Raw progress summed over all chores. Each full 100 unlocks one item, up to three items at
	/// 300. getCurrentChorePercentage and choreUnlockCount derive their values from this field.
	/// </summary>
	public int choreProgress = 0;
	/// <summary>
	/// Set by TargetChoreItem and read by ChoreTargetBlink and ResetTarget while the five-second
	/// item showcase runs. _oldTargetFloor keeps the floor to return to afterwards.
	/// </summary>
	private Transform _choreTargetObj;
	private string _oldTargetFloor;
	public Statistics stats;

	private static JournalMgr instance;

	/// <summary>
	/// Accumulates frame time up to 60 seconds so that Update can add one played minute to the
	/// statistics.
	/// </summary>
	private float secondTimer;
	/// <summary>
	/// Counts down to the next statistics save. It starts at zero, so the first Update saves at
	/// once and then resets it to statSaveInterval.
	/// </summary>
	private float timeToSaveStats;
	/// <summary>
	/// While false, Update forces the journal closed and hides the journal and map buttons on every
	/// frame.
	/// </summary>
	public bool allowed = true;

	public uiHook hook = new uiHook();

	[Serializable]
	public class uiHook
	{
		public GameObject journalUI;
		public GameObject mainPage;
		public GameObject killPage;

		public Text oldLines;
		/// <summary>
		/// Localized lines with placeholders. openJournal fills chapterIndex with the chapter
		/// number and behaviorPercent with the chore percentage.
		/// </summary>
		public uiLocLine chapterIndex;
		public uiLocLine behaviorPercent;

		public Text date;
		public Text chapterName;
		public Text[] killHints;

		public Button[] killPageLinks; // all the buttons that open the killPages
		public Text[] choreTexts;
		public Image[] choreCompleteIcons;
		public Text riddleText;
		public Text behStatus;
		public Text behPcent;
		public Image notificationIcon;
		public Button killPageCloseBtn;
		public Selectable speechLogObject;
		public Button journalOpenButton;
		public Button mapOpenButton;

	}

	/// <summary>
	/// Stores the localization key rather than the resolved text, so ToString localizes again on
	/// each call and the history follows the current language.
	/// </summary>
	public class JournalHistoryElement
	{
		public string prefix;
		public string id;
		public string suffix;

		public JournalHistoryElement(string prefix, string id, string suffix)
		{
			this.prefix = prefix;
			this.id = id;
			this.suffix = suffix;
		}

		public override string ToString()
		{
			return this.prefix + LocalizationSys.GetWithKey(this.id) + this.suffix;
		}
	}

	/// <summary>
	/// Ordered oldest first. RegisterLine trims entries from the front, and UpdateLinesHistoryUI
	/// prints the list in reverse order.
	/// </summary>
	public List<JournalHistoryElement> linesHistory = new List<JournalHistoryElement>();
	/// <summary>
	/// The inspector value is overwritten with 20 in Start.
	/// </summary>
	public int maxLinesRemembered = 10;

	public int currentChapter = 1;
	/// <summary>
	/// Index of the last hint on the current chapter's page that counts as seen. openJournal
	/// highlights every visible hint after this index and then moves it to hintsVisible - 1.
	/// </summary>
	private int lastReadElementIndex = -1;

	private enum NotificationLinkTarget
	{
		None,
		MainPage,
		KillPage
	}

	/// <summary>
	/// A value of -1 shows the main page. Zero or more shows the kill page with that index.
	/// </summary>
	public int currentPage = -1;

	private float statSaveInterval = 10f;

	public override void CloseMenu()
	{
		this.isOpen = false;
		CloseJournalNotification();
	}

	public override bool IsMenuOpen()
	{
		// If the UI object exists but is inactive, this returns false even while isOpen is true.
		// That happens between setting isOpen and the next Update, which activates journalUI.
		if(hook.journalUI && !hook.journalUI.activeSelf) return false;
		return isOpen;
	}

	public bool isOpen 
	{ get; set; }

	void Start()
	{
		// Fixes the history length at 20 whatever value the scene holds.
		maxLinesRemembered = 20;
		hook.oldLines.text = string.Empty;
		// Sizes the read flags to the actual page count before LoadStats runs, because LoadStats
		// reads one stored entry for each element of this array.
		stats.finishedJournalPage = new bool[killPages.Length];
		stats.LoadStats();
		UpdateLinesHistoryUI();
		CloseJournalNotification();

		// Marks every hint visible at start as already read. For example, hintsVisible 3 gives
		// index 2, so only later hints are highlighted. The guard skips the step when
		// currentChapter is past the last page.
		if(currentChapter < killPages.Length)
			this.lastReadElementIndex = killPages[currentChapter].hintsVisible - 1;

		if(SavingManager.GetInstance())
		{
			// Runs FixNewNotificationsPostLoad again after each save load, so progress restored
			// from a save does not show up as new.
			SavingManager.GetInstance().OnLoaded += this.FixNewNotificationsPostLoad;
		}
	}

	/// <summary>
	/// Treats everything a load restored as already seen. It closes the icon, marks the current
	/// hints read, marks started chores read and finished chores' ticks read. Unstarted or
	/// unfinished chores are set to Unread so they highlight when they later start or finish. Awake
	/// also calls it after a short delay.
	/// </summary>
	private void FixNewNotificationsPostLoad()
	{
		CloseJournalNotification();

		if(currentChapter < killPages.Length)
			this.lastReadElementIndex = killPages[currentChapter].hintsVisible - 1;
			
		for(int i = 0; i < chores.Length; i++)
		{
			if(chores[i].started)
			{
				chores[i].isUnread = Chore.ReadState.Read;
			}
			else
			{
				chores[i].isUnread = Chore.ReadState.Unread;
			}

			if(chores[i].finished)
			{
				chores[i].isFinishedRead = Chore.ReadState.Read;
			}
			else
			{
				chores[i].isFinishedRead = Chore.ReadState.Unread;
			}
		}
	}

	private void OpenJournalNotification(NotificationLinkTarget page)
	{
		// The sound plays only when the icon is currently hidden, so repeated notifications while
		// it is showing stay silent.
		if(!this.hook.notificationIcon.gameObject.activeSelf && AudioMgr.GetInstance())
		{
			AudioMgr.GetInstance().PlaySound("notification", false);
		}
		
		this.hook.notificationIcon.gameObject.SetActive(true);

		this.notificationLinkTarget = page;
		this.notificationIsVisible = true;
	}
	
	private void CloseJournalNotification()
	{
		// When no icon is assigned, the target and visibility fields are left unchanged as well.
		if(this.hook.notificationIcon)
		{
			this.hook.notificationIcon.gameObject.SetActive(false);
			this.notificationLinkTarget = NotificationLinkTarget.None;
			this.notificationIsVisible = false;
		}
	}

	/// <summary>
	/// Hides the icon while message popups are visible and shows it again once they are gone.
	/// notificationIsVisible itself stays true, so the notification is only hidden from view, not
	/// closed.
	/// </summary>
	private void CheckTempNotificationVisibility()
	{
		// if new popup appeared but we were looking at the tile, hide the tile thing
		if(this.notificationIsVisible)
		{
			this.hook.notificationIcon.gameObject.SetActive(!MessagePanelMgr.GetInstance().MessagesVisible());
		}
	}

	public void SetCurrentPage(int page)
	{
		this.currentPage = page;
		// Shows exactly one of the two pages: the main page for negative values and the kill page
		// otherwise.
		hook.mainPage.SetActive(this.currentPage < 0);
		hook.killPage.SetActive(this.currentPage >= 0);

		SetupTabsNavigation(this.currentPage < 0);

		if(this.currentPage >= 0) // opening a kill or chore page
		{
			for(int i = 0; i < hook.killHints.Length; i++)
			{
				// Fills a hint slot only when that hint both exists and is unlocked, and clears
				// every other slot. For example, 5 hints with hintsVisible 3 fill slots 0 to 2 and
				// empty slots 3 onward.
				hook.killHints[i].text = i < killPages[this.currentPage].hints.Length && i < killPages[this.currentPage].hintsVisible ? LocalizationSys.GetWithKey(killPages[this.currentPage].hints[i]) : string.Empty;
				
				
				// openJournal may have added a highlighter to this text on an earlier open, so any
				// such component is reset before the page is reused.
				JournalEntryHighlighter jh = hook.killHints[i].GetComponent<JournalEntryHighlighter>();
				if(jh)
				{
					jh.Reset();
				}
			}

			// The page counts as finished once every hint is visible. The comparison is >= because
			// AdvanceJournal lets hintsVisible exceed the hint count.
			if(killPages[this.currentPage].hints.Length <= killPages[this.currentPage].hintsVisible)
			{
				this.stats.SetPageAsRead(this.currentPage);
			}

			// The read count only grows, because SetChapterReadCount keeps the maximum it has seen
			// for each chapter.
			this.stats.SetChapterReadCount(this.currentPage, killPages[this.currentPage].hintsVisible);

			if(hook.killPageCloseBtn) hook.killPageCloseBtn.Select();
		}
		else
		{
			// Back on the main page, focus goes to the first chapter tab so a controller has a
			// selection. The EventSystem is looked up by a scene search on each call.
			GameObject.FindObjectOfType<EventSystem>().SetSelectedGameObject(hook.killPageLinks[0].gameObject);
		}
	}

	/// <summary>
	/// Linear search by exact name. It returns the first match, or null when no chore has that
	/// name.
	/// </summary>
	public Chore GetChoreByName(string choreName)
	{
		for(int i = 0; i < chores.Length; i++)
		{
			if(chores[i].choreName == choreName)
			{
				return chores[i];
			}
		}

		return null;
	}

	public void StartChore(int curChore)
	{
		// The notification is raised only on the first start. Starting a chore again only sets the
		// flag.
		if(!this.chores[curChore].started)
		{
			this.OpenJournalNotification(NotificationLinkTarget.MainPage);
		}
		this.chores[curChore].started = true;
	}

	public void IncrementChoreProgress(int incr)
	{
		// Takes the percentage within the current 100 block before adding, so the check below can
		// detect a block boundary being crossed.
		int before = this.getCurrentChorePercentage;

		this.choreProgress += incr;

		// This is checked on every increment once progress reaches 300, not only on the increment
		// that crosses it.
		if(this.choreProgress >= 300)
		{
			if(AchievementsMgr.GetInstance()) AchievementsMgr.GetInstance().AdvanceAchievement("Mommy's little helper");
		}

		// True only when this increment crosses a 100 boundary. For example, progress 180 gives
		// before 80; adding 50 makes 130 ≥ 100, so progress 230 unlocks the 200 tier. Once
		// progress is at 300 or more, before is 100 and nothing triggers. An increment that
		// crosses two boundaries still triggers only one retarget.
		if(before + incr >= 100 && before < 100)
		{
			// retarget charcter
			if(MessageMgr.GetInstance()) MessageMgr.GetInstance().AddMessage(new MessageMgr.Message(LocalizationSys.GetWithKey("ID2338"), MessageMgr.MessageType.System));

			// Picks the item for the highest tier reached. Resources.FindObjectsOfTypeAll also
			// returns inactive objects, so an item that is switched off can still be found. If no
			// item of that type exists, there is no showcase.
			Transform t = null;
			if(this.choreProgress >= 300)
			{
				Tricycle_Item[] items = Resources.FindObjectsOfTypeAll<Tricycle_Item>();
				if(items.Length > 0) t = items[0].transform;
			}
			else if(this.choreProgress >= 200)
			{
				Musicbox_Item[] items = Resources.FindObjectsOfTypeAll<Musicbox_Item>();
				if(items.Length > 0) t = items[0].transform;
			}
			else if(this.choreProgress >= 100)
			{
				Ouija_Item[] items = Resources.FindObjectsOfTypeAll<Ouija_Item>();
				if(items.Length > 0) t = items[0].transform;
			}

			if(t)
			{
				Debug.Log("Unlocking chore item retarget object: " + t);
				TargetChoreItem(t);
				// The camera stays on the item for 5 s while its sprite toggles every 0.2 s.
				// ResetTarget ends the showcase and cancels the blinking.
				float time = 5f;
				float blinkInterval = 0.2f;
				this.Invoke("ResetTarget", time);
				this.InvokeRepeating("ChoreTargetBlink", blinkInterval, blinkInterval);
			}
		}
	}

	public bool IsChoreShowcaseOn()
	{
		// True while the delayed ResetTarget call is pending, which is the same five-second
		// showcase window.
		return this.IsInvoking("ResetTarget");
	}

	private void TargetChoreItem(Transform target)
	{
		// The current floor must be saved before ChangeFloor replaces it, because ResetTarget
		// returns to this saved value.
		_oldTargetFloor = StaticRoomBinding.GetInstance().CurrentFloor;
		StaticRoomBinding.GetInstance().activateByObject = target;

		CameraFollowing.GetInstance().TargetAccessor = target;
		StaticRoomBinding.GetInstance().ChangeFloor("Floor3", true, false);
		_choreTargetObj = target;
		// Hides the player's sprite during the showcase. ResetTarget enables it again.
		Movement.GetInstance().GetComponentInChildren<SpriteRenderer>().enabled = false;
	}

	private void ResetTarget()
	{
		// Only a non-empty saved floor restores the room binding, the camera and the floor to the
		// player. Without one, only the sprites and the blinking are reset.
		if(_oldTargetFloor != null && _oldTargetFloor.Length > 0)
		{
			StaticRoomBinding.GetInstance().activateByObject = Movement.GetInstance().transform;
			CameraFollowing.GetInstance().TargetAccessor = Movement.GetInstance().transform;
			StaticRoomBinding.GetInstance().ChangeFloor(_oldTargetFloor, true, false);
		}

		if(_choreTargetObj)
		{
			SpriteRenderer sr = _choreTargetObj.GetComponent<SpriteRenderer>();
			// Blinking may have left the item hidden, so its sprite is switched back on.
			if(sr) sr.enabled = true;
		}
		Movement.GetInstance().GetComponentInChildren<SpriteRenderer>().enabled = true;

		this.CancelInvoke("ChoreTargetBlink");
	}

	private void ChoreTargetBlink()
	{
		if(_choreTargetObj)
		{
			SpriteRenderer sr = _choreTargetObj.GetComponent<SpriteRenderer>();
			if(sr) sr.enabled = !sr.enabled;
		}
	}

	/// <summary>
	/// Returns the percentage within the current 100 block, or 100 once progress reaches 300. For
	/// example, 250 gives 50 and 200 gives 0. A value below zero is returned unchanged.
	/// </summary>
	public int getCurrentChorePercentage
	{
		get {
			int AmountChore = this.choreProgress;
			
			if(AmountChore >= 300)
				return 100;
			
			while (AmountChore >= 100) {
				AmountChore -= 100;
			}
			
			return AmountChore;
		}
	}

	public int choreUnlockCount
	{
		get {
			// The division is between integers, so it already truncates. For example, 250 / 100
			// gives 2, which unlocks the Ouija and the music box.
			return Mathf.FloorToInt(this.choreProgress / 100);
		}
	}

	public bool hasOuija
	{
		get {
			return this.choreUnlockCount >= 1;
		}
	}

	public bool hasMusicBox
	{
		get {
			return this.choreUnlockCount >= 2;
		}
	}

	public bool hasTricycle
	{
		get {
			return this.choreUnlockCount >= 3;
		}
	}

	void Awake()
	{
		instance = this;

		// The short delay lets FixNewNotificationsPostLoad run after other objects have started
		// and restored their state, so restored chores and hints are marked as already read.
		this.Invoke("FixNewNotificationsPostLoad", 0.01f);
	}

	public static JournalMgr GetInstance()
	{
		return instance;
	}
	
	/// <summary>
	/// Clears the singleton only if it still points at this object, then saves the statistics one
	/// last time.
	/// </summary>
	protected virtual void OnDestroy()
	{
		if (instance == this)
			instance = null;

		this.stats.SaveStats();
	}

	public void AdvanceJournal(int chapter, int amount = 1)
	{
		// There is no cap here, so hintsVisible can exceed hints.Length. SetCurrentPage's bounds
		// checks and its page-read check cope with that.
		killPages[chapter].hintsVisible += amount;
		OpenJournalNotification(NotificationLinkTarget.KillPage);
	}

	public void SetJournal(int chapter, int amount)
	{
		// Only raises the count. A lower or equal amount leaves the page as it is and raises no
		// notification.
		if(amount > killPages[chapter].hintsVisible)
		{
			killPages[chapter].hintsVisible = amount;
			OpenJournalNotification(NotificationLinkTarget.KillPage);
		}
	}

	/// <summary>
	/// Wires explicit controller navigation for the chapter tabs, which form two columns: indexes 0
	/// to 8 on the left and 9 onward on the right. With isMain false, moving sideways out of a
	/// column leads to the kill page's close button instead of the other column.
	/// </summary>
	private void SetupTabsNavigation(bool isMain = true)
	{
		// This is the highest unlocked tab index. For example, chapter 11 with 20 links gives 11,
		// so the left column holds 0 to 8 and the right column holds 9 to 11.
		int max = Mathf.Min(this.currentChapter, hook.killPageLinks.Length - 1);

		// The right column exists only from index 9. Only then is the speech log or close button
		// wired to its first tab.
		if(max >= 9)
		{
			if(isMain)
			{
				Navigation nv = hook.speechLogObject.navigation;
				nv.selectOnRight = hook.killPageLinks[9];
				hook.speechLogObject.navigation = nv;
			}
			else
			{
				Navigation nv = hook.killPageCloseBtn.navigation;
				nv.selectOnRight = hook.killPageLinks[9];
				hook.killPageCloseBtn.navigation = nv;
			}
		}

		for(int i = 0; i < max + 1 && i < 9; i++)
		{
			Navigation nv = new Navigation();
			nv.mode = Navigation.Mode.Explicit;
			// This targets the tab to the right, clamped to the last unlocked tab. With max 11,
			// tab 0 leads to 9, tab 1 to 10, and tabs 2 to 8 to 11. With fewer than ten tabs, left
			// and right both point at tab max.
			nv.selectOnRight = isMain ? hook.killPageLinks[Math.Min(i + 9, max)] : hook.killPageCloseBtn;
			nv.selectOnLeft = hook.killPageLinks[Math.Min(i + 9, max)];
			// Up from tab 0 wraps to the bottom of the left column, which is index 8 or max if
			// fewer are unlocked. Down from that bottom tab wraps to 0.
			nv.selectOnUp = hook.killPageLinks[i > 0 ? i - 1 : Math.Min(8, max)];
			nv.selectOnDown = hook.killPageLinks[i < Math.Min(8, max) ? i + 1 : 0];
			hook.killPageLinks[i].navigation = nv;
		}

		for(int i = 9; i < max + 1; i++)
		{
			Navigation nv = new Navigation();
			nv.mode = Navigation.Mode.Explicit;
			nv.selectOnLeft = isMain ? hook.killPageLinks[i - 9] : hook.killPageCloseBtn;
			nv.selectOnRight = hook.killPageLinks[i - 9];
			// The right column wraps on its own. With max 11, up from 9 goes to 11 and down from
			// 11 goes back to 9.
			nv.selectOnUp = hook.killPageLinks[i > 9 ? i - 1 : max];
			nv.selectOnDown = hook.killPageLinks[i < max ? i + 1 : 9];
			hook.killPageLinks[i].navigation = nv;
		}
	}



	public Image targetingImage;
	public Sprite genBlankSlateTabGraphic;

	private EventSystem _evSys;

	/// <summary>
	/// Finds the EventSystem once and caches it, and searches again only if the cached one is
	/// destroyed.
	/// </summary>
	private EventSystem GetEvSys
	{
		get {
			if(!_evSys) _evSys = GameObject.FindObjectOfType<EventSystem>();
			return _evSys;
		}
	}

	/// <summary>
	/// Colours every chapter tab: the open page's tab gets the active colour and the others the
	/// inactive one. It also moves targetingImage over the tab that is selected. If no tab is
	/// selected, the indicator stays hidden. The method is skipped entirely unless both graphics
	/// and an EventSystem exist.
	/// </summary>
	private void HandleTabsSelectionIndicators()
	{
		if(!genBlankSlateTabGraphic) return;
		if(!targetingImage) return;
		if(!GetEvSys) return;

		Color inactColor = new Color(0.6392157f, 0.40784314f, 0.23529412f);
		Color  actColor = new Color(0.79607844f, 0.8392157f, 0.53333336f);

		targetingImage.gameObject.SetActive(false);
		GameObject curSelObj = GetEvSys.currentSelectedGameObject;
		for(int i = 0; i < hook.killPageLinks.Length; i++)
		{
			Button bt = hook.killPageLinks[i];
			// Turning off the button's own transition keeps it from overriding the colours set
			// below.
			bt.transition = Selectable.Transition.None;
			
			Image im = (Image)bt.targetGraphic;
			im.sprite = genBlankSlateTabGraphic;
			im.color = currentPage == i ? actColor : inactColor;

			if(curSelObj == hook.killPageLinks[i].gameObject)
			{
				targetingImage.gameObject.SetActive(true);

				RectTransform indicatorRect = targetingImage.rectTransform;
				RectTransform tabRect = (RectTransform)bt.transform;
				// The indicator is placed at the tab's local position plus its parent's, so the
				// tabs' parent and the indicator are expected to share one coordinate space.
				indicatorRect.localPosition = tabRect.parent.localPosition + tabRect.localPosition;
			}
		}
	}

	/// <summary>
	/// Opens the journal from code and builds its content. Update runs the same steps when the
	/// Journal input opens it, so the two copies have to be kept in step.
	/// </summary>
	public void openJournal()
	{
		isOpen = true;
		hook.mainPage.SetActive(true);
		hook.killPage.SetActive(false);
		UpdateLinesHistoryUI();

		bool seenByNotification = false;
		if(this.notificationLinkTarget == NotificationLinkTarget.KillPage)
		{
			// set current page and scroll there
			this.SetCurrentPage(this.currentChapter);

			this.stats.AddJournalOpenedThroughLinkCount();

			// if new highlight it

			if(this.currentChapter < killPages.Length)
			{
				// This is the range of hints that became visible since the last open. For example,
				// lastReadElementIndex 1 with hintsVisible 4 highlights hints 2 and 3. Each one
				// hands its text to a highlighter and is emptied.
				for(int i = this.lastReadElementIndex + 1; i < Mathf.Min(killPages[this.currentChapter].hintsVisible, this.hook.killHints.Length); i++)
				{
					Text t = this.hook.killHints[i];
					
					if(t)
					{
						JournalEntryHighlighter jh = t.gameObject.AddComponent<JournalEntryHighlighter>();
						jh.InitLine(t.text);
						t.text = string.Empty;
					}
				}
				
				Debug.Log("Last read entry: " + this.lastReadElementIndex + " highlighting: " + (this.lastReadElementIndex+1) + "-" + killPages[this.currentChapter].hintsVisible);
			}

			seenByNotification = true;
			Debug.Log("Override by notification");
		}


		CloseJournalNotification();
		
		// The main-page navigation is used unless the notification opened the kill page.
		SetupTabsNavigation(seenByNotification == false);
		if(this.currentChapter < killPages.Length)
			this.lastReadElementIndex = killPages[this.currentChapter].hintsVisible - 1;
		// show chapter related stuf
		this.hook.chapterIndex.AssignVariables(new string[]{ (this.currentChapter + 1).ToString() });
		this.hook.date.text = LocalizationSys.GetWithKey(this.currentDate);
		this.hook.chapterName.text = LocalizationSys.GetWithKey(this.currentMission);
		this.hook.behaviorPercent.AssignVariables(new string[]{ this.getCurrentChorePercentage.ToString() });

		for(int i = 0; i < hook.killPageLinks.Length; i++)
			hook.killPageLinks[i].gameObject.SetActive(i <= this.currentChapter);
			
		for(int i = 0; i < hook.choreTexts.Length; i++)
		{
			// Chore slots line up with chores by index, so chores must have at least as many
			// entries as choreTexts and choreCompleteIcons. A started, unread chore is animated
			// once and then marked read.
			hook.choreTexts[i].gameObject.SetActive(chores[i].started);

			if(chores[i].started && chores[i].isUnread == Chore.ReadState.Unread)
			{
				chores[i].isUnread = Chore.ReadState.Read;

				JournalEntryHighlighter jh = hook.choreTexts[i].gameObject.AddComponent<JournalEntryHighlighter>();
				jh.InitLine(hook.choreTexts[i].text);
				hook.choreTexts[i].text = string.Empty;
			}
		}

		for(int i = 0; i < hook.choreCompleteIcons.Length; i++)
		{
			hook.choreCompleteIcons[i].gameObject.SetActive(chores[i].finished);

			if(chores[i].finished && chores[i].isFinishedRead == Chore.ReadState.Unread)
			{
				chores[i].isFinishedRead = Chore.ReadState.Read;
				hook.choreCompleteIcons[i].gameObject.AddComponent<ChoreTickmarkHighlighter>();
			}
		}

		// The current chapter's riddle is shown only after the first chore item is unlocked, which
		// happens at progress 100.
		hook.riddleText.text = this.hasOuija ? LocalizationSys.GetWithKey(killPages[this.currentChapter].riddle) : string.Empty;

		// The status key and the visibility of the percentage both switch at 300, where all chores
		// are complete.
		hook.behStatus.text = LocalizationSys.GetWithKey(this.choreProgress < 300 ? "ID0810" : "ID0641");
		hook.behPcent.gameObject.SetActive(this.choreProgress < 300);

		// Focus goes to the current chapter's tab, or to the close button when the kill page was
		// opened by the notification.
		if(!seenByNotification)
			hook.killPageLinks[this.currentChapter].gameObject.GetComponent<Selectable>().Select();
		else
			hook.killPageCloseBtn.Select();
	}
	
	void Update()
	{
		this.timeToSaveStats -= Time.deltaTime;
		if(this.timeToSaveStats < 0f)
		{
			this.timeToSaveStats = this.statSaveInterval;
			this.stats.SaveStats();
		}

		// An open full-motion video clears any pending notification.
		if(FullMotionVideo.GetInstance().IsMenuOpen())
		{
			CloseJournalNotification();
		}

		if(!MenuStacking.GetInstance()) return;
		if(!InputManager.GetInstance()) return;

		this.secondTimer += Time.deltaTime;
		// Subtracting 60 instead of resetting keeps the leftover time. For example, 60.4 s leaves
		// 0.4 s for the next minute.
		if(this.secondTimer >= 60f)
		{
			this.secondTimer -= 60f;
			this.stats.AddMinute();
		}
		
		if(!allowed)
		{
			this.isOpen = false;
			// While not allowed, the journal is closed and its buttons are hidden on every frame,
			// and the input below is never read.
			this.hook.journalUI.SetActive(this.isOpen);
			this.hook.journalOpenButton.gameObject.SetActive(false);
			this.hook.mapOpenButton.gameObject.SetActive(false);
			CloseJournalNotification();
			return;
		}
		this.hook.journalOpenButton.gameObject.SetActive(true);
		this.hook.mapOpenButton.gameObject.SetActive(true);

		if(!hook.journalUI) return;
		// This is the single place where isOpen reaches the UI. Everywhere else the flag is only
		// set.
		hook.journalUI.SetActive(isOpen);

		if(this.isOpen)
		{
			this.HandleTabsSelectionIndicators();
		}

		bool handled = false;

		// Opening needs no other menu open and no fullscreen message. Setting handled stops the
		// close check further down from reading the same button press and closing the journal
		// again in the same frame.
		if(!isOpen && InputManager.GetInstance().GetButtonDown("Journal") && !MenuStacking.GetInstance().IsMenuOpen() && !MessageMgr.GetInstance().msgHostFullscreen.gameObject.activeSelf)
		{
			handled = true;
			isOpen = true;
		}

		if(!handled && isOpen && InputManager.GetInstance().GetEscKeyDown())
		{
			// On a kill page, Esc only returns to the main page and leaves handled false, so the
			// journal stays open.
			if(this.currentPage >= 0) // showing level page
			{
				this.SetCurrentPage(-1);
			}
			else
			{
				handled = true;
				isOpen = false;
			}
		}

		// The Journal button closes the journal only when that button is not reserved by something
		// else.
		if(!handled && !InputManager.GetInstance().IsReservedButton("Journal", -1) && InputManager.GetInstance().GetButtonDown("Journal"))
		{
			handled = true;
			isOpen = false;
		}

		if(handled)
		{
			// Builds the journal's content with the same steps as openJournal. Any change to that
			// sequence must be made here as well.
			if(isOpen)
			{
				hook.mainPage.SetActive(true);
				hook.killPage.SetActive(false);
				UpdateLinesHistoryUI();

				bool seenByNotification = false;
				if(this.notificationLinkTarget == NotificationLinkTarget.KillPage)
				{
					// set current page and scroll there
					this.SetCurrentPage(this.currentChapter);

					this.stats.AddJournalOpenedThroughLinkCount();

					// if new highlight it

					if(this.currentChapter < killPages.Length)
					{
						for(int i = this.lastReadElementIndex + 1; i < Mathf.Min(killPages[this.currentChapter].hintsVisible, this.hook.killHints.Length); i++)
						{
							Text t = this.hook.killHints[i];
							
							if(t)
							{
								JournalEntryHighlighter jh = t.gameObject.AddComponent<JournalEntryHighlighter>();
								jh.InitLine(t.text);
								t.text = string.Empty;
							}
						}
						
						Debug.Log("Last read entry: " + this.lastReadElementIndex + " highlighting: " + (this.lastReadElementIndex+1) + "-" + killPages[this.currentChapter].hintsVisible);
					}

					seenByNotification = true;
					Debug.Log("Override by notification");
				}

				CloseJournalNotification();

				SetupTabsNavigation(seenByNotification == false);
				
				if(this.currentChapter < killPages.Length)
					this.lastReadElementIndex = killPages[this.currentChapter].hintsVisible - 1;
				// show chapter related stuf
				this.hook.chapterIndex.AssignVariables(new string[]{ (this.currentChapter + 1).ToString() });
				this.hook.date.text = LocalizationSys.GetWithKey(this.currentDate);
				this.hook.chapterName.text = LocalizationSys.GetWithKey(this.currentMission);
				this.hook.behaviorPercent.AssignVariables(new string[]{ this.getCurrentChorePercentage.ToString() });

				for(int i = 0; i < hook.killPageLinks.Length; i++)
					hook.killPageLinks[i].gameObject.SetActive(i <= this.currentChapter);

				for(int i = 0; i < hook.choreTexts.Length; i++)
				{
					hook.choreTexts[i].gameObject.SetActive(chores[i].started);

					if(chores[i].started && chores[i].isUnread == Chore.ReadState.Unread)
					{
						chores[i].isUnread = Chore.ReadState.Read;

						JournalEntryHighlighter jh = hook.choreTexts[i].gameObject.AddComponent<JournalEntryHighlighter>();
						jh.InitLine(hook.choreTexts[i].text);
						hook.choreTexts[i].text = string.Empty;
					}
				}

				for(int i = 0; i < hook.choreCompleteIcons.Length; i++)
				{
					hook.choreCompleteIcons[i].gameObject.SetActive(chores[i].finished);

					if(chores[i].finished && chores[i].isFinishedRead == Chore.ReadState.Unread)
					{
						chores[i].isFinishedRead = Chore.ReadState.Read;
						hook.choreCompleteIcons[i].gameObject.AddComponent<ChoreTickmarkHighlighter>();
					}
				}

				hook.riddleText.text = this.hasOuija ? LocalizationSys.GetWithKey(killPages[this.currentChapter].riddle) : string.Empty;

				hook.behStatus.text = LocalizationSys.GetWithKey(this.choreProgress < 300 ? "ID0810" : "ID0641");
				hook.behPcent.gameObject.SetActive(this.choreProgress < 300);

				if(!seenByNotification)
					hook.killPageLinks[this.currentChapter].gameObject.GetComponent<Selectable>().Select();
				else
					hook.killPageCloseBtn.Select();
			}

			if(isOpen) this.currentPage = -1;
		}
	}

	private void internal_FlushSelection()
	{
		// Clears the current UI selection. The EventSystem is found by a scene search on each
		// call.
		GameObject.FindObjectOfType<EventSystem>().SetSelectedGameObject(null);
	}

	public void RegisterLine(string prefix, string id, string suffix)
	{
		// Trimming happens before the add, so the list settles at one more than the limit. With
		// the limit at 20, a list of 21 is trimmed to 20 and then grows back to 21.
		while(linesHistory.Count > this.maxLinesRemembered) 
			linesHistory.RemoveAt(0);
		linesHistory.Add(new JournalHistoryElement(prefix, id, suffix));

		UpdateLinesHistoryUI();
	}

	public void ClearHistory()
	{
		this.linesHistory.Clear();
		UpdateLinesHistoryUI();
	}

	/// <summary>
	/// Rebuilds the history text newest first, with a blank line between entries. Each entry is
	/// localized again on every rebuild.
	/// </summary>
	public void UpdateLinesHistoryUI()
	{
		var strs = new string[this.linesHistory.Count];
		for(int i = 0; i < this.linesHistory.Count; i++)
		{
			strs[i] = this.linesHistory[this.linesHistory.Count - i - 1].ToString();
		}


		if(hook.oldLines)
			hook.oldLines.text = String.Join("\n\n", strs);
	}

	[Serializable]
	public class KillPage
	{
		public string victimName;
		public GameObject victimObject;
		[LocalizationField]
		public string[] hints;
		[LocalizationField]
		public string riddle;
		/// <summary>
		/// Pages start with their first hint visible. AdvanceJournal and SetJournal raise this
		/// count from gameplay.
		/// </summary>
		public int hintsVisible = 1;
	}

	/// <summary>
	/// Holds one chore's state. Its started and finished flags drive the journal's chore texts and
	/// tick icons, and its read states decide which of them openJournal animates.
	/// </summary>
	[Serializable]
	public class Chore
	{
		public string choreName;
		public bool started;
		public bool finished;
		public int progress;

		public int progressGain = 50;
		public int itemsRequired = 5;

		[LocalizationField]
		public string choreGive;
		[LocalizationField]
		public string thanksLine;
		[NonSerialized]
		public ReadState isUnread;
		public ReadState isFinishedRead;

		public enum ReadState
		{
			Unread,
			Read
		}

		public void SetStarted(bool state)
		{
			this.started = state;
		}
		
		/// <summary>
		/// Only setting the flag to true raises a notification. This needs a live JournalMgr
		/// instance.
		/// </summary>
		public void SetFinished(bool state)
		{
			this.finished = state;
			if(this.finished)
			{
				JournalMgr.GetInstance().OpenJournalNotification(NotificationLinkTarget.MainPage);
			}
		}

		public void SetProgress(int prog)
		{
			this.progress = prog;
		}
	}


	/// <summary>
	/// Play counters and achievement progress. SaveStats and LoadStats keep the counters in the
	/// achievement local storage, and JournalMgr saves them on a timer and when destroyed.
	/// </summary>
	[Serializable]
	public class Statistics
	{
		public float distanceTravelledOnFoot;
		public float distanceTravelledOnTricycle;
		public float telekinesisDistance;

		public int itemsCombined;
		public int itemsCollected;
		public int timesSpotted;
		public int minutesPlayed;
		public int hoursPlayed;
		public int mindcontrols;
		public int picturesTaken;
		public int confuses;
		public int combusts;
		public int telekinesisCount;
		public int failures;
		public int spottings;
		public int shooting;
		public int journalOpenedThroughLink;
		public int crossTurns;
		public int combustKills;
		// achievements - nullable
		private AchievementsMgr.Achievement achMarathon;
		private AchievementsMgr.Achievement achTour;
		private AchievementsMgr.Achievement achHoarder;

		private AchievementsMgr.Achievement achCombine;



		private AchievementsMgr.Achievement achPlayTwoZero;
		private AchievementsMgr.Achievement achPlayFourZero;

		private AchievementsMgr.Achievement achMindconLow;
		private AchievementsMgr.Achievement achMindconHigh;

		private AchievementsMgr.Achievement achPics;
		
		private AchievementsMgr.Achievement achConfuLow;
		private AchievementsMgr.Achievement achConfuHigh;

		private AchievementsMgr.Achievement achCombustLow;
		private AchievementsMgr.Achievement achCombustHigh;

		private AchievementsMgr.Achievement achReader;

		private AchievementsMgr.Achievement achRolling;
		private AchievementsMgr.Achievement achShooting;
		private AchievementsMgr.Achievement achSinks;
		private AchievementsMgr.Achievement achCycleStairs;
		private AchievementsMgr.Achievement achSpokenCount;
		private AchievementsMgr.Achievement achCrosses;
		private AchievementsMgr.Achievement achCombustKills;

		/// <summary>
		/// These are default sizes. Start replaces finishedJournalPage with one entry per kill
		/// page, while the other arrays keep these lengths.
		/// </summary>
		public bool[] finishedJournalPage = new bool[17];
		public int[] journalEntriesRead = new int[17];
		public bool[] sinksUsed = new bool[4];
		public bool[] stairsCycled = new bool[8];

		public static float kmToMiles = 0.6213712f;

		public List<String> peopleSpokenTo = new List<string>();

		public void SaveStats()
		{
			if(!AchievementLocalStorageSys.GetInstance()) return;
			AchievementLocalStorageSys.GetInstance().InitBatchSave();

			// The float distances are stored as whole numbers, truncated. For example, 12.9 is
			// saved as 12.
			AchievementLocalStorageSys.GetInstance().BatchCountUse("distanceFoot", (int)distanceTravelledOnFoot);
			AchievementLocalStorageSys.GetInstance().BatchCountUse("distanceTri", (int)distanceTravelledOnTricycle);
			AchievementLocalStorageSys.GetInstance().BatchCountUse("distanceTel", (int)telekinesisDistance);

			AchievementLocalStorageSys.GetInstance().BatchCountUse("itemCombine", itemsCombined);

			AchievementLocalStorageSys.GetInstance().BatchCountUse("itemCollect", itemsCollected);
			AchievementLocalStorageSys.GetInstance().BatchCountUse("spottings", spottings);
			AchievementLocalStorageSys.GetInstance().BatchCountUse("played_minutes", minutesPlayed);
			AchievementLocalStorageSys.GetInstance().BatchCountUse("played_hours", hoursPlayed);
			AchievementLocalStorageSys.GetInstance().BatchCountUse("mindcontrols", mindcontrols);
			AchievementLocalStorageSys.GetInstance().BatchCountUse("picturesTaken", picturesTaken);
			AchievementLocalStorageSys.GetInstance().BatchCountUse("confuses", confuses);
			AchievementLocalStorageSys.GetInstance().BatchCountUse("combusts", combusts);
			AchievementLocalStorageSys.GetInstance().BatchCountUse("telekinesisCount", telekinesisCount);
			AchievementLocalStorageSys.GetInstance().BatchCountUse("failures", failures);
			AchievementLocalStorageSys.GetInstance().BatchCountUse("shootings", this.shooting);
			AchievementLocalStorageSys.GetInstance().BatchCountUse("journalOpenedThroughLink", this.journalOpenedThroughLink);
			AchievementLocalStorageSys.GetInstance().BatchCountUse("crossTurns", crossTurns);
			AchievementLocalStorageSys.GetInstance().BatchCountUse("combustKills", combustKills);

			for(int i = 0; i < this.finishedJournalPage.Length; i++)
			{
				// Booleans are stored as counts of 1 or 0, and LoadStats reads any value above 0
				// as true.
				AchievementLocalStorageSys.GetInstance().BatchCountUse("journalPageFinished_" + i, this.finishedJournalPage[i] ? 1 : 0);
			}

			for(int i = 0; i < this.peopleSpokenTo.Count; i++)
			{
				// Each person is stored as a unique item under the prefix, and LoadStats finds
				// them again by searching for that prefix.
				AchievementLocalStorageSys.GetInstance().BatchUniqueItemUse("people_spoken_" + this.peopleSpokenTo[i]);
			}

			for(int i = 0; i < this.journalEntriesRead.Length; i++)
			{
				AchievementLocalStorageSys.GetInstance().BatchCountUse("journalEntriesRead_" + i, this.journalEntriesRead[i]);
			}


			AchievementLocalStorageSys.GetInstance().FinalizeBatchSave();
		}

		public void LoadStats()
		{
			if(!AchievementLocalStorageSys.GetInstance()) return;

			distanceTravelledOnFoot = AchievementLocalStorageSys.GetInstance().GetCountUses("distanceFoot");
			distanceTravelledOnTricycle = AchievementLocalStorageSys.GetInstance().GetCountUses("distanceTri");
			telekinesisDistance = AchievementLocalStorageSys.GetInstance().GetCountUses("distanceTel");
			itemsCombined = AchievementLocalStorageSys.GetInstance().GetCountUses("itemCombine");

			itemsCollected = AchievementLocalStorageSys.GetInstance().GetCountUses("itemCollect");
			spottings = AchievementLocalStorageSys.GetInstance().GetCountUses("spottings");
			minutesPlayed = AchievementLocalStorageSys.GetInstance().GetCountUses("played_minutes");
			hoursPlayed = AchievementLocalStorageSys.GetInstance().GetCountUses("played_hours");
			mindcontrols = AchievementLocalStorageSys.GetInstance().GetCountUses("mindcontrols");
			picturesTaken = AchievementLocalStorageSys.GetInstance().GetCountUses("picturesTaken");
			confuses = AchievementLocalStorageSys.GetInstance().GetCountUses("confuses");
			combusts = AchievementLocalStorageSys.GetInstance().GetCountUses("combusts");
			telekinesisCount = AchievementLocalStorageSys.GetInstance().GetCountUses("telekinesisCount");
			failures = AchievementLocalStorageSys.GetInstance().GetCountUses("failures");
			shooting = AchievementLocalStorageSys.GetInstance().GetCountUses("shootings");
			journalOpenedThroughLink = AchievementLocalStorageSys.GetInstance().GetCountUses("journalOpenedThroughLink");
			crossTurns = AchievementLocalStorageSys.GetInstance().GetCountUses("crossTurns");
			combustKills = AchievementLocalStorageSys.GetInstance().GetCountUses("combustKills");

			for(int i = 0; i < this.finishedJournalPage.Length; i++)
			{
				this.finishedJournalPage[i] = AchievementLocalStorageSys.GetInstance().GetCountUses("journalPageFinished_" + i) > 0;
			}

			const string PEOPLE_SPOKEN = "people_spoken_";
			var spoken = AchievementLocalStorageSys.GetInstance().GetUniquesArrayWithSearch(PEOPLE_SPOKEN);
			this.peopleSpokenTo.Clear();
			for(int i = 0; i < spoken.Length; i++)
			{
				// Removes the prefix to get back the stored name.
				this.peopleSpokenTo.Add(spoken[i].Substring(PEOPLE_SPOKEN.Length));
			}

			for(int i = 0; i < this.journalEntriesRead.Length; i++)
			{
				this.journalEntriesRead[i] = AchievementLocalStorageSys.GetInstance().GetCountUses("journalEntriesRead_" + i);
			}
		}


		/// <summary>
		/// Sends the singleton's counters as analytics events, but only when the analytics manager
		/// allows sending and a JournalMgr exists.
		/// </summary>
		public static void AnalyticsSendStats()
		{
			if(!GoogleAnalyticsMgr.GetInstance().AllowSendingAnalytics())
			{
				return;
			}

			if(!JournalMgr.GetInstance()) return;

			UniversalAnalytics.LogEvent("stats", "travel_on_foot", Mathf.RoundToInt(JournalMgr.GetInstance().stats.distanceTravelledOnFoot).ToString());
			UniversalAnalytics.LogEvent("stats", "travel_on_tricycle", Mathf.RoundToInt(JournalMgr.GetInstance().stats.distanceTravelledOnTricycle).ToString());
			UniversalAnalytics.LogEvent("stats", "items_combined", JournalMgr.GetInstance().stats.itemsCombined.ToString());
			UniversalAnalytics.LogEvent("stats", "items_collected", JournalMgr.GetInstance().stats.itemsCollected.ToString());
			// Playtime is sent as total minutes. For example, 2 hours and 15 minutes is sent as
			// 135.
			UniversalAnalytics.LogEvent("stats", "playtime_minutes", (JournalMgr.GetInstance().stats.hoursPlayed * 60 + JournalMgr.GetInstance().stats.minutesPlayed).ToString());
			UniversalAnalytics.LogEvent("stats", "mind_controls", JournalMgr.GetInstance().stats.mindcontrols.ToString());
			UniversalAnalytics.LogEvent("stats", "confuses", JournalMgr.GetInstance().stats.confuses.ToString());
			UniversalAnalytics.LogEvent("stats", "combusts", JournalMgr.GetInstance().stats.combusts.ToString());
			UniversalAnalytics.LogEvent("stats", "telekinesis_count", JournalMgr.GetInstance().stats.telekinesisCount.ToString());
			UniversalAnalytics.LogEvent("stats", "telekinesis_distance", Mathf.RoundToInt(JournalMgr.GetInstance().stats.telekinesisDistance).ToString());
			UniversalAnalytics.LogEvent("stats", "pictures_taken", JournalMgr.GetInstance().stats.picturesTaken.ToString());
			UniversalAnalytics.LogEvent("stats", "shootings", JournalMgr.GetInstance().stats.shooting.ToString());
			UniversalAnalytics.LogEvent("stats", "spottings", JournalMgr.GetInstance().stats.spottings.ToString());
			UniversalAnalytics.LogEvent("stats", "failures", JournalMgr.GetInstance().stats.failures.ToString());
			UniversalAnalytics.LogEvent("stats", "journalOpenedThroughLink", JournalMgr.GetInstance().stats.journalOpenedThroughLink.ToString());
			UniversalAnalytics.LogEvent("stats", "crossTurns", JournalMgr.GetInstance().stats.crossTurns.ToString());
			UniversalAnalytics.LogEvent("stats", "combustKills", JournalMgr.GetInstance().stats.combustKills.ToString());
		}

		public void CheckAchievementFullfills()
		{
			// killed my self
			if(AchievementLocalStorageSys.GetInstance() && 
				AchievementLocalStorageSys.GetInstance().CheckUniqueItemUse("suicide_James") && 
				AchievementLocalStorageSys.GetInstance().CheckUniqueItemUse("suicide_Antonio") &&
				AchievementLocalStorageSys.GetInstance().CheckUniqueItemUse("suicide_Jovita"))
			{
				if(AchievementsMgr.GetInstance()) AchievementsMgr.GetInstance().AdvanceAchievement("Dr. Kevorkian");
			}
		}

		public void SetChapterReadCount(int chapter, int visCount)
		{
			if(chapter >= this.journalEntriesRead.Length) return;
			// Keeps the highest count ever seen for each chapter, so reopening a page never lowers
			// it. Chapters outside the array are ignored.
			this.journalEntriesRead[chapter] = Mathf.Max(this.journalEntriesRead[chapter], visCount);

			int totalRead = 0;
			for(int i = 0; i < this.journalEntriesRead.Length; i++) totalRead += this.journalEntriesRead[i];
			// The threshold is on the sum over all chapters. For example, 5 entries read on each
			// of 4 pages gives 20, which unlocks the achievement.
			if(totalRead >= 20)
			{
				if(AchievementsMgr.GetInstance() && this.achReader == null)
				{
					Debug.Log("read achievement");
					this.achReader = AchievementsMgr.GetInstance().GetByName("We got ourselves a reader");
					if(this.achReader != null) AchievementsMgr.GetInstance().AdvanceAchievement(this.achReader);
				}
			}
		}

		public void AddSpokenPerson(string name)
		{
			// Names are kept without duplicates. The achievement needs 10 different people.
			for(int i = 0; i < this.peopleSpokenTo.Count; i++)
			{
				if(this.peopleSpokenTo[i] == name) return;
			}

			this.peopleSpokenTo.Add(name);

			if(peopleSpokenTo.Count >= 10)
			{
				if(AchievementsMgr.GetInstance() && this.achSpokenCount == null)
				{
					this.achSpokenCount = AchievementsMgr.GetInstance().GetByName("There is no answer");
					if(this.achSpokenCount != null) AchievementsMgr.GetInstance().AdvanceAchievement(this.achSpokenCount);
				}
			}
		}

		public void AddStairCycling(int ind)
		{
			this.stairsCycled[ind] = true;

			// The achievement is granted only once all 8 stair flags are set. The loop returns at
			// the first one that is still false.
			if(AchievementsMgr.GetInstance() && this.achCycleStairs == null)
			{
				// check if all cycled
				for(int i = 0; i < this.stairsCycled.Length; i++)
				{
					if(!stairsCycled[i])
					{
						return;
					}
				}

				Debug.Log("staircycle achievement");
				this.achCycleStairs = AchievementsMgr.GetInstance().GetByName("Cyclocross");
				if(this.achCycleStairs != null) AchievementsMgr.GetInstance().AdvanceAchievement(this.achCycleStairs);
			}
		}

		public void AddSinkUse(int ind)
		{
			// Works like AddStairCycling, but over the 4 sink flags.
			this.sinksUsed[ind] = true;

			if(AchievementsMgr.GetInstance() && this.achSinks == null)
			{
				// check if all used
				for(int i = 0; i < this.sinksUsed.Length; i++)
				{
					if(!sinksUsed[i])
					{
						return;
					}
				}

				Debug.Log("sink achievement");
				this.achSinks = AchievementsMgr.GetInstance().GetByName("Right down the drain.");
				if(this.achSinks != null) AchievementsMgr.GetInstance().AdvanceAchievement(this.achSinks);
			}
		}

		public void AddShooting()
		{
			shooting++;
			// Several counters advance an achievement once they reach a threshold. Shootings,
			// spottings, cross turns and combustion kills each need 5.
			if(shooting >= 5)
			{
				
				if(AchievementsMgr.GetInstance() && this.achShooting == null)
				{
					this.achShooting = AchievementsMgr.GetInstance().GetByName("Screw hiding.");
					if(this.achShooting != null) AchievementsMgr.GetInstance().AdvanceAchievement(this.achShooting);
				}
			}
		}

		public void AddSpotting()
		{
			spottings++;
			if(spottings >= 5)
			{
				

				if(AchievementsMgr.GetInstance() && this.achRolling == null)
				{
					this.achRolling = AchievementsMgr.GetInstance().GetByName("They see me rollin.");
					if(this.achRolling != null) AchievementsMgr.GetInstance().AdvanceAchievement(this.achRolling);
				}
			}
		}

		public void AddJournalOpenedThroughLinkCount()
		{
			journalOpenedThroughLink++;
		}

		public void AddCrossTurnCount()
		{
			crossTurns++;
			if(crossTurns >= 5)
			{
				if(AchievementsMgr.GetInstance() && this.achCrosses == null)
				{
					Debug.Log("cross achievement");
					this.achCrosses = AchievementsMgr.GetInstance().GetByName("Are You There God? It's Me, Lucius");
					if(this.achCrosses != null) AchievementsMgr.GetInstance().AdvanceAchievement(this.achCrosses);
				}
			}
		}

		public void AddCombustionKill()
		{
			combustKills++;
			if(combustKills >= 5)
			{
				if(AchievementsMgr.GetInstance() && this.achCombustKills == null)
				{
					Debug.Log("combust kill achievement");
					this.achCombustKills = AchievementsMgr.GetInstance().GetByName("Pyromaniac");
					if(this.achCombustKills != null) AchievementsMgr.GetInstance().AdvanceAchievement(this.achCombustKills);
				}
			}
		}

		public void SetPageAsRead(int page)
		{
			if(page < 0) return;
			if(page >= this.finishedJournalPage.Length) return;
			this.finishedJournalPage[page] = true;
		}

		public void AddFailure()
		{
			failures++;
		}

		public void AddTelekinesisCount()
		{
			telekinesisCount++;
		}

		public void AddTelekinesisDistance(float d)
		{
			telekinesisDistance += d;
		}

		public void AddCombustion()
		{
			combusts++;
			// There are two tiers, at 5 and at 10, and both are checked on every call. Confusion
			// and mind control below follow the same pattern.
			if(combusts >= 5)
			{
				if(AchievementsMgr.GetInstance() && this.achCombustLow == null)
				{
					this.achCombustLow = AchievementsMgr.GetInstance().GetByName("Firestarter");
					if(this.achCombustLow != null) AchievementsMgr.GetInstance().AdvanceAchievement(this.achCombustLow);
				}
			}
			if(combusts >= 10)
			{
				if(AchievementsMgr.GetInstance() && this.achCombustHigh == null)
				{
					this.achCombustHigh = AchievementsMgr.GetInstance().GetByName("Firecracker");
					if(this.achCombustHigh != null) AchievementsMgr.GetInstance().AdvanceAchievement(this.achCombustHigh);
				}
			}
		}

		public void AddConfusion()
		{
			confuses++;
			if(confuses >= 5)
			{
				if(AchievementsMgr.GetInstance() && this.achConfuLow == null)
				{
					this.achConfuLow = AchievementsMgr.GetInstance().GetByName("Mem-error");
					if(this.achConfuLow != null) AchievementsMgr.GetInstance().AdvanceAchievement(this.achConfuLow);
				}
			}
			if(confuses >= 10)
			{
				if(AchievementsMgr.GetInstance() && this.achConfuHigh == null)
				{
					this.achConfuHigh = AchievementsMgr.GetInstance().GetByName("Dr. Alzheimer");
					if(this.achConfuHigh != null) AchievementsMgr.GetInstance().AdvanceAchievement(this.achConfuHigh);
				}
			}
		}

		public void TakePicture()
		{
			picturesTaken++;
			if(picturesTaken >= 20)
			{
				if(AchievementsMgr.GetInstance() && this.achPics == null)
				{
					this.achPics = AchievementsMgr.GetInstance().GetByName("Paparazzi");
					if(this.achPics != null) AchievementsMgr.GetInstance().AdvanceAchievement(this.achPics);
				}
			}
		}

		public void AddMindControl()
		{
			mindcontrols++;
			if(mindcontrols >= 5)
			{
				if(AchievementsMgr.GetInstance() && this.achMindconLow == null)
				{
					this.achMindconLow = AchievementsMgr.GetInstance().GetByName("Inside your head");
					if(this.achMindconLow != null) AchievementsMgr.GetInstance().AdvanceAchievement(this.achMindconLow);
				}
			}
			if(mindcontrols >= 10)
			{
				if(AchievementsMgr.GetInstance() && this.achMindconHigh == null)
				{
					this.achMindconHigh = AchievementsMgr.GetInstance().GetByName("Ultimate devil mindtrick");
					if(this.achMindconHigh != null) AchievementsMgr.GetInstance().AdvanceAchievement(this.achMindconHigh);
				}
			}
		}

		public void AddMinute()
		{
			minutesPlayed++;
			// Rolls minutes over into hours. For example, 59 minutes plus one gives 0 minutes and
			// one more hour.
			if(minutesPlayed >= 60)
			{
				minutesPlayed -= 60;
				hoursPlayed++;
			}

			// The check is for equality, so it passes on each minute while hoursPlayed is exactly
			// 20 or exactly 40. The cached achievement field limits each one to a single advance
			// per session.
			if(hoursPlayed == 20)
			{
				if(AchievementsMgr.GetInstance() && this.achPlayTwoZero == null)
				{
					this.achPlayTwoZero = AchievementsMgr.GetInstance().GetByName("I like this game");
					if(this.achPlayTwoZero != null) AchievementsMgr.GetInstance().AdvanceAchievement(this.achPlayTwoZero);
				}
			}

			if(hoursPlayed == 40)
			{
				if(AchievementsMgr.GetInstance() && this.achPlayFourZero == null)
				{
					this.achPlayFourZero = AchievementsMgr.GetInstance().GetByName("I'm addicted");
					if(this.achPlayFourZero != null) AchievementsMgr.GetInstance().AdvanceAchievement(this.achPlayFourZero);
				}
			}
		}

		public void AddCollectedItem()
		{
			itemsCollected++;
			if(itemsCollected >= 20)
			{
				if(AchievementsMgr.GetInstance() && this.achHoarder == null)
				{
					this.achHoarder = AchievementsMgr.GetInstance().GetByName("Hoarder");
					if(this.achHoarder != null) AchievementsMgr.GetInstance().AdvanceAchievement(this.achHoarder);
				}
			}
		}

		public void AddCombinedItem()
		{
			itemsCombined++;
			if(itemsCombined >= 6)
			{
				if(AchievementsMgr.GetInstance() && this.achCombine == null)
				{
					this.achCombine = AchievementsMgr.GetInstance().GetByName("These things belong together");
					if(this.achCombine != null) AchievementsMgr.GetInstance().AdvanceAchievement(this.achCombine);
				}
			}
		}

		public void IncreaseTravelOnFoot(float distance)
		{
			this.distanceTravelledOnFoot += distance;
			// The distance is divided by 1000 and converted with kmToMiles. Reaching 26 takes
			// about 41843 units, since 41.843 × 0.6213712 ≈ 26.
			if(distanceTravelledOnFoot / 1000f * kmToMiles >= 26f)
			{
				if(AchievementsMgr.GetInstance() && this.achMarathon == null)
				{
					this.achMarathon = AchievementsMgr.GetInstance().GetByName("Marathon");
					if(this.achMarathon != null) AchievementsMgr.GetInstance().AdvanceAchievement(this.achMarathon);
				}
			}
		}
		
		public void IncreaseTravelOnTricycle(float distance)
		{
			this.distanceTravelledOnTricycle += distance;
			// The same conversion is used here. Reaching 10 takes about 16093 units of tricycle
			// travel.
			if(distanceTravelledOnTricycle / 1000f * kmToMiles >= 10f)
			{
				if(AchievementsMgr.GetInstance() && this.achTour == null)
				{
					this.achTour = AchievementsMgr.GetInstance().GetByName("Tour de Dante manor");
					if(this.achTour != null) AchievementsMgr.GetInstance().AdvanceAchievement(this.achTour);
				}
			}
		}		
	}
}
