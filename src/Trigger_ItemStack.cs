/*
 * Each trigger activates the first inactive object in the stack, skipping empty slots; once all
 * are active, it does nothing.
 */
using UnityEngine;

public class Trigger_ItemStack : MonoBehaviour {
	
public GameObject[]	stack;
	
	public void OnTrigger () {
		for (int i = 0; i < stack.Length; i++) {
			if (!stack[i]) continue;
			if (!stack[i].activeSelf) {
				stack[i].SetActive(true);
				break;
			}
		}
	}
}
