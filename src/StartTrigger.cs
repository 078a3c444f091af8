/*
 * Starts the clock once. The first trigger entry by an object on layer 8 broadcasts StartClock
 * through the "@Ui" root object's hierarchy, and later entries are ignored.
 */
using UnityEngine;

public class StartTrigger : MonoBehaviour
{
    bool bStarted;
	
	// Use this for initialization
	void Start () {
        bStarted = false;
	}

    void OnTriggerEnter(Collider other)
    {
        // START
        if ( ! bStarted )
        {
            if ( other.gameObject.layer == 8 )
            {
                bStarted = true;
				
                // The leading slash makes Find search from the scene root instead of this
                // transform's children.
                Transform t = transform.Find("/@Ui");
                if (t != null)
                {
                    t.BroadcastMessage("StartClock", SendMessageOptions.DontRequireReceiver);
                }
            }
        }
    }
	
}
