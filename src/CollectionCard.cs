using UnityEngine;

// the collection card associates all things to do with a card into one
// the result is easy access to everything based on one object knowing everything
public class CollectionCard {

    public GameObject card; // the 2d card associated with this collection card
    public CardData data;
    public MenuNavigatorTrack track;
    public GameObject freshTab; // if it hasn't been looked at the freshTab class will be set and set active on retrieval

    public GameObject highlightObject;
    readonly string highlightRoot = "Prefabs/Cards/SelectionIndicator";

    public CollectionCard(GameObject card, CardData data, MenuNavigatorTrack track) {

        this.card = card;
        this.data = data;
        this.track = track;

        AddColliderToCard();
        AddTrackHighlightElement();
    }

    public void RemoveNewTabIfExists() {

        if (freshTab == null) {
            return;
        }

        freshTab.SetActive(false);

        // Records the first opening under the card's name, so card names are expected to be
        // unique.
        StatDataAccess.StoreCardOpenedFirstTime(this.data.name, true);
    }

    void AddColliderToCard() {
        BoxCollider newColl = card.AddComponent<BoxCollider>();
        // Height is the card's 1 unit width divided by 0.64, scaled by 0.9: about 1.41 units.
        newColl.size = new Vector3(1.0f,(1/0.64f) * 0.9f,0.1f);
        newColl.isTrigger = true;
    }

    void AddTrackHighlightElement() {
        // Requires the prefab to exist in Resources at this path, or the cast receives null.
        highlightObject = (GameObject)GameObject.Instantiate(Resources.Load(highlightRoot));
        highlightObject.transform.parent = this.card.transform;
        track.highLight = highlightObject;
    }
}
