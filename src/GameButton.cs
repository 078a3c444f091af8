/*
 * A touch push button on the game-buttons input layer. Its sprite switches between a "Down" and a
 * "Normal" look as the finger moves on or off its collider. When the finger lifts over the button,
 * it sends targetMessage to targetObject. GameInput calls TouchBegan, TouchMoved and TouchEnded
 * for the finger it routes here, and each hit test raycasts from the sprite's render camera.
 * Prepare runs in both Awake and Start so the layer id is set before the base Start registers the
 * handler.
 */
using UnityEngine;

public class GameButton : TouchHandlerUiShowHide
{
    public const int BUTTON_NORMAL = 1;
    public const int BUTTON_DOWN = 2;

    private PackedSprite packedSprite;
	
	public MonoBehaviour targetObject;
	public string targetMessage;

    /// <summary>
    /// The animation is replayed only when the state actually changes, so a stream of Moved events
    /// inside the button does not restart "Down" every frame.
    /// </summary>
    int buttonState = BUTTON_NORMAL;

	public void Prepare()
	{
		SetLayerId(GameInput.LAYER_GAMEBUTTONS);
		
        buttonState = BUTTON_NORMAL;
        packedSprite = GetComponent<PackedSprite>();
	}
	
	public void Awake()
	{
		Prepare();
	}

	public override void Start()
	{
		Prepare();
		base.Start();
	}
    public void SetButtonDown()
    {
        if (buttonState != GameButton.BUTTON_DOWN)
        {
            buttonState = GameButton.BUTTON_DOWN;
            // Sprites without a "Down" animation fall back to their static frame, and "Normal"
            // below does the same.
            if (packedSprite.GetAnim("Down") != null)
            {
                packedSprite.PlayAnim("Down");
            }
            else
            {
                packedSprite.RevertToStatic();
            }
        }
    }

    public void SetButtonUp()
    {
        if (buttonState != GameButton.BUTTON_NORMAL)
        {
            buttonState = GameButton.BUTTON_NORMAL;
            if (packedSprite.GetAnim("Normal") != null)
            {
                packedSprite.PlayAnim("Normal");
            }
            else
            {
                packedSprite.RevertToStatic();
            }
        }
    }

    public bool Touched(Vector3 v)
    {
		Ray r = packedSprite.renderCamera.ScreenPointToRay(v);
		RaycastHit rh;
		// Hits farther than 1000 units along the ray count as misses.
		return collider.Raycast(r, out rh, 1000f);
    }

    public override int TouchBegan(Vector3 v)
    {
        if (Touched(v))
        {
            // Pressing goes through TouchMoved so the first contact already shows the down state.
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
	
    public override void TouchEnded(Vector3 v)
    {
        // The sprite is released whatever the end position, but the message fires only if the
        // finger lifts over the button, so dragging off cancels the press.
        SetButtonUp();
        if (Touched(v))
        {
            if ( targetObject != null )
            {
                targetObject.SendMessage( targetMessage, SendMessageOptions.DontRequireReceiver );
            }
        }
    }
}
