/*
 * On the first entry by a car-layer object, tells every component under @Ui that the stage is
 * complete; later entries are ignored.
 */
using UnityEngine;

public class FinishTrigger : MonoBehaviour {

	const int LAYER_CAR = 8;

	bool bFinished;

	void Start() {
		bFinished = false;
	}

	void OnTriggerEnter( Collider other ) {
		if (!bFinished) {
			if (other.gameObject.layer == LAYER_CAR) {
				bFinished = true;
				Transform ui = transform.Find("/@Ui");
				if (ui != null) {
					ui.BroadcastMessage("StageComplete",SendMessageOptions.DontRequireReceiver);
				}
			}
		}
	}
}
