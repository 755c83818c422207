using UnityEngine;
using System.Collections.Generic;
using Steamworks;
#if UNITY_ANDROID
using GooglePlayGames;
#endif
using UnityEngine.UI;


public class AchievementsMgr : MonoBehaviour
{
    public class Achievement
    {
        public string achName { get; set; }
        public string apiName { get; set; }
        public string androidID { get; set; }
        public int doneValue { get; set; }

        private int _progress;
        public int progress
        {
            get { return _progress; }
            set
            {
                _progress = value;
                if (_progress >= doneValue && !isDone)
                {
                    isDone = true;
                }
            }
        }

        private bool _cachedVal;
        private bool hasCache;
        public bool isDone
        {
            get
            {
                if (hasCache) { return _cachedVal; }
                else
                {
                    _cachedVal = PlayerPrefs.GetInt("achievement_" + achName, 0)>0;
                    hasCache = true;
                    return _cachedVal;
                }
            }
            set
            {
                PlayerPrefs.SetInt("achievement_" + achName, value ? 1 : 0);
                hasCache = true;
                _cachedVal = value;
            }
        }

        public Achievement(int doneValue, string apiName, string name, string androidID = "")
        {
            achName = name;
            this.apiName = apiName;
            this.androidID = androidID;
            this.doneValue = doneValue;

            if (MenuMgr.KindleFire) { this.androidID = string.Empty; } //There appears to be some issue with the way the kindle subdues Google Play Services
        }

        public override string ToString()
        {
            return achName + " ["+ (isDone?"Done":progress+"/"+doneValue) +"]";
        }
    }

    static AchievementsMgr instance;
    public List<Achievement> achList = new List<Achievement>();

    public void AddAchievement(int doneValue, string apiName, string name, string androidID = "")
    {
        achList.Add(new Achievement(doneValue, apiName, name, androidID));
    }

    public Achievement GetByName(string name)
    {
        for(int c=0; c< achList.Count; c++)
        {
            if (achList[c].achName== name) { return achList[c]; }
        }
        Debug.LogWarning("Couldn't find achievement with name: "+ name);
        return null;
    }

    public void ClearAchievements()
    {
        if (SteamManager.Initialized)
        {
            for (int c = 0; c < achList.Count; c++)
            {
                achList[c].progress = 0;
                achList[c].isDone = false;
                SteamUserStats.ClearAchievement(achList[c].apiName);
            }
        }
    }

    public void AdvanceAchievement(string name, int amount = 1)
    {
        AdvanceAchievement(GetByName(name), amount);
    }

    public void AdvanceAchievement(Achievement ach, int amount=1)
    {
        if (amount<1) { return; }
        if (ach == null) { return; }

        ach.progress += amount;

#if UNITY_ANDROID
        if (ach.androidID != string.Empty)
        {
            if (GooglePlayInit.initialized)
            {
                if (PlayGamesPlatform.Instance.IsAuthenticated())
                {
                    if (ach.doneValue > 1)
                    {
                        PlayGamesPlatform.Instance.IncrementAchievement(ach.androidID, amount, delegate (bool success)
                        {
                            Debug.Log("Ach Result: "+success);
                            
                        });
                    } else
                    {
                        Social.ReportProgress(ach.androidID, 100, delegate (bool success)
                        {
                            Debug.Log("Ach Result: " + success);

                        });
                    }
                }
            }
        }
#endif
        if (ach.isDone) { ShowAchDlg(ach); }
    }

    public void ShowAchDlg(Achievement ach)
    {
        achTxt.transform.parent.GetComponent<TimedDisable>().Arm(5f);
        achTxt.text = ach.achName;
    }

    void Start ()
    {
        //Basic
        AddAchievement(1, "ACH_KILL_1", "First blood", "PLAY_ID_KILL_1");
        AddAchievement(1, "ACH_TUTORIALS", "Devils Trainee", "PLAY_ID_TUTORIALS");
        AddAchievement(1, "ACH_CHORES", "Mommy's little helper", "PLAY_ID_CHORES");

        //Killing
        AddAchievement(1, "ACH_KILL_2", "Double murder", "PLAY_ID_KILL_2");
        AddAchievement(1, "ACH_KILL_3", "Getting the hang of it", "PLAY_ID_KILL_3");
        AddAchievement(1, "ACH_KILL_4", "Serial killer", "PLAY_ID_KILL_4");
        AddAchievement(1, "ACH_KILL_5", "High five", "PLAY_ID_KILL_5");
        AddAchievement(1, "ACH_KILL_6", "My lucky number", "PLAY_ID_KILL_6");
        AddAchievement(1, "ACH_KILL_7", "Deadly sins", "PLAY_ID_KILL_7");
        AddAchievement(1, "ACH_KILL_8", "Killed eight people and loving it", "PLAY_ID_KILL_8");
        AddAchievement(1, "ACH_KILL_9", "Nine gates of hell", "PLAY_ID_KILL_9");
        AddAchievement(1, "ACH_KILL_10", "Nine of them did not matter", "PLAY_ID_KILL_10");
        AddAchievement(1, "ACH_KILL_11", "Seven to eleven", "PLAY_ID_KILL_11");
        AddAchievement(1, "ACH_KILL_12", "No for homeschooling", "PLAY_ID_KILL_12");
        AddAchievement(1, "ACH_KILL_13", "Unlucky one", "PLAY_ID_KILL_13");
        AddAchievement(1, "ACH_KILL_14", "Finally no more driving", "PLAY_ID_KILL_14");
        AddAchievement(1, "ACH_KILL_15", "Almost there", "PLAY_ID_KILL_15");
        AddAchievement(1, "ACH_KILL_16", "Lobotomizer", "PLAY_ID_KILL_16");
        AddAchievement(1, "ACH_KILL_17", "You all saw him. He had a gun.", "PLAY_ID_KILL_17");
        AddAchievement(1, "ACH_KILL_18", "Catholic vengeance", "PLAY_ID_KILL_18");
        AddAchievement(1, "ACH_KILL_19", "Two out of three fathers", "PLAY_ID_KILL_19");
        AddAchievement(1, "ACH_KILL_20", "Son of the Devil", "PLAY_ID_KILL_20");

        //Levels
        AddAchievement(1, "ACH_LEVEL_MC", "Mindtwister", string.Empty);
        AddAchievement(1, "ACH_LEVEL_TELE", "Jedi", string.Empty);
        AddAchievement(1, "ACH_LEVEL_ME", "Memento", string.Empty);
        AddAchievement(1, "ACH_LEVEL_COMB", "Firemaster", string.Empty);

        //Fire
        AddAchievement(1, "ACH_FIRESTARTER", "Firestarter", "PLAY_ID_FIRESTARTER");
        AddAchievement(1, "ACH_FIRECRACKER", "Firecracker", "PLAY_ID_FIRECRACKER");

        //Memory and Mind
        AddAchievement(1, "ACH_MEMERROR", "Mem-error", "PLAY_ID_MEMERROR");
        AddAchievement(1, "ACH_ALZHEIMER", "Dr. Alzheimer", "PLAY_ID_ALZHEIMER");
        AddAchievement(1, "ACH_MC_5", "Inside your head", "PLAY_ID_MC_5");
        AddAchievement(1, "ACH_MC_10", "Ultimate devil mindtrick", "PLAY_ID_MC_10");

        //Suicides
        AddAchievement(1, "ACH_3_SUICIDES", "Dr. Kevorkian", "PLAY_ID_3_SUICIDES");

        //Exploring
        AddAchievement(1, "ACH_EXPLORER", "Explorer", "PLAY_ID_EXPLORER");

        //Notes and items
        AddAchievement(1, "ACH_READER", "We got ourselves a reader", "PLAY_ID_READER");
        AddAchievement(1, "ACH_20_ITEMS", "Hoarder", "PLAY_ID_20_ITEMS");

        //Something missing?
        AddAchievement(1, "ACH_SHOOT_5", "Screw hiding.", "PLAY_ID_SHOOT_5");
        AddAchievement(1, "ACH_SHOOT_1", "Oops!", "PLAY_ID_SHOOT_1");
        AddAchievement(1, "ACH_20_PICTURES", "Paparazzi", "PLAY_ID_20_PICTURES");
        AddAchievement(1, "ACH_MARATHON", "Marathon", "PLAY_ID_MARATHON");
        AddAchievement(1, "ACH_TOURDEMANOR", "Tour de Dante manor", "PLAY_ID_TOURDEMANOR");
        AddAchievement(1, "ACH_TALK_10", "There is no answer", "PLAY_ID_TALK_10");
        AddAchievement(1, "ACH_5_CROSSES", "Are You There God? It's Me, Lucius", "PLAY_ID_5_CROSSES");

        //Like in the video heh
        AddAchievement(1, "ACH_5_TV", "TV Addict", string.Empty);
        AddAchievement(1, "ACH_MUSICBOX", "Music is all around us.", string.Empty);

        //Failures
        AddAchievement(1, "ACH_5_SPOTTED", "They see me rollin.", "PLAY_ID_5_SPOTTED");

        //Combining items
        AddAchievement(1, "ACH_COMBINE_6", "These things belong together", "PLAY_ID_COMBINE_6");
        AddAchievement(1, "ACH_SAFE", "Sherlock", "PLAY_ID_SAFE");

        //Arson
        AddAchievement(1, "ACH_BURN_5", "Pyromaniac", "PLAY_ID_BURN_5");

        //Play times
        AddAchievement(1, "ACH_PLAY_20", "I like this game", string.Empty);
        AddAchievement(1, "ACH_PLAY_40", "I'm addicted", string.Empty);

        //Doors
        AddAchievement(1, "ACH_JAIL", "Frank Morris", "PLAY_ID_JAIL");
    }

	void Awake ()
    {
        instance = this;
	}

    public static AchievementsMgr GetInstance()
    {
        return instance;
    }

    protected virtual void OnDestroy()
    {
        if (instance == this)
        {
            instance = null;
        }
    }
    public Text achTxt;
}
