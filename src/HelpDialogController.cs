/*
 * Runs a help dialog as a three-state machine: greeting, a run of tips, then goodbye. Each More
 * message advances the state, and UpdateSprites redraws the character, text and button to match.
 * More in the end state calls EndHelp, which sends the main menu controller back to its main
 * screen and records in PlayerPrefs that help was completed.
 */
using UnityEngine;

public class HelpDialogController : MonoBehaviour 
{
	private const int STATE_GREETING = 0;
	private const int STATE_SHOWINGTIPS = 1;
	private const int STATE_END = 2;
	
	private const int tipcount = 11;
	
	private bool bAlreadyHelped;
	private int stateHelp;
	private int showingtip;
	/// <summary>
	/// The array is indexed by showingtip. It has 12 entries, one per tip index 0 to 11.
	/// </summary>
	private string[] emotes = 
		{
		"Happy",
		"Secret",
		"Concern",
		"Happy",
		"Secret",
		"Concern",
		
		"Shock",
		"Concern",
		"Shock",
		
		"Happy",
		"Shock",
		"Concern"
		}
	; 
			
	public PackedSprite moreEndButton;
	public PackedSprite dlgText;
	public MainMenuController mmc;
	public PackedSprite helpGirl;
	

	// Use this for initialization
	void Start () 
	{
		StartHelp();
	}
	
	void UpdateSprites()
	{
		if ( stateHelp == STATE_GREETING )
		{
			helpGirl.PlayAnim(0);
			moreEndButton.PlayAnim("More");
			if ( bAlreadyHelped )
			{
				dlgText.PlayAnim("Back");
			}
			else
			{
				dlgText.PlayAnim("Hello");
			}
		}
		else if ( stateHelp == STATE_SHOWINGTIPS )
		{
			helpGirl.PlayAnim(emotes[showingtip]);
			// Tip animations are named from 1, so index 0 plays "Tip1".
			dlgText.PlayAnim("Tip" + (showingtip+1));
		}
		else if ( stateHelp == STATE_END )
		{
			helpGirl.PlayAnim(0);
			dlgText.PlayAnim("Bye");
			// The button only changes in the greeting and end states, so during tips it keeps
			// showing "More".
			moreEndButton.PlayAnim("End");
		}
	}
	
	void StartHelp()
	{
		// Any nonzero stored value counts as already helped.
		bAlreadyHelped = (PlayerPrefs.GetInt("AlreadyHelped", 0) != 0);
		showingtip = 0;
		stateHelp = STATE_GREETING;
		UpdateSprites();
	}
	
	void EndHelp()
	{
		mmc.SendMessage("MainFromOptions", SendMessageOptions.DontRequireReceiver);
		showingtip = 0;
		stateHelp = STATE_GREETING;

		// After the first finish the greeting plays "Back" instead of "Hello", in this session and
		// the next ones.
		bAlreadyHelped = true;
		PlayerPrefs.SetInt("AlreadyHelped", 1);

		UpdateSprites();
	}
	
	void More()
	{
		if ( stateHelp == STATE_GREETING )
		{
			stateHelp = STATE_SHOWINGTIPS;
			showingtip = 0;
			UpdateSprites();
		}
		else if ( stateHelp == STATE_SHOWINGTIPS )
		{
			// showingtip climbs while it is below 11, so indexes 0 to 11 are all shown (Tip1 to
			// Tip12). The More after index 11 switches to the end state.
			if ( showingtip < tipcount)
			{
				showingtip++;
			}
			else
			{
				stateHelp = STATE_END;
			}
			UpdateSprites();
		}
		else if ( stateHelp == STATE_END )
		{
			EndHelp();
		}
	}
}
