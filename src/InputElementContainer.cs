using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A row of the controls menu: one action's name and, on its two Buttons, its binding per input
/// column. Pressing a Button starts MenuMgr's capture of a new key for that column.
/// </summary>
public class InputElementContainer : MonoBehaviour
{
	public Text actionName;

	CustomButton data;

	void Start()
	{
		Button[] buttons = GetComponentsInChildren<Button>(true);
		for(int i = 0; i < buttons.Length; i++)
		{
			int column = i;
			buttons[i].onClick.AddListener(delegate()
			{
				buttons[column].interactable = false;
				MenuMgr.GetInstance().cb_ChangeInput(gameObject, column);
			});
		}
	}

	/// <summary>
	/// The row's own copy, edited in place by the capture.
	/// </summary>
	public CustomButton GetData()
	{
		return data;
	}

	/// <summary>
	/// Shows a copy of cb. null stores the edited copy in InputManager's list in place of the
	/// action's entry, as a new instance.
	/// </summary>
	public void SetData(CustomButton cb)
	{
		if(cb == null)
		{
			cb = data;
			var list = InputManager.GetInstance().buttonList;
			list[list.FindIndex(b => b.name == cb.name)] = cb;
		}
		data = new CustomButton();
		data.CopyFrom(cb);

		if(actionName)
			actionName.text = data.name;
		Button[] buttons = GetComponentsInChildren<Button>(true);
		for(int i = 0; i < buttons.Length; i++)
			buttons[i].GetComponentInChildren<Text>(true).text = InputManager.GetButtonNameFromObject(data, i);
	}
}
