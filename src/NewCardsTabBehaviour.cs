/*
 * Hides itself on enable unless the new-cards flag is set.
 */
using UnityEngine;

public class NewCardsTabBehaviour : MonoBehaviour {

    void OnEnable() {
        if (!StatDataAccess.RetrieveNewCardsOpenedFlag()) {
            gameObject.SetActive(false);
        }
    }
}
