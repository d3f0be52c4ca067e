/*
 * Melee strike using two child strike boxes, one for each side. Awake copies alliance, damage and
 * force into both StrikeBox components, and Start hides both boxes. ActionStrike shows the box on
 * the side the last nonzero axis faced, and Update ends the strike after strikeDelay seconds.
 */
using UnityEngine;

public class CharacterStrike : MonoBehaviour {

	float controlAxisPrevious = 0f;
	float controlAxis = 1f;
	
	float strikeTimer = 0f;
	public float strikeDelay = 0.5f;

	GameObject leftStrikeZone;
	GameObject rightStrikeZone;
	public int damage = 5;
	public float strikeForce = 0f;

	public Alliance alliance = Alliance.NEUTRAL;
	
	public bool IsStriking{
		get{ return strikeON; }
	}
	
	bool strikeON = false;
	
	public DamageData DData{
		set{ 
			leftStrikeZone.GetComponent<StrikeBox>().dData = value;
			rightStrikeZone.GetComponent<StrikeBox>().dData = value;
		}
	}
	
	public float ControlAxis{
		set{
			controlAxisPrevious = controlAxis;
			controlAxis = Mathf.Clamp( value , -1f , 1f );
			// Zero input keeps the previous facing, so 0 after -0.7 leaves -0.7 and strikes still
			// go left.
			if( controlAxis == 0f ){
				controlAxis = controlAxisPrevious;
			}
		}
	}

	void Awake(){
		leftStrikeZone = transform.FindChild("LeftStrikeBox").gameObject;
		rightStrikeZone = transform.FindChild("RightStrikeBox").gameObject;
		leftStrikeZone.GetComponent<StrikeBox>().alliance = alliance;
		leftStrikeZone.GetComponent<StrikeBox>().damage = damage;
		leftStrikeZone.GetComponent<StrikeBox>().strikeForce = strikeForce;
		rightStrikeZone.GetComponent<StrikeBox>().alliance = alliance;
		rightStrikeZone.GetComponent<StrikeBox>().damage = damage;
		rightStrikeZone.GetComponent<StrikeBox>().strikeForce = strikeForce;
	}
	
	void Start () {
		DisableTriggersAndRenderers();
	}
	
	void Update () {
		UpdateStrikeTimer();
	}
	
	public void ActionStrike( bool useStrikeBox ){
		// A strike in progress ignores new requests until UpdateStrikeTimer clears strikeON.
		if( !strikeON ){
			strikeTimer = 0f;
			strikeON = true;
			if( useStrikeBox ){
				if( controlAxis > 0 ){
					rightStrikeZone.SetActive( true );
				}
				if( controlAxis < 0 ){
					leftStrikeZone.SetActive( true );
				}
			}
		}
	}
	
	void UpdateStrikeTimer(){
		strikeTimer+=Time.deltaTime;
		// The timer runs every frame but restarts at 0 per strike, so a delay of 0.5 ends it on
		// the first frame past 0.5 seconds.
		if( strikeTimer > strikeDelay && strikeON ){
			DisableTriggersAndRenderers();
			strikeON = false;
		}
	}
	
	void DisableTriggersAndRenderers(){
		leftStrikeZone.SetActive( false );
		rightStrikeZone.SetActive( false );
	}
}
