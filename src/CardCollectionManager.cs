/*
 * Lays out the collection's 2D cards in a grid and wires them to menu navigation, camera scrolling
 * and card opening. Start takes the cards from CardStorage and parents them to this object. It
 * gives each card a MenuNavigatorTrack that messages CardSelectedInTrack here, and wraps card,
 * data and track in a CollectionCard at the same index. It then deals the grid, adds new-card
 * tabs, links the tracks as a grid around HouseButtonTrack and routes InputManager to the
 * navigator. cardDeck2D, tracks, collectionCards and cardStorage.cardData must stay index-aligned,
 * because lookups go through Array.IndexOf on cardDeck2D.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

using static ExtensionMethods;

// this is attached to the 'world'
public class CardCollectionManager : MonoBehaviour, ITouchClickHandler {

    public GameObject newCardTab; // a 'new card' sign that can be attached to a card

    /// <summary>
    /// Filled from CardStorage in Start or BuildCardHouseForTest; its order defines every index
    /// used by the other arrays.
    /// </summary>
    GameObject[] cardDeck2D; // the 2d cards in the world - MenuNavigation compatible

    public CardStorage cardStorage;

    [Header("Checking Card Info")]
    Transform mainCam;
    public AnimationCurve positionChangeCurve; // the animation curve to be used in the note flipping effect
    public ScrollAndSelectBehaviour scrollAndSelectBehaviour;

    [Header("Menu Navigation")]
    public MenuNavigator menuNavigator;
    public InputManager inputManager;
    MenuNavigatorTrack[] tracks;
    /// <summary>
    /// Start links its UP to the last track and its other directions to the first, and passes it as
    /// every edge exit of the grid.
    /// </summary>
    public MenuNavigatorTrack HouseButtonTrack; // the track found when pressing 'down'

    public CollectionCard[] collectionCards; // a array of card - classes containing convenience accessors for everything

    /// <summary>
    /// When false, CurrentSelectionChanged only closes the open card and leaves the camera where it
    /// is.
    /// </summary>
    public bool moveToCurrentSelection; // use the camera to go to the track the player is at?

    CardSelectionBehaviour cardSelectionBehaviour;

    [Header("Dealing of Cards")]
    public float horizontalMargin = 1.0f;
    public float verticalMargin = 1.0f;
    /// <summary>
    /// Also the column count given to CreateLinksFor2DGrid, so the links line up with the dealt
    /// rows.
    /// </summary>
    public int cardsOnOneRow = 4;

    public void CenterCameraOnTrackMovement(MenuNavigatorTrack mnt) {

        Vector3 newPosition = mainCam.transform.position;

        // Keeps the camera 3 units below the selected track on every navigator move.
        newPosition.y = mnt.transform.position.y - 3.0f;

        mainCam.transform.position = newPosition;
    }

    void Start() {

        GameObject collectionRoot = GameObject.Find("MenuNavigator");
        if (collectionRoot != null) {
            menuNavigator = GameObject.Find("MenuNavigator").GetComponent<MenuNavigator>();
        }
        // mainCam is assigned only later in Start, so it must be set before any position change
        // reaches this handler.
        menuNavigator.CurrentPositionChanged += CenterCameraOnTrackMovement;
        cardSelectionBehaviour = GetComponent<CardSelectionBehaviour>();

        cardDeck2D = cardStorage.GetAll2DCards();

        // Both arrays are sized from the deck and filled in the same loop, which keeps card i,
        // track i and cardData[i] together.
        tracks = new MenuNavigatorTrack[cardDeck2D.Length];
        collectionCards = new CollectionCard[cardDeck2D.Length];

        for (int i = 0; i < cardDeck2D.Length; i++) {

                GameObject go = cardDeck2D[i];
                go.transform.parent = transform;
                go.transform.position = Vector3.zero;

                tracks[i] = go.AddComponent<MenuNavigatorTrack>();
                tracks[i].messageTarget = gameObject;
                // The track calls this method by name on messageTarget, so renaming
                // CardSelectedInTrack would break selection silently.
                tracks[i].functionName = "CardSelectedInTrack";

                collectionCards[i] = new CollectionCard(go,cardStorage.cardData[i],tracks[i]);
        }
            
        HouseButtonTrack.UP = tracks[tracks.Length-1];
        HouseButtonTrack.DOWN = tracks[0];
        HouseButtonTrack.LEFT = tracks[0];
        HouseButtonTrack.RIGHT = tracks[0];

        DealCardsOnGrid();

        // Looked up before CurrentPosition is set below, because both camera handlers read
        // mainCam.
        mainCam = GameObject.FindWithTag("MainCamera").transform;

        AddNewTabsToCards();

        inputManager.InputReceiver = menuNavigator;

        // Built after dealing so every track has its grid position.
        MenuNavigator.CreateLinksFor2DGrid(tracks, cardsOnOneRow, HouseButtonTrack, HouseButtonTrack, HouseButtonTrack, HouseButtonTrack);

        menuNavigator.CurrentPosition = tracks[0];
        menuNavigator.CurrentPositionChanged += CurrentSelectionChanged;

        StatDataAccess.StoreNewCardsOpened(false);
    }

    /// <summary>
    /// Editor-only way to rebuild the deck without entering play mode; it reads CardStorage from
    /// this object, not the inspector field.
    /// </summary>
    [ContextMenu("Deal Cards")]
    public void BuildCardHouseForTest() {

        cardStorage = GetComponent<CardStorage>();
        cardDeck2D = cardStorage.GetAll2DCards();

        tracks = new MenuNavigatorTrack[cardDeck2D.Length];
        collectionCards = new CollectionCard[cardDeck2D.Length];

        for (int i = 0; i < cardDeck2D.Length; i++) {

            GameObject go = cardDeck2D[i];
            go.transform.parent = transform;
            go.transform.position = Vector3.zero;

            tracks[i] = go.AddComponent<MenuNavigatorTrack>();
            tracks[i].messageTarget = gameObject;
            tracks[i].functionName = "CardSelectedInTrack";

            collectionCards[i] = new CollectionCard(go, cardStorage.cardData[i], tracks[i]);
        }

        HouseButtonTrack.UP = tracks[0];
        HouseButtonTrack.DOWN = tracks[0];
        HouseButtonTrack.LEFT = tracks[0];
        HouseButtonTrack.RIGHT = tracks[0];

        DealCardsOnGrid();
    }

    public void CurrentSelectionChanged(MenuNavigatorTrack currentTrack) {

        // Any move of the selection first closes an open card; ReturnAction does nothing when none
        // is open.
        cardSelectionBehaviour.ReturnAction();

        if (!moveToCurrentSelection) {
            return;
        }

        // diff is the track's height above the camera. For example, a track at y -3 with the
        // camera at -1 gives -2, below 1, so the camera moves to -4. A track at 7 with the camera
        // at 0 gives 7, above 5, so the camera moves to 2. Together the two checks keep the track
        // between 1 and 5 units above the camera.
        float diff = currentTrack.transform.position.y - mainCam.transform.position.y;

        if ( diff < 1.0f) {
            Vector3 newPosition = mainCam.transform.position;
            newPosition.y = currentTrack.transform.position.y - 1.0f;
            mainCam.transform.position = newPosition;
        }

        if (diff > 5.0f) {
            Vector3 newPosition = mainCam.transform.position;
            newPosition.y = currentTrack.transform.position.y - 5.0f;
            mainCam.transform.position = newPosition;
        }

    }

    void OnEnable() {

        MessageSystem.Broadcast<FadeCallback>("UnfadeFromBlack", null);

        menuNavigator.LockCurrent = false;
        // Skips the first enable, when Time.time is still zero or the deck has not been filled.
        // Later enables remove leftover tweens that would otherwise keep moving cards, re-deal the
        // grid and return to the first card.
        if (Time.time > 0.0f && cardDeck2D != null) {
            foreach (GameObject go in cardDeck2D) {
                if (go.GetComponent<SimpleMoveTween>() != null) {
                    Destroy(go.GetComponent<SimpleMoveTween>());
                }
            }
            DealCardsOnGrid();

            menuNavigator.CurrentPosition = tracks[0];
        }
    }

    [ContextMenu("Deal Cards")]
    void DealCardsOnGrid() {
        int h = 0;

        for (int i = 0; i < cardDeck2D.Length; i++) {
            // h rises at the first card of each row, so with 4 per row and margins of 1, card 0
            // sits at (0,-1) and card 5 at (1,-2).
            if (i % cardsOnOneRow == 0) {
                h++;
            }

            cardDeck2D[i].transform.parent = transform;
            cardDeck2D[i].transform.position = new Vector3((float)(i % cardsOnOneRow) * horizontalMargin, h * -verticalMargin, transform.position.z);
            cardDeck2D[i].transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
        }
    } 

    public void AddNewTabsToCards() {
        CardData[] cards = cardStorage.cardData;

        foreach(CollectionCard cc in collectionCards) {
            // Only unlocked cards that were never opened get a tab. Its local z of -0.1 puts it
            // just in front of the card, and freshTab is stored so CollectionCard can hide it.
            if (cc.data.isUnlocked && !cc.data.hasBeenOpenedFirstTime) {
                GameObject newTab = Instantiate(newCardTab) as GameObject;
                newTab.transform.parent = cc.card.transform;
                newTab.transform.localPosition = new Vector3(0.0f, 0.0f, -0.1f);

                cc.freshTab = newTab;
            }
        }
    }

    public void RemoveNewTabIfExists(GameObject card) {
        // card must be one of cardDeck2D; the tab is found by the name its instantiated clone
        // gets.
        int id = Array.IndexOf(cardDeck2D,card);
        if (cardStorage.cardData[id].isUnlocked) {
            Transform t = card.transform.FindChild("NewCardOpenedTab(Clone)");
            if (t != null) {
                t.gameObject.SetActive(false);
            }
            cardStorage.cardData[id].hasBeenOpenedFirstTime = true;
        }
    }

    public void ClickAction(GameObject go) {

        CollectionCard cc = GetCollectionCard(go);

        bool cardOpened = GetComponent<CardSelectionBehaviour>().OpenNewCardIfPossible(cc);

        if (cardOpened) {
            // Moves keyboard navigation to the clicked card, but only when the open went through.
            menuNavigator.CurrentPosition = cc.track;
        }
    }

    public void ReturnAction() {}

    public void CardSelectedInTrack() {
        // Toggles the open card. Otherwise it finds the card under the navigator and opens it,
        // then locks the navigator so arrow input cannot move away. CardSelectionBehaviour's
        // return callback clears that lock.
        if (cardSelectionBehaviour.cardOpened) {
            cardSelectionBehaviour.ReturnAction();
        } else {
            for (int i = 0; i <collectionCards.Length; i++) {
                if (collectionCards[i].track.Equals(menuNavigator.CurrentPosition) ){
                    cardSelectionBehaviour.OpenNewCardIfPossible(collectionCards[i]);
                    menuNavigator.LockCurrent = true;
                    break;
                }
            }
        }
    }

    void Update() {
        if (Input.GetMouseButtonDown(0)) {
            // A left click anywhere closes an open card.
            GetComponent<CardSelectionBehaviour>().ReturnAction();
        }

        if (Input.GetKeyDown(KeyCode.Escape)) {
            OnGoToCardHouse();
        }
       
    }

    public CollectionCard GetCollectionCard(GameObject go) {
        // Relies on collectionCards and cardDeck2D sharing index order.
        return collectionCards[Array.IndexOf(cardDeck2D, go)];
    }

    public void OnGoToCardHouse() {

        MessageSystem.Broadcast<bool>("ChangeSceneToCardHouse",true);
        
    }

    void LoadCardHouseScene() {

    }

}
