using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Fans the cards into an arc. Each card sits in its own pivot "root" object at yOffset from the
/// center, and the roots are turned toward evenly spaced angles.
/// </summary>
public class CardHandBehaviour : MonoBehaviour {

    public bool useSoftLimits;

    public List<GameObject> cards; // cards to be dealt
    public GameObject cardPrefab; // used only for debug of adding cards
    float currentAngleRange;
    List<GameObject> roots;
    List<float> targetAngles = new List<float>();

    public float cardsAngleRangeMax = 60; // if usesoftlimits is true this is the max
    public float cardsAngleOffset = 20; // how many degreees apart the cards are

    public float yOffset = 1.0f; // the elongation of the cards from the center
    public float turnSpeed = 1.0f;

    void Awake() {
        roots = new List<GameObject>();

        if (cards == null) {
            cards = new List<GameObject>();
        } else {

            // A copy is taken because AddCards appends to the cards list, and iterating the same
            // list would loop over itself.
            List<GameObject> list = new List<GameObject>(cards);
            cards.Clear();
            AddCards(list,yOffset);
        }
    }

	void Update () {

        // A change in count means a card was removed or reparented from outside, so stale roots
        // are cleaned up and the angles are recalculated.
        if (cards.Count != roots.Count) {
            CheckRoots();
            CalculateAngles();
        }

        MoveCards();
	}

    [ContextMenu("Calculate Angles")]
    void CalculateAngles() {

        targetAngles = new List<float>(roots.Count); // set the list to 0 to avoid double up

        if (useSoftLimits) {
            // soft limit for number of cards
            currentAngleRange = cardsAngleOffset*cards.Count;
            if (currentAngleRange > cardsAngleRangeMax) {
                currentAngleRange = cardsAngleRangeMax;
            }
        } else {
            currentAngleRange = cardsAngleRangeMax;
        }

        // here the beginning is calculated ... Find the half and the rotation for these things
        float singleRange = currentAngleRange / cards.Count; // some weird math here is required to get an even spread of the cards
        float beginningAngle = -(currentAngleRange / 2.0f);
        beginningAngle += singleRange/2.0f;

        for (int i = 0; i < cards.Count; i++) { // kinda the location for the wierdMath

            targetAngles.Add(beginningAngle + (singleRange * i)); 
        }
    }

    void MoveCards() {
        for (int i = 0; i < roots.Count; i++) {
            // Eases each root toward its target angle. LerpAngle takes the short way around the
            // 0/360 wrap.
            roots[i].transform.localEulerAngles = new Vector3(0, 0, Mathf.LerpAngle(roots[i].transform.localEulerAngles.z, targetAngles[i], turnSpeed * Time.deltaTime));
        }
    }

    // scan through the card array and clean out old roots
    void CheckRoots() {
        List<GameObject> rootsFromHand = new List<GameObject>();

        foreach (GameObject card in cards) {
            // Every card must still have a parent, or this throws.
            rootsFromHand.Add(card.transform.parent.gameObject);
        }

        for (int i = roots.Count-1; i >= 0; i--) {
            if (!rootsFromHand.Contains(roots[i])) {
                Destroy(roots[i]);
                roots.RemoveAt(i);
            }
        }
    }

    public void AddCard(GameObject card) {
        AddCard(card, yOffset);
    }

    public void AddCard(GameObject card, float yOffset) {
        GameObject nPR = new GameObject("root");

        nPR.transform.parent = transform;
        nPR.transform.localPosition = Vector3.zero;

        roots.Add(nPR);

        // move the card into the new object says hello
        card.transform.parent = nPR.transform;
        card.transform.localPosition = new Vector3(0.0f, yOffset);

        cards.Add(card);

        // reorder the roots
        float offset = 1.0f / roots.Count;
        for (int i = 0; i < roots.Count; i++) {
            roots[i].transform.localPosition = new Vector3(0, 0, offset*i);
        }

        CalculateAngles();
    }

    public void AddCards(GameObject[] cards, float yOffset) {
        AddCards(new List<GameObject>(cards), yOffset);
    }

    public void AddCards(GameObject[] cards) {
        AddCards(new List<GameObject>(cards), yOffset);
    }

    public void AddCards(List<GameObject> cards) {
        AddCards(new List<GameObject>(cards), yOffset);
    }

    // adds one card after another
    public void AddCards(List<GameObject> newCards, float yOffset) {

        foreach (GameObject card in newCards) {
            AddCard(card, yOffset);
        }
    }

    // Returns the removed card
    public GameObject RemoveCard() {

        GameObject mPR = roots[roots.Count - 1];

        cards.Remove(mPR.transform.GetChild(0).gameObject);
        roots.Remove(mPR);

        CheckRoots();
        CalculateAngles();

        // The root is not destroyed, and the card stays its child.
        return mPR.transform.GetChild(0).gameObject;
    }

    [ContextMenu("Add Card")]
    public void DebugAddCard() {
        if (cardPrefab != null) {
            GameObject tempCard = Instantiate(cardPrefab) as GameObject;
            AddCard(tempCard, yOffset);
        }
    }

    [ContextMenu("Add 3 Cards")]
    public void DebugAdd3Cards() {
        if (cardPrefab != null) {
            for(int i = 0; i < 3; i++) {
                GameObject tempCard = Instantiate(cardPrefab) as GameObject;
                AddCard(tempCard, yOffset);
            }
        }
    }

    [ContextMenu("Remove Last")]
    public void DebugRemoveLast() {
        GameObject mPR = roots[roots.Count-1];

        cards.Remove(mPR.transform.GetChild(0).gameObject);
        roots.Remove(mPR);

        Destroy(mPR);

        CheckRoots();
        CalculateAngles();
    }

    [ContextMenu("Remove Random")]
    public void DebugRemoveRandom() {
        GameObject mPR = roots[Random.Range(0, roots.Count)];

        cards.Remove(mPR.transform.GetChild(0).gameObject);
        roots.Remove(mPR);

        Destroy(mPR);

        CheckRoots();
        CalculateAngles();
    }

    [ContextMenu("Remove Random 3")]
    public void DebugRemoveRandom3() {
        for (int i = 0; i < 3; i++) {
            GameObject mPR = roots[Random.Range(0, roots.Count)];

            cards.Remove(mPR.transform.GetChild(0).gameObject);
            roots.Remove(mPR);

            Destroy(mPR);
        }
        CheckRoots();
        CalculateAngles();
    }
}
