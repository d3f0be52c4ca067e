/*
 * Waits delay seconds after Start, then checks once whether the referenced house's card count
 * satisfies a comparison with amount, and if so activates objectToEnable; it never deactivates it.
 */
using UnityEngine;

public class CardAmountEnabler : MonoBehaviour {

    public CardHouseBehaviour cardHouseBehaviour;

    public GameObject objectToEnable;

    public int amount;

    public float delay = 1f;

    public Mode mode = Mode.GREATER;


    public enum Mode {
        LESS,
        GREATER,
        EQUAL
    }

	// Use this for initialization
	void Start () {
        Invoke("CheckCards", delay);	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

    /// <summary>
    /// The modes compare amount against the card count. For example, with amount 3, LESS fires when
    /// there are 4 or more cards, GREATER when there are 2 or fewer, and EQUAL only when there are
    /// exactly 3.
    /// </summary>
    void CheckCards() {
        switch (mode) {
            case Mode.LESS:
                if (amount < cardHouseBehaviour.NumberOfCards) {
                    objectToEnable.SetActive(true);
                }
                break;
            case Mode.GREATER:
                if (amount > cardHouseBehaviour.NumberOfCards) {
                    objectToEnable.SetActive(true);
                }
                break;
            case Mode.EQUAL:
                if (amount == cardHouseBehaviour.NumberOfCards) {
                    objectToEnable.SetActive(true);
                }
                break;
            default:
                break;
        }
    }
}
