/*
 * Shows or hides its object by moving it 2000 units up in local y rather than deactivating it.
 * hideWhenSubmit swaps the meaning of ShowSubmit and HideSubmit, so such instances appear exactly
 * when the others disappear. Start records the visible position and begins in the HideSubmit
 * state.
 */
using UnityEngine;

public class SubmitScores : MonoBehaviour
{
	private Vector3 originalLocalPosition;
	private Vector3 hiddenPosition;
	
	public bool hideWhenSubmit;
	
	void Awake()
	{
	}
	
	// Use this for initialization
	void Start ()
	{
		originalLocalPosition = transform.localPosition;
		hiddenPosition = originalLocalPosition;
		hiddenPosition.y += 2000;

		HideSubmit();
	}
	
	void DoShow()
	{
		transform.localPosition = originalLocalPosition;
	}
	
	void DoHide()
	{
		transform.localPosition = hiddenPosition;
	}
	
	void ShowSubmit()
	{
		if ( hideWhenSubmit )
		{
			DoHide();
		}
		else
		{
			DoShow();
		}
	}
	
	void HideSubmit()
	{
		if ( hideWhenSubmit )
		{
			DoShow();
		}
		else
		{
			DoHide();
		}
	}
}
