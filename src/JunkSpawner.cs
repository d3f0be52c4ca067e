/*
 * Spawns amountOfShit copies of the prefabs as children, tints them, sets their sorting and
 * spreads them across bounds. Each frame it spins them and moves them horizontally, wrapping them
 * at the bounds edges. Awake sizes the array before Start fills it, and Update expects every entry
 * to be filled. Time comes from Time.deltaTime or, with useCountTimeTimer, from a
 * CountTimeTimerBehaviour on an object named "Clock". If that object is missing, deltaTime stays
 * zero and the junk does not move.
 */
using UnityEngine;

public class JunkSpawner : MonoBehaviour {

	public GameObject[] prefabs;

	public int amountOfShit = 10;

	public float speed = 1;
	public float scale = 1;
	public int direction = 1;
	public Color color = Color.white;

	public bool randomizePrefabs;
	public bool randomizeStartPosition;
	public bool randomizeDirection;
	public bool flipScale;
	public int sortingOrder = 0;
	public int sortingLayer = 0;

	public float maxAngularSpeed = 90;

	public string sortingLayerName = string.Empty;

	public bool useJunkSpacing;
	public float junkSpacing;

	public Rect bounds;
	public bool useCountTimeTimer;

	private Junk[] junkArray;

	private CountTimeTimerBehaviour timer;
	
	/// <summary>
	/// One spawned piece: its instance, its horizontal direction sign, and its spin in degrees per
	/// second.
	/// </summary>
	public struct Junk
	{
		public GameObject gameObject;
		public int direction;
		public float angularVelocity;
	};

	// Use this for initialization
	void Awake () {
		junkArray = new Junk[amountOfShit];
	}

	void Start(){

		int currentPrefabIndex = 0;
		int flipScaleDir = 1;

		// Without random start positions, pieces are laid out left to right from bounds.xMin, each
		// shifted by the width of the one before it.
		float nextSpawnX = bounds.xMin;

		for(int i = 0; i < amountOfShit; i++){
			junkArray[i].gameObject = (GameObject)Instantiate(prefabs[currentPrefabIndex]);
			junkArray[i].gameObject.transform.parent = transform;
			junkArray[i].gameObject.layer = gameObject.layer;

			// Tints the root sprite if there is one; otherwise tints every child sprite and moves
			// those children to the spawner's layer.
			if(junkArray[i].gameObject.GetComponent<tk2dSprite>() != null ){
				junkArray[i].gameObject.GetComponent<tk2dSprite>().color = color;
			}
			else{
				tk2dSprite[] sprites = junkArray[i].gameObject.GetComponentsInChildren<tk2dSprite>();
				foreach(tk2dSprite sprite in sprites){
					sprite.gameObject.layer = gameObject.layer;
					sprite.color = color;
				}
			}

			if(junkArray[i].gameObject.GetComponent<Renderer>() != null ){
				// The root renderer gets its sorting layer by ID, and child renderers get it by
				// name; both come from sortingLayerName.
				junkArray[i].gameObject.GetComponent<Renderer>().sortingLayerID = SortingLayer.NameToID(sortingLayerName);
				junkArray[i].gameObject.GetComponent<Renderer>().sortingOrder = sortingOrder;
			}
			else{
				Renderer[] renders = junkArray[i].gameObject.GetComponentsInChildren<Renderer>();
				foreach(Renderer r in renders){
					r.sortingLayerName = sortingLayerName;
					r.sortingOrder = sortingOrder;
				}
			}

			if(randomizeStartPosition){
				junkArray[i].gameObject.transform.localPosition = new Vector3(Random.Range(bounds.xMin, bounds.xMax), Random.Range (bounds.yMin, bounds.yMax), 0);
			}else{

				junkArray[i].gameObject.transform.localPosition = new Vector3(nextSpawnX, Random.Range (bounds.yMin, bounds.yMax), 0);
				
				float size = 0;
				if(useJunkSpacing){
					// The gap is either the fixed junkSpacing or the measured renderer width,
					// times scale. A 2-unit-wide sprite with scale 1.5 pushes the next piece 3
					// units right. The width is measured before this piece's localScale is set
					// below.
					size = junkSpacing * scale;
				}
				else{
					if(junkArray[i].gameObject.GetComponent<Renderer>() != null){
						size = junkArray[i].gameObject.GetComponent<Renderer>().bounds.size.x * scale;
					}
					else{
						Renderer childRenderer =  junkArray[i].gameObject.transform.GetChild(0).GetComponent<Renderer>();
						if(childRenderer != null){
							size = childRenderer.bounds.size.x * scale;
						}
					}
				}
				nextSpawnX += size;
			}
			junkArray[i].gameObject.transform.rotation = transform.rotation;

			junkArray[i].angularVelocity = Random.Range(-maxAngularSpeed,maxAngularSpeed);
			// flipScaleDir alternates -1, 1, -1, … starting at -1. With flipScale, the x scale is
			// replaced by that sign before multiplying by scale, which mirrors every other piece.
			flipScaleDir = -flipScaleDir;
			Vector3 scaleVec = junkArray[i].gameObject.transform.localScale;
			if(flipScale)
				scaleVec.x = flipScaleDir;

			scaleVec*= scale;

			junkArray[i].gameObject.transform.localScale = scaleVec;
			
			// The "random" direction reuses the alternating sign, so neighbouring pieces move in
			// opposite directions.
			if(randomizeDirection)
				junkArray[i].direction = flipScaleDir;
			else
				junkArray[i].direction = direction;
			// Random mode steps 1 to prefabs.Length ahead, and one subtraction is enough to wrap.
			// With 3 prefabs, index 2 plus 3 gives 5, which wraps to 2. A step equal to
			// prefabs.Length repeats the same prefab.
			if(randomizePrefabs)
				currentPrefabIndex += Random.Range(1,prefabs.Length+1);
			else
				currentPrefabIndex++;
			if(currentPrefabIndex >= prefabs.Length)
			   currentPrefabIndex -= prefabs.Length;
		}

		GameObject timerObject = GameObject.Find("Clock");
		if(timerObject)
			timer = timerObject.GetComponent<CountTimeTimerBehaviour>();
	}
	
	// Update is called once per frame
	void Update () {
		float deltaTime = 0;
		if(useCountTimeTimer){
			if(timer != null){
				deltaTime = timer.DeltaTimeInSeconds;
			}
		}
		else
			deltaTime = Time.deltaTime;
		for(int i = 0; i <  junkArray.Length; i++){

			// Junk is a struct, so curJunk is a copy. That is harmless here because only the
			// referenced transform is changed.
			Junk curJunk = junkArray[i];
			Vector3 newRot = curJunk.gameObject.transform.rotation.eulerAngles;
			newRot.z += curJunk.angularVelocity * deltaTime;
			curJunk.gameObject.transform.rotation = Quaternion.Euler(newRot);

			Vector3 localPos = curJunk.gameObject.transform.localPosition;
			localPos.x += curJunk.direction * speed * deltaTime;

			// Crossing either edge shifts the piece back by bounds.width, keeping the overshoot.
			// With xMin 0 and width 10, x 10.3 becomes 0.3. A new random height is picked only if
			// bounds has height.
			if(localPos.x < bounds.min.x){
				localPos.x += bounds.width;
				if(bounds.height > 0)
					localPos.y = Random.Range(bounds.yMin, bounds.yMax);
			}
			else if(localPos.x > bounds.max.x){
				localPos.x -= bounds.width;
				if(bounds.height > 0)
					localPos.y = Random.Range(bounds.yMin, bounds.yMax);
			}

			curJunk.gameObject.transform.localPosition = localPos;
		}
	}
}
