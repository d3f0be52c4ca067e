/*
 * Passes each collision on to the optional rattler and holds the card's data.
 */
using UnityEngine;

public class CardBehaviour : MonoBehaviour {

    //rattles when sliding down or colliding
    public RattleMakerBehaviour rattler;

    public CardData cardData;
        
    public void OnCollisionEnter(Collision collision) {
        if(rattler != null) {
            rattler.OnCollisionEnter(collision);
        }
    }
}
