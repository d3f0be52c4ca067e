/*
 * Scatters starAmount copies of one sprite at random x and y within plus or minus backgroundSize,
 * all at the same scale, into this object's tk2dStaticSpriteBatcher. It then builds the batch once
 * in Awake without a collider, and the star field stays fixed after that.
 */
using UnityEngine;

public class BackgroundStarBehaviour : MonoBehaviour 
{
	public tk2dSpriteCollectionData spriteCollection;
	
	public string spriteName;
	
	public int starAmount;
	
	public float backgroundSize = 7;
	
	public float scale = 1;
	
	private tk2dStaticSpriteBatcher ssb;
		
	// Use this for initialization
	void Awake () 
	{
		// A tk2dStaticSpriteBatcher must sit on the same object.
		ssb = GetComponent<tk2dStaticSpriteBatcher>();
		
		ssb.batchedSprites = new tk2dBatchedSprite[starAmount];
		for(int i = 0; i < starAmount; i++)
		{
			tk2dBatchedSprite batchedSprite = new tk2dBatchedSprite();
			batchedSprite.spriteCollection = spriteCollection;
			batchedSprite.spriteId = spriteCollection.GetSpriteIdByName(spriteName);
			
			Vector3 position = new Vector3(Random.Range(-backgroundSize, backgroundSize), Random.Range(-backgroundSize, backgroundSize), 0);
			batchedSprite.relativeMatrix.SetTRS(position, Quaternion.identity, Vector3.one*(scale));
			
			ssb.batchedSprites[i] = batchedSprite;
		}
		
		ssb.SetFlag(tk2dStaticSpriteBatcher.Flags.GenerateCollider, false);
		ssb.Build();
	}
	// Use this for initialization
	void Start () 
	{
		
	}
	
	// Update is called once per frame
	void Update () 
	{
		
	}
}
