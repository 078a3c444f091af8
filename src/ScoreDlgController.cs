/*
 * A two-step score dialog. OnStateSet resets it to a congratulations message with a "More" button.
 * The first More call switches to a scores message with an "End" button. The second call goes
 * through Skip, which asks the MainMenuController to show score submission.
 */
using UnityEngine;

public class ScoreDlgController : MonoBehaviour
{
    const int STATE_CONGRATS = 0;
    const int STATE_LETSLOOKATSCORES = 1;
	
	public PackedSprite msgText;
	public PackedSprite scoreGirl;
	public PackedSprite moreEndButton;
	public MainMenuController mmc;
	
    int dlgState;
	
	// Use this for initialization
	void Start () {
	}
	
	void OnStateSet()
	{
		ScoreStart();
	}

    void ScoreStart()
    {
        dlgState = STATE_CONGRATS;
        UpdateSprites();
    }
	
    void UpdateSprites()
    {
        if (dlgState == STATE_CONGRATS)
        {
            msgText.PlayAnim("Congrats");
            moreEndButton.PlayAnim("More");
        }
        else if (dlgState == STATE_LETSLOOKATSCORES )
        {
            msgText.PlayAnim("Scores");
            moreEndButton.PlayAnim("End");
        }
    }

    void Skip()
    {
		// With DontRequireReceiver, nothing fails if the controller has no ShowScoreSubmit
		// handler.
		mmc.SendMessage("ShowScoreSubmit", SendMessageOptions.DontRequireReceiver);
    }

    void More()
    {
        if ( dlgState == STATE_CONGRATS )
        {
            dlgState = STATE_LETSLOOKATSCORES;
            UpdateSprites();
        }
        else if (dlgState == STATE_LETSLOOKATSCORES)
        {
            Skip();
        }
    }
}
