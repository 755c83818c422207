using UnityEngine;
using UnityEngine.UI;
using Xunit;

[Collection("World")]
public class TargetingTests : WorldTest
{
	/// <summary>The player as a level holds it: a body, the cloud face child, a power and Movement.</summary>
	internal static GameObject MakePlayer(Vector3 position)
	{
		GameObject player = Make("Player", position, typeof(Rigidbody2D));
		GameObject cloud = new GameObject("chr_cloudface");
		cloud.transform.SetParent(player.transform);
		cloud.SetActive(false);
		player.AddComponent<Telekinesis>();
		player.AddComponent<Movement>();
		return player;
	}

	/// <summary>The English table, as the scene's SavedLocalization loads it.</summary>
	internal static void LoadEnglish()
	{
		// LocalizationSys first, so that its first load does not run inside SavedLocalization.Awake.
		LocalizationSys.GetCount();
		GameObject go = new GameObject("SavedLocalization");
		go.SetActive(false);
		SavedLocalization loc = go.AddComponent<SavedLocalization>();
		loc.languages = new SavedLocalization.LanguageContainer[] { new SavedLocalization.LanguageContainer() {
			name = "English", code = "en", file = "subtitles_en.xml",
			android = new System.Collections.Generic.List<LocalizationSys.LocElement>(),
			androidTV = new System.Collections.Generic.List<LocalizationSys.LocElement>() } };
		go.SetActive(true);
	}

	[Fact]
	public void PicksTheNearerTargetUntilOneIsChosenAndShowsItsName()
	{
		LoadEnglish();
		MakePlayer(Vector3.zero);
		TargetingMgr mgr = Make("TargetingMgr", Vector3.zero, typeof(TargetingMgr)).GetComponent<TargetingMgr>();
		mgr.maxAutoTargetRange = 1.5f;
		mgr.targetNameText = Make("TargetName", Vector3.zero, typeof(Text)).GetComponent<Text>();

		GameObject vent = Make("Vent", new Vector3(1.2f, 0f, 0f), typeof(Tel_Target_FireTrigger));
		vent.GetComponent<Tel_Target_FireTrigger>().targetName = "ID0007";
		GameObject locker = Make("Locker", new Vector3(0f, 0.8f, 0f), typeof(TargetingItem));
		locker.GetComponent<TargetingItem>().targetName = "ID0668";
		GameObject far = Make("Far", new Vector3(4f, 0f, 0f), typeof(TargetingItem));

		EngineHost.Step(2);
		Assert.Equal(3, mgr.targetable.Count);
		Assert.Same(locker, mgr.GetCurrentTarget());
		Assert.False(mgr.targetingIsManual);
		Assert.Equal(LocalizationSys.GetWithKey("ID0668"), mgr.targetNameText.text);

		// A chosen target holds although another is nearer, and its power-target name shows.
		mgr.SetTarget(vent);
		EngineHost.Step(2);
		Assert.Same(vent, mgr.GetCurrentTarget());
		Assert.True(mgr.targetingIsManual);
		Assert.Equal(LocalizationSys.GetWithKey("ID0007"), mgr.targetNameText.text);

		// Once it is gone, the nearest within range is taken again; the far one never is.
		vent.SetActive(false);
		EngineHost.Step(1);
		Assert.Same(locker, mgr.GetCurrentTarget());
		Assert.False(mgr.targetingIsManual);
		locker.SetActive(false);
		EngineHost.Step(1);
		Assert.Null(mgr.GetCurrentTarget());
		Assert.Equal(string.Empty, mgr.targetNameText.text);
	}
}
