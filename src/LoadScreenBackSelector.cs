using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

/// <summary>
/// Deselect handler with empty bodies, so deselecting does nothing.
/// </summary>
public class LoadScreenBackSelector : MonoBehaviour, IDeselectHandler
{
	private Selectable sel;
	private Button back;

	// Use this for initialization
	void Start () 
	{
	}
	
	// Update is called once per frame
	void Update ()
	{
	}
	
	public void OnDeselect(BaseEventData eventData)
	{
	}
}
