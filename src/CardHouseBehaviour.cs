using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using GarmeVik.CardDataBaseStructure;



/// <summary>
/// Script for card house physics behaviour.
/// Built by calculating positions a little above actual position and then initiating physics calculations.
/// </summary>
public class CardHouseBehaviour : MonoBehaviour {

	/// <summary>
	/// The structure used to remember the positions of cards when settign the house.
	/// </summary>
	public struct CardInHousePosition {
		public Vector3 position;
		public Quaternion rotation;
	}


	public float gravityMultiplyer = 3f;
	public float rigidbodyDrag;
	public float rigidbodySettingDrag;
	public float settingTime = 3f;
	public bool useGravity;
	public bool useAutomaticValues;

	// for perfect house
	public float cardRotation = 30f;
	public float marginPercentForAuto = 0.05f;
	public float rowHeight = 2f;
	public float floorWidth = 2f;
	public float floorMargin = 2f;
	public float topDifference = 2f;
	public float houseLift = 1f;
	public float midDifference = 0.1f;
	public float ZaxisRandom = 0.05f;

	public float flatCardAngle = 90f;
	public float flatCardVerticalOffset;
	public float flatCardHorizontalOffset;
	public float flatCardSmallGap;

	public CardStorage cardStorage;

	private GameObject[] cardDeck;
	private CardInHousePosition[] CardHousePositions = new CardInHousePosition[0];

	private float cardHeight;
	private float cardThickness;
	private bool settingDragFlag;


	#region getters

	/// <summary>
	/// Gets the number of cards.
	/// </summary>
	/// <value>The number of cards.</value>
	public int NumberOfCards { get { return cardDeck.Length;} }


	/// <summary>
	/// Numbers the of rows (3 of cards)
	/// </summary>
	/// <value>The number of rows.</value>
	public int NumberOfRows {
		get {
			// Fewer than two cards cannot lean against each other, so no row is built.
			if(NumberOfCards < 2) return 0;
			if(NumberOfCards < 5) return 1;
			// Inverts the perfect-house count 1.5r² + 0.5r = n for r and floors it. For example, 7
			// cards give sqrt(42.25) = 6.5, so (6.5 - 0.5) / 3 = 2 rows, and 15 cards give 3 rows.
			return Mathf.FloorToInt((-0.5f + Mathf.Sqrt(0.25f-6*(-NumberOfCards)))/3);
		}
	}


	/// <summary>
	/// Calculates how many cards is needed to make the perfect house.
	/// </summary>
	/// <value>How many cards is needet for perfect house.</value>
	public int NumOfCardsInPerfectHouse {
		get {
			if(NumberOfRows < 1) return 0;
			if(NumberOfRows == 1) return 2;
			// 2 rows need 6 + 1 = 7 cards and 3 rows need 13.5 + 1.5 = 15. The floor only trims
			// float error, because r(3r+1)/2 is always whole.
			return Mathf.FloorToInt(1.5f*Mathf.Pow(NumberOfRows,2) + 0.5f*NumberOfRows);
		}
	}


	/// <summary>
	/// Sees how many cards are over the perfect number. The number is negative if over perfect.
	/// </summary>
	/// <value>The number of cards that are not included.</value>
	protected int NumOfExtraCards {
		get {
			// Cards left over beyond the perfect house for this row count. For example, 10 cards
			// give 2 rows, which take 7, leaving 3 extra.
			return NumberOfCards - NumOfCardsInPerfectHouse;
		}
	}
	#endregion

	#region start

	// Use this for initialization
	void Start () {
		//find deck (make building so that takes all cards)
		cardDeck = cardStorage.GetUnlocked3DCards();
		RattleMakerBehaviour rattleInstance = gameObject.GetComponent<RattleMakerBehaviour>();

		foreach(GameObject g in cardDeck) {
			// Parenting to this object is what lets HideIfUnderTable's localPosition check be
			// measured against the house.
			g.transform.parent = transform;
			CardBehaviour card = g.GetComponent<CardBehaviour>();
			card.rattler = rattleInstance;
		}


		//Build initials build. Ofsetting configurtion to lover diffculty.
		if(cardDeck.Length > 40) cardRotation = 18; 

		CardHousePositions = CalculateCardHousePositions();

		//Build with gravity on
		SetGravity(true);
		Initialize();
	}


	#endregion
	

	public void Initialize(){
		//Build initial how using geometry configurations instaed of manual tweaking
		ResetCardHousePositions();


		// Rotation stays frozen while the cards settle. SaveCurrentPositions unfreezes it after 1
		// s, so the rested pose becomes the reset target.
		SetCardRotationFreeze(true);
		Invoke("ResetCardDrag", 0.5f);
		// The stored layout is overwritten with the settled pose, so later resets and intact
		// checks use where the cards actually came to rest.
		Invoke("SaveCurrentPositions", 1f);
	}



	/// <summary>
	/// Resets the card house positions.
	/// </summary>
	public void ResetCardHousePositions() {
		for(int i = 0; i<cardDeck.Length; i++) {

			//stop card resetting for last position
			if(cardDeck[i].GetComponent<CardResetPositionBehaviour>() != null) {
				// Removing an in-flight reset animation stops it from pulling the card away from
				// the position set below.
				Destroy(cardDeck[i].GetComponent<CardResetPositionBehaviour>());
			}

			// Relies on CardHousePositions having at least as many entries as the deck. Both come
			// from the same deck in Start.
			cardDeck[i].transform.rotation = CardHousePositions[i].rotation;
			cardDeck[i].transform.position = CardHousePositions[i].position;
		}

		PutHouseToSleep();
	}


	void Update() {
		if (Input.GetKeyDown ("x")) {
		}
	}


	/// <summary>
	/// Builds the card house by putting the cards in positions.
	/// </summary>
	private void BuildCardHouse() {
		// Skips this while any card is still animating towards its place.
		if(!CardHouseResetReady()) return;

		int ind = 0;

		CardInHousePosition[] positions = CardHousePositions;

		foreach(GameObject g in cardDeck) {
			Rigidbody cBody = g.GetComponent<Rigidbody>();


			cBody.isKinematic = !useGravity;
			cBody.useGravity = useGravity;
			cBody.drag = rigidbodySettingDrag;


			g.transform.position = positions[ind].position;
			g.transform.rotation = positions[ind].rotation;

			ind++;
		}


		Invoke("ResetCardDrag", 3f);
	}


	/// <summary>
	/// Builds the card house with animation witch make cards move to positions.
	/// </summary>
	/// <param name="force">If cards are already moving if force if false</param>
	public void BuildCardHouseWithAnimation(bool force =false) {
		//if already calculating cancle for new behvaiour, else if
		if(!force) {
			foreach(GameObject g in cardDeck) {
				// Without force, any card still animating blocks a new rebuild, so repeated taps
				// don't stack animations.
				if(g.GetComponent("CardResetPositionBehaviour") as CardResetPositionBehaviour != null) return;
			}
		}

		//start animation
		StartCoroutine("startCardMovement");
	}

	/// <summary>
	/// check if none of the cards are transporting
	/// </summary>
	/// <returns><c>true</c>, if cards are not moving, <c>false</c> otherwise.</returns>
	private bool CardHouseResetReady() {
		foreach(GameObject g in cardDeck) {
			if(g.GetComponent<CardResetPositionBehaviour>() != null) return false;
		}
		return true;
	}


	/// <summary>
	/// Sets the gravity for whole scene.
	/// </summary>
	/// <param name="value">If set to <c>true</c> turn on.</param>
	private void SetGravity(bool value) {
		// This is scene-wide, so it also affects every other rigidbody in the scene.
		if(value) Physics.gravity = new Vector3(0, -9.81f * gravityMultiplyer, 0);
		else Physics.gravity = new Vector3(0,0,0);
	}


	/// <summary>
	/// Starts moving cards.
	/// </summary>
	/// <returns>wait for seconds between movement.</returns>
	public IEnumerator startCardMovement() {
		CardInHousePosition[] positions = CardHousePositions;
		//take positions
		for(int i2 = 0; i2 < positions.Length; i2++) {
			// Cards are taken from the last index backwards, 0.01 s apart. With 40 cards the
			// launch phase takes about 0.4 s before the timers below start.
			int i = positions.Length-1-i2;
			GameObject g = cardDeck[i];
			CardResetPositionBehaviour resetBehaviour = g.GetComponent<CardResetPositionBehaviour>();
			if(resetBehaviour == null) resetBehaviour = g.AddComponent<CardResetPositionBehaviour>();
			resetBehaviour.Initialize(positions[i].position, positions[i].rotation);
			g.GetComponent<Rigidbody>().isKinematic =true;

			//wait 0.01 sec between cards
			yield return new WaitForSeconds(0.01f);
		}


		// All three timers count from the end of the launch loop. Positions are snapped at
		// settingTime and drag returns to normal half a second later.
		Invoke("SetSettingDragForCards", settingTime);
		Invoke("ResetCardDrag", settingTime+0.5f);

		Invoke("ResetCardHousePositions", settingTime);
	}


	private void SetCardRotationFreeze(bool value = true) {
		foreach(GameObject g in cardDeck) {
			g.GetComponent<Rigidbody>().freezeRotation = value;
		}
	}

	/// <summary>
	/// Resets the cards drag to normal.
	/// </summary>
	public void ResetCardDrag() {
		//cancle boost
		if(settingDragFlag) return;

		// The flag makes this run once per setting phase. SetSettingDragForCards clears it, and a
		// second call returns before touching the bodies.
		settingDragFlag = true;
		// A pending switch to setting drag would otherwise re-apply high drag after the house has
		// already been released.
		CancelInvoke("SetSettingDragForCards");
			
		//Loop through the cards
		foreach(GameObject g in cardDeck) {

			Rigidbody cBody = g.GetComponent<Rigidbody>();

			cBody.isKinematic = false;
			cBody.useGravity = true;

			cBody.drag = rigidbodyDrag;
		}

		//let house rest
		PutHouseToSleep();
	}


	/// <summary>
	/// Sets the drag to setting drag, to quicly put all the cards to right position
	/// </summary>
	private void SetSettingDragForCards() {
		// Re-arms ResetCardDrag so the scheduled call can release the cards again.
		settingDragFlag = false;

		//loop through the cards
		foreach(GameObject g in cardDeck) {
		Rigidbody cBody = g.GetComponent<Rigidbody>();
			cBody.isKinematic = false;
			cBody.useGravity = true;
			// Velocities are cleared so the heavy drag only has to settle the cards, not brake
			// momentum from the animation.
			cBody.velocity = Vector3.zero;
			cBody.angularVelocity = Vector3.zero;
			cBody.drag = rigidbodySettingDrag;
		}
	}


	/// <summary>
	/// Calculates the card house positions.
	/// </summary>
	/// <returns>The array of card house positions.</returns>
	private CardInHousePosition[] CalculateCardHousePositions() {
		
		//clear velocities fromu moving cards
		foreach(GameObject g in cardDeck) {
			if(!g.GetComponent<Rigidbody>().isKinematic) g.GetComponent<Rigidbody>().velocity = Vector3.zero;
		}

		CardInHousePosition[] cardArray = new CardInHousePosition[NumberOfCards];



		// start
		int cardCounter = 0;
		int cardsInRow = 0;

		float nextZ = 0;
		float rowY = 0;

		float cardHorizontalDis = 0;

		#region autoValues

		//set width
		if(useAutomaticValues && cardDeck.Length > 0) {
			// Measures the card in world units from the first card's collider times its scale.
			// Every card is assumed to share this size.
			cardHeight = cardDeck[0].transform.localScale.y * cardDeck[0].GetComponent<BoxCollider>().size.y;
			cardThickness = cardDeck[0].transform.localScale.z * cardDeck[0].GetComponent<BoxCollider>().size.z;

			// Horizontal spacing uses the complementary angle and row height uses the lean angle.
			// With 30° these are h·0.5 + t·0.866 and h·0.866 + t·0.5.
			midDifference = CardDistance(90f-cardRotation, cardHeight, cardThickness);
			rowHeight = CardDistance(cardRotation, cardHeight, cardThickness);

			// Small houses are lifted just one card thickness. Larger ones are lifted by a
			// thickness-based amount per row, less half a row.
			if(NumberOfCards < 10) houseLift = cardThickness;
			else 	houseLift = (NumberOfRows*cardThickness*2-rowHeight/2);
		}

		#endregion;

		//for each card calculate (new)position
		CardInHousePosition cip, cipNext;
		float rot, posz, posx, posy;

		#region alternativeAlgorithm
		//number of extra rows right
		int numberExtraCards = NumOfExtraCards/3;

		//is the last card flat
		bool last_flatCard = false;
		// When every row is widened, one more flat card goes on the top row.
		if(numberExtraCards == NumberOfRows) last_flatCard = true;

		//calulate postions
		bool small_flatCard = false;
		// for each row:
		for(int i = 0; i < NumberOfRows; i++) {
			small_flatCard = false;

			//calculate cards in this row (perfect = 2 + i*2 + normal Age)
			cardsInRow = 2+i*2;

			//first row flat card?
			if(numberExtraCards > 0 && NumberOfRows - i == numberExtraCards+1) {
				small_flatCard = true;
			}
			else if (NumberOfRows - i <= numberExtraCards) cardsInRow += 2;



			//calculate next rowHeight
			rowY =  (NumberOfRows - i)*rowHeight - cardThickness*(i+1)*2 + houseLift;
			if(i == 0) rowY  -= cardThickness;

			//if first row is all flat -> add flatcard
			if(i == 0 && last_flatCard) {
				cipNext = new CardInHousePosition();
				cipNext.rotation = Quaternion.AngleAxis(flatCardAngle, gameObject.transform.right);
				cipNext.rotation *= Quaternion.AngleAxis(flatCardAngle, gameObject.transform.forward);
				cipNext.position = new Vector3(1.5f*midDifference,rowY+rowHeight/2,0)+transform.position;
				cardArray[cardCounter++] = cipNext;
			}


			//for each card in row
			for(int i2 = 0; i2 < cardsInRow; i2++) {
				// set row data
				cip = new CardInHousePosition();

				//initial value for prestine posiitons
				cardHorizontalDis =i2*midDifference-i*midDifference;

				//alterign rotation
				rot = i2%2==0 ? 1 : -1;

				//calulate and assign structure
				cip.position =new Vector3(
					cardHorizontalDis,
					rowY,
					nextZ + Random.Range(-ZaxisRandom,ZaxisRandom))+transform.position;

				cip.rotation = Quaternion.AngleAxis(90, gameObject.transform.up);
				cip.rotation = cip.rotation * Quaternion.AngleAxis(cardRotation*rot, gameObject.transform.right);

				cardArray[cardCounter++] = cip;



				//every second card except in the bottom row -> add flat card below
				bool flat_card_row = i2%2 == 0 && i < NumberOfRows-1;

				//if first in last large row -> add small flat card on x?? row i
				bool flat_x_row = small_flatCard && i2 == cardsInRow-1;

				//alter horizonta
				if(flat_x_row) {
					cardHorizontalDis = (i2+1f)*midDifference-i*midDifference;
				}

				//add flatCard
				if(flat_x_row || flat_card_row) {
					cipNext = new CardInHousePosition();

					cipNext.rotation = Quaternion.AngleAxis(flatCardAngle, gameObject.transform.right);
					cipNext.rotation *= Quaternion.AngleAxis(flatCardAngle, gameObject.transform.forward);

					posx = cardHorizontalDis+midDifference/2;
					posy = rowY-cardThickness/2-rowHeight/2;
					posz = nextZ + Random.Range(-ZaxisRandom,ZaxisRandom);

					cipNext.position = new Vector3(
						posx,
						posy,
						posz
					)+ transform.position;

					// Every other bridge is lowered by a card thickness so neighbouring flat cards
					// don't overlap at the same height.
					if(i2%4 != 0) cipNext.position += new Vector3(0,-cardThickness,0); 

					cardArray[cardCounter++] = cipNext;
				}
			}
		}


		// Cards the house layout did not use are dropped at random just beside the house, lying
		// flat.
		for(; cardCounter < cardArray.Length; cardCounter++) {
			cardArray[cardCounter].position = transform.position+new Vector3(Random.Range(3f,5f),0f, Random.Range(-1.4f,-1.7f));
			cardArray[cardCounter].rotation = Quaternion.AngleAxis(flatCardAngle, gameObject.transform.right);
		}
		#endregion



		return cardArray;
	}




	/// <summary>
	/// Puts house to sleep after calculations.
	/// </summary>
	private void PutHouseToSleep() {
		//loop through the cards
		foreach(GameObject g in cardDeck) {
			//set them to sleep
			g.GetComponent<Rigidbody>().isKinematic =false;
			// Sleeping bodies stay in place until something touches them, so the freshly placed
			// house does not start wobbling on its own.
			g.GetComponent<Rigidbody>().Sleep();
		}
	}


	/// <summary>
	/// Saves the current positions of cards.
	/// </summary>
	private void SaveCurrentPositions() {
		for(int i = 0; i < cardDeck.Length; i++) {

			//save to logical array
			CardInHousePosition cip;
			cip = new CardInHousePosition();
			cip.position = cardDeck[i].transform.position;
			cip.rotation = cardDeck[i].transform.rotation;

			// Indexing by deck position assumes CardHousePositions already holds one entry per
			// card, as Start makes it.
			CardHousePositions[i] = cip;

			cardDeck[i].GetComponent<Rigidbody>().freezeRotation = false;
		}
		//let house rest

		PutHouseToSleep();
	}


	//from alpha (in degrees) to distance
	private float CardDistance(float alfaDeg, float colliderY, float colliderZ) {
		//calculate card height from rotationA
		float disX,disY;

		//alpha to beta
		float betaDeg = 90-alfaDeg;



		//beta to gamma
		float gammaDeg = 90-betaDeg;

		disY = colliderY*Mathf.Cos(Mathf.Deg2Rad*alfaDeg);
		disX = colliderZ*Mathf.Sin(Mathf.Deg2Rad*gammaDeg);

		return (disY+disX)*1f;
	}


	/// <summary>
	/// Checks if house is intact. By checking distance for the n first cards in the house.
	/// </summary>
	/// <returns><c>true</c>, if house is intact, <c>false</c> otherwise.</returns>
	/// <param name="numberOfCardsToCheck">Number of cards to check.</param>
	public bool CheckIfHouseIsIntact(int numberOfCardsToCheck, float acceptedSqrDist) {
		if(CardHousePositions == null) return false;
		if(CardHousePositions.Length < numberOfCardsToCheck) {
			// At least two stored positions are needed, because the check below reads indices 0
			// and 1.
			if(CardHousePositions.Length < 2 ) return false;
			numberOfCardsToCheck = CardHousePositions.Length;
		}

		float sqr1 = Vector3.SqrMagnitude(CardHousePositions[0].position - cardDeck[0].transform.position);
		float sqr2 = Vector3.SqrMagnitude(CardHousePositions[1].position - cardDeck[1].transform.position);

		// Only the first two cards are compared. The house counts as broken only when both have
		// moved beyond the limit.
		if(sqr1 > acceptedSqrDist && sqr2 > acceptedSqrDist) return false;

		
		return true; //return intact
	}

	public bool CheckIfHouseIsIntact(int numberOfCardsToCheck) {
		float acceptedSqrDist;
		// Bigger houses get a looser limit: a squared distance of 0.5 is about 0.71 units, and 2
		// is about 1.41 units.
		if(CardHousePositions.Length < 15) acceptedSqrDist = 0.5f;
		else acceptedSqrDist = 2f;

		return CheckIfHouseIsIntact(numberOfCardsToCheck, acceptedSqrDist);
	}
}
