using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Anything may raise gameOverTriggered, some callers every frame. The first frame it is up the
/// failure is counted and the game-over screen opens as a menu; after reloadDelay the newest save
/// is loaded (the scene restarts when there is none). Loading closes the menus, which lowers the
/// flag; until then SavingManager takes no quick save or load.
/// </summary>
public class GameOverMgr : Menu_Base
{
	static GameOverMgr instance;

	public bool gameOverTriggered;
	public GameObject gameOverUI;
	public float reloadDelay = 3f;

	bool isOver;
	bool reloading;
	float overTime;

	void Awake()
	{
		instance = this;
	}

	public static GameOverMgr GetInstance()
	{
		return instance;
	}

	void OnDestroy()
	{
		if (instance == this)
			instance = null;
	}

	void Update()
	{
		if (gameOverTriggered && !isOver)
		{
			isOver = true;
			overTime = Time.time;
			if (JournalMgr.GetInstance())
				JournalMgr.GetInstance().stats.AddFailure();
			if (gameOverUI)
				gameOverUI.SetActive(true);
		}
		if (isOver && !reloading && Time.time >= overTime + reloadDelay)
		{
			reloading = true;
			string[] saves = SaveFileMgr.GetSavesList(true);
			if (saves.Length > 0 && SavingManager.GetInstance())
				SavingManager.GetInstance().StartCoroutine(SavingManager.GetInstance().LoadEnum(saves[0]));
			else
				SceneManager.LoadScene(SceneManager.GetActiveScene().buildIndex);
		}
	}

	public override bool IsMenuOpen()
	{
		return isOver;
	}

	public override void CloseMenu()
	{
		isOver = false;
		reloading = false;
		gameOverTriggered = false;
		if (gameOverUI)
			gameOverUI.SetActive(false);
	}
}
