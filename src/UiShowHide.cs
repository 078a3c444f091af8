/*
 * Shows or hides its GameObject through the active flag, with no touch registration involved.
 */
using UnityEngine;

public class UiShowHide : MonoBehaviour
{
	
	public void UiShow()
	{
		gameObject.active = true;
	}
	
	public void UiHide()
	{
		gameObject.active = false;
	}
}
