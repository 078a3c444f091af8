/*
 * A tap button that steps a named integer option in GameOptions through the values in stateValues.
 * It shows the sprite animation whose index is the position of the current value in that array.
 * The option changes only in TouchEnded when the finger lifts over the collider, and
 * optionalMessageHandler is then told through HandleOptionChanged. firstframe defers the first
 * sprite refresh to LateUpdate after Start or OnStateSet. bEnteredOnDisable refreshes the sprite
 * when the object is enabled again.
 */
using UnityEngine;

public class GameButtonMulti : TouchHandlerUiShowHide
{
    public PackedSprite packedSprite;
	public string propertyName;
	public MonoBehaviour optionalMessageHandler;
	public int[] stateValues;
	
	private bool bEnteredOnDisable;
	
	private bool firstframe = false;
	
	public void Awake()
	{
		SetLayerId(GameInput.LAYER_GAMEBUTTONS);
	}
	
	public void OnStateSet()
	{
		firstframe = true;
	}
	public override void OnEnable()
	{
		base.OnEnable();
		
		if ( bEnteredOnDisable )
		{
			SetButtonUp();
			bEnteredOnDisable = false;
		}
	}

	public override void OnDisable()
	{
		// The flag is set before the base call, which may unregister the handler when the object
		// is deactivated.
		bEnteredOnDisable = true;
		base.OnDisable();
	}
	
	public override void Start()
	{
		base.Start();
		
		firstframe = true;
	}
	
	public void LateUpdate()
	{
		if ( firstframe )
		{
			firstframe = false;
			SetButtonUp();
		}
	}
    public void SetButtonDown()
    {
		// Both press and release show the animation for the option's current value, so the visible
		// change comes only from TouchEnded stepping the value.
		int state = GetIndex( GameOptions.GetIntProperty( propertyName ) );
		
        packedSprite.PlayAnim(state);
    }

    public void SetButtonUp()
    {
		int state = GetIndex( GameOptions.GetIntProperty( propertyName ) );
		
		packedSprite.PlayAnim(state);
    }

    public bool Touched(Vector3 v)
    {
		Ray r = packedSprite.renderCamera.ScreenPointToRay(v);
		RaycastHit rh;
		return collider.Raycast(r, out rh, 1000f);
    }
	
    public override int TouchBegan(Vector3 v)
    {
        if (Touched(v))
        {
            TouchMoved(v);
            return TouchHandler.RESULT_HANDLED;
        }
        return TouchHandler.RESULT_IGNORED;
    }


    public override void TouchMoved(Vector3 v)
    {
        if (Touched(v))
        {
            SetButtonDown();
        }
        else
        {
            SetButtonUp();
        }
    }
	
	/// <summary>
	/// This returns the position of v in stateValues, or 0 when v is not present, so an unexpected
	/// stored value shows the first state.
	/// </summary>
	int GetIndex( int v )
	{
		int i;
		for ( i = 0; i< this.stateValues.Length; i++ )
		{
			if ( stateValues[i] == v )
			{
				return i;
			}
		}
		return 0;
	}
	
    public override void TouchEnded(Vector3 v)
    {
        SetButtonUp();
        if (Touched(v))
        {
			// For example, with stateValues {0, 1} and a stored 1, the index 1 becomes 2, wraps to
			// 0, and 0 is written. An unlisted stored value counts as index 0, so the next value
			// is stateValues[1].
			int s = GetIndex( GameOptions.GetIntProperty( propertyName ) ) + 1;
			if ( s >= stateValues.Length )
				s = 0;
			GameOptions.SetIntProperty( propertyName, stateValues[ s] );
			if ( optionalMessageHandler != null )
			{
				optionalMessageHandler.SendMessage("HandleOptionChanged", propertyName, SendMessageOptions.DontRequireReceiver);
			}
			
			SetButtonUp();
        }
    }
}
