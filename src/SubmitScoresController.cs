/*
 * On Submit, plays "Done" on the button, waits half a second, then sends MainFromOptions to the
 * main menu controller. OnStateSet resets the button to the same "Done" animation.
 */
using System.Collections;
using UnityEngine;

public class SubmitScoresController : MonoBehaviour
{
    public PackedSprite submitButton;
    public MainMenuController mmc;

    void OnStateSet()
    {
        submitButton.PlayAnim("Done");
    }

    IEnumerator DoSubmit()
    {
        submitButton.PlayAnim("Done");

        yield return new WaitForSeconds(0.5f);

        mmc.SendMessage("MainFromOptions", SendMessageOptions.DontRequireReceiver);
    }

    void Submit()
    {
        StartCoroutine(DoSubmit());
    }
	
}
