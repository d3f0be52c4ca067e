/*
 * Opens one collection card at a time by parenting it to the main camera and tweening it up to
 * triple size, then fills a text area with its data. Closing tweens it back to where it came from.
 * animationRunning and cardOpened guard the sequence. Opening needs both false, closing needs the
 * card open and no tween running. The tweens are SimpleMoveTween components whose callbacks update
 * these flags and release the scroll lock, and the return callback unlocks the navigator.
 */
using UnityEngine;
using static ExtensionMethods;

public class CardSelectionBehaviour : MonoBehaviour {

    public AnimationCurve positionChangeCurve; // the animation curve to be used in the note flipping effect
    public GameObject textArea; // the main note that appers when a note is selected - children purposeful only

    public MenuNavigator menuNavigator;

    /// <summary>
    /// True from the start of either tween until its callback, blocking both opening and closing.
    /// </summary>
    bool animationRunning;

    Transform mainCam;

    /// <summary>
    /// Saved on opening so the return tween and reparenting restore the card exactly.
    /// </summary>
    Transform originalParent;
    Vector3 originalPosition;
    Vector3 originalScale;

    CollectionCard selectedCard;

    /// <summary>
    /// Read by CardCollectionManager to decide whether a selection closes or opens a card.
    /// </summary>
    public bool cardOpened;

    [Header("Audio Clips")]
    public AudioClip selectCardSound;
    public AudioClip unselectCardSound;

    void Start() {
        mainCam = GameObject.FindWithTag("MainCamera").transform;
    }

    void Awake() {
        MessageSystem.AddListener<CollectionCard>("SelectCardFromCollection",OpenNewCard);
    }

    void OnEnable() {
        // Clears a flag that, if left set at disable, would block every later open.
        animationRunning = false;
    }

    public void OpenNewCard(CollectionCard collectionCard) {
        OpenNewCardIfPossible(collectionCard);
    }

    public bool OpenNewCardIfPossible(CollectionCard collectionCard) {

        if (cardOpened || animationRunning) {
            return false;
        }

        collectionCard.RemoveNewTabIfExists();

        GameObject newCard = collectionCard.card;

        selectedCard = collectionCard;

        originalPosition = newCard.transform.position;
        originalScale = newCard.transform.localScale;
        // Captured before reparenting, while position is still in the collection's space.
        originalParent = collectionCard.card.transform.parent;

        // Makes the tween's local end position relative to the camera, so the card lands in view
        // whatever the scroll.
        newCard.transform.parent = mainCam;

        MessageSystem.Broadcast<bool>("Lock2DCardCollectionScroll", true);

        MessageSystem.Broadcast<AudioClip, float, float>("PlaySound", selectCardSound, 1, 1);

        StartBringClose();

        return true;
    }

    void ReadCardDataToTextArea() {
        CardData selectedCardData = selectedCard.data;

        tk2dTextMesh[] meshes = textArea.GetComponentsInChildren<tk2dTextMesh>();

        // Assumes at least three text meshes, in hierarchy order: name, hint, then flavor text.
        meshes[0].text = selectedCardData.name;
        meshes[1].text = selectedCardData.hint;
        if (selectedCardData.isUnlocked) {
            // "NEWLINE" markers become line breaks; locked cards show name and hint only.
            meshes[2].text = selectedCardData.flavorText.Replace("NEWLINE", "\n");
        } else {
            meshes[2].text = string.Empty;
        }
    }

    public void StartBringClose() {

        animationRunning = true;

        // The tween's Awake takes the card's current local position under the camera as its start.
        SimpleMoveTween tween = selectedCard.card.AddComponent<SimpleMoveTween>();

        tween.startScale = selectedCard.card.transform.localScale;
        // Grows x and y to 3 and keeps z, matching the start scale the return tween assumes.
        tween.endScale = new Vector3(3.0f, 3.0f, selectedCard.card.transform.localScale.z);

        tween.endPosition = new Vector3(2.5f, 3.0f, 0.1f);

        tween.curve = positionChangeCurve;
        tween.callback = BringCloseCallback;
        tween.useLocalPosition = true;

    }

    public void BringCloseCallback() {

        // The text appears only once the card has arrived.
        textArea.SetActive(true);
        animationRunning = false;

        cardOpened = true;

        MessageSystem.Broadcast<bool>("Lock2DCardCollectionScroll", false);
       
        ReadCardDataToTextArea();

    }



    public void ReturnAction() {

        if (animationRunning || !cardOpened) {
            return;
        }

        animationRunning = true;
        cardOpened = false;

        textArea.SetActive(false);
        // Removes any tween still on the card so two tweens never drive it at once.
        Destroy(selectedCard.card.GetComponent<SimpleMoveTween>());

        StartReturnAnimation();
        // Reparenting after the tween is set keeps the world position. Because the return tween
        // runs in world space, the change of parent does not bend its path.
        selectedCard.card.transform.parent = originalParent;

        MessageSystem.Broadcast<AudioClip, float, float>("PlaySound", unselectCardSound, 1, 1);
    }

    public void StartReturnAnimation() {

        SimpleMoveTween tween = selectedCard.card.AddComponent<SimpleMoveTween>();

        tween.startScale = new Vector3(3.0f, 3.0f, selectedCard.card.transform.localScale.z);
        tween.endScale = originalScale;

        tween.startPosition = selectedCard.card.transform.position;
        tween.endPosition = originalPosition ;

        tween.curve = positionChangeCurve;

        tween.useLocalPosition = false;

        tween.callback = returnAnimationCallback;
    }

    public void returnAnimationCallback() {

        MessageSystem.Broadcast<bool>("Lock2DCardCollectionScroll", false);
        animationRunning = false;
        // Releases the navigator lock set when the card was opened from a track.
        menuNavigator.LockCurrent = false;
    }

    public void RemoveNewTabIfExists(CollectionCard collectionCard) {
        if (collectionCard.data.isUnlocked) {
            Transform t = collectionCard.card.transform.FindChild("NewCardOpenedTab(Clone)");
            if (t != null) {
                t.gameObject.SetActive(false);
            }
        }
    }

}
