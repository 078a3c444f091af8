/*
 * A TouchHandler that shows and hides its GameObject by setting active, which triggers the base
 * class's unregistering and re-registering.
 */
using UnityEngine;

public class TouchHandlerUiShowHide : TouchHandler
{
	
	public void UiShow()
	{
        Debug.Log("UiShow" + this.name );
		gameObject.active = true;
	}
	
	public void UiHide()
	{
		gameObject.active = false;
	}
}
