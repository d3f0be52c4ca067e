/*
 * Builds card GameObjects from CardData entries by loading prefabs from Resources. Each card shows
 * its own image when unlocked and a shared locked image otherwise, and gets a CardBehaviour that
 * links the data and the object both ways. The 2D version starts from a card base prefab. The 3D
 * version starts from an empty object and adds back and fill children, a movement component and a
 * physics body.
 */
using UnityEngine;

/// <summary>
/// Cards consist of multiple objects to handle different card skins.
/// This class provides assembling methods for these cards, so we can use them
/// in menu, unlock and awards screen.
/// </summary>
public static class CardAssembler
{
    static string lockedPath = "Prefabs/Cards/lockedCard";
    static string back1Path = "Prefabs/Cards/CardBack";
    static string namePath = "Prefabs/Cards/Name";
    static string fillPath = "Prefabs/Cards/CardFill";
    static string cardBasePath = "Prefabs/Cards/CardBase";
    static string lockImagePath = "Prefabs/Cards/lockImage";

    public static GameObject[] Assemble2DCards(CardData[] cardData)
    {
        GameObject[] cards = new GameObject[cardData.Length];

        for (int i = 0; i < cardData.Length; i++)
        {
            // These are Resources paths, so each prefab must sit under a Resources folder; a
            // missing one makes Resources.Load return null, and Instantiate then throws.
            cards[i] = Object.Instantiate(Resources.Load(cardBasePath)) as GameObject;
            cards[i].name = cardData[i].name + " Card";

            GameObject logo;

            if (cardData[i].isUnlocked)
            {
                logo = Object.Instantiate(Resources.Load<GameObject>(cardData[i].imagePath));
            }
            else
            {
                logo = Object.Instantiate(Resources.Load<GameObject>(lockedPath));
            }

            // Assigning transform.parent keeps the logo's world position rather than its local
            // offset.
            logo.transform.parent = cards[i].transform;

            CardBehaviour cardB = cards[i].AddComponent<CardBehaviour>();
            cardB.cardData = cardData[i];
            // Writes the built object back into the card data, so code holding the data can reach
            // its GameObject.
            cardB.cardData.gameObject = cards[i];
        }

        return cards;
    }

    public static GameObject[] Assemble3DCards(CardData[] cardData)
    {
        GameObject[] cards = new GameObject[cardData.Length];

        for (int i = 0; i < cardData.Length; i++)
        {
            cards[i] = new GameObject(cardData[i].name + " Card");

            GameObject logo;

            if (cardData[i].isUnlocked)
            {
                logo = Object.Instantiate(Resources.Load<GameObject>(cardData[i].imagePath));
            }
            else
            {
                logo = Object.Instantiate(Resources.Load<GameObject>(lockedPath));
            }

            logo.transform.parent = cards[i].transform;

            GameObject back1 = Object.Instantiate(Resources.Load<GameObject>(back1Path));
            back1.transform.parent = cards[i].transform;

            GameObject fill = Object.Instantiate(Resources.Load<GameObject>(fillPath));
            fill.transform.parent = cards[i].transform;

            CardBehaviour cardB = cards[i].AddComponent<CardBehaviour>();
            CardMovemenetBehviour moveB = cards[i].AddComponent<CardMovemenetBehviour>();
            cardB.cardData = cardData[i];
            cardB.cardData.gameObject = cards[i];

            AssembleCollider(cards[i]);
        }

        return cards;

    }

    private static void AssembleCollider(GameObject go)
    {
        // Non-kinematic, so the card is moved by gravity and collisions. The box is 1 by 1.4 units
        // and 0.05 thick and uses the friction material loaded from Resources.
        Rigidbody rigid = go.AddComponent<Rigidbody>();
        rigid.isKinematic = false;

        BoxCollider box = go.AddComponent<BoxCollider>();
        box.size = new Vector3(1, 1.4f, 0.05f);

        box.sharedMaterial = (PhysicMaterial)Resources.Load("PhysicsMaterials/CardHouseFriction");
    }
}
