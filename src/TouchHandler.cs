/*
 * The base class for objects that receive touches from GameInput. Subclasses choose a layer with
 * SetLayerId in Awake. Start registers with that layer and OnDestroy unregisters. When the whole
 * object is deactivated, OnDisable unregisters and sets OnDisableWasCalled so that OnEnable
 * registers again. By default TouchBegan ignores every touch and the other touch methods do
 * nothing.
 */
using UnityEngine;

public class TouchHandler : MonoBehaviour
{
	public const int RESULT_IGNORED = 0;
	public const int RESULT_HANDLED = 1;

	public int touchHandlerId = 0;
	public bool registered = false;
	public int layerId = -1;
	
	public bool OnDisableWasCalled = false;
	
	public void SetLayerId(int n)
	{
		if ( ! registered )
		{
			layerId = n;
		}
		else
		{
			Debug.LogError("SetLayerId must be called in Awake");
		}
	}
	
	public virtual void Start()
	{
		if ( layerId == -1 )
		{
			Debug.LogError("call SetLayerId in Awake"+name);
		}
		GameInput.Register(this, layerId);
	}
	
	public virtual void OnDestroy()
	{
		GameInput.Unregister(this, layerId);
	}
	
	public virtual void OnEnable()
	{
		if ( OnDisableWasCalled )
		{
			OnDisableWasCalled = false;
			// Registering again gives the handler a new touchHandlerId.
			GameInput.Register(this, layerId);
		}
	}
	
	public virtual void OnDisable()
	{
		// Disabling only this component while its object stays active keeps the handler
		// registered.
		if ( this.gameObject.active )
		{
		}
		else
		{
			OnDisableWasCalled = true;
			OnDestroy();
		}
	}
	
	public virtual int TouchBegan( Vector3 v )
	{
		return RESULT_IGNORED;
	}
	
	public virtual void TouchMoved( Vector3 v )
	{
	}
	
	public virtual void TouchEnded( Vector3 v )
	{
	}
}
