/*
 * Drives a wizard's own Animator and a separate mover Animator through four states, depending on
 * whether a card house is intact. Every state change goes through the WizardState setter, which
 * resets speeds, hand sprites and shared animator flags before applying the new state's flags.
 * Start collects the particle systems under both hands into one array, enters IDLE and runs
 * CheckStatePeriodically every checkInterval seconds. StandStill moves IDLE to STANDSTILL, and
 * after delayTimeForCheck seconds CheckIfHouseIntact picks IDLE or SAD. Between those calls, the
 * periodic check turns IDLE into SAD when the house breaks and DOMAGIC back into IDLE once it is
 * intact again.
 */
using UnityEngine;
using System.Collections.Generic;

[RequireComponent(typeof(Animator))]
public class CardWizardAnimationBehaviour : MonoBehaviour {
	public GameObject leftHand;
	public GameObject rightHand;

	public List<AudioClip> magicSounds;

	private tk2dSprite leftHandSprite;
	private tk2dSprite rightHandSprite;

	private ParticleSystem leftHandParticle;
	private ParticleSystem rightHandParticle;

	private ParticleSystem[] handParticles;

	private Animator animator;
	public Animator moverAnimator;

	public AnimationAction _state;
	public CardHouseBehaviour cardHouseBehaviour;

	private int soundIndex;

	public float delayTimeForCheck = 2f;
	public float checkInterval = 1f;
	public int numberOfCardsToCheck = 2;

	/// <summary>
	/// Shared flags are reset before the switch, so each state starts from the same baseline: SAD,
	/// for example, ends with moving false and hand sprite id 1, while IDLE, STANDSTILL and DOMAGIC
	/// keep sprite id 3.
	/// </summary>
	private AnimationAction WizardState{
		get { return _state;}
		set { 
			_state = value;
			animator.speed = 1f;
			moverAnimator.speed = 1f;
			SetHandSpriteId(3);
			animator.SetBool("doInstantMagic", false);
			moverAnimator.SetBool("moving", false);
			switch(value){
				case AnimationAction.IDLE:
					animator.SetBool("sad", false);
					animator.SetBool("intact", true);
					moverAnimator.SetBool("moving", true);
					break;

				case AnimationAction.SAD:
					animator.SetBool("sad", true);
					animator.SetBool("intact", false);
					SetHandSpriteId(1);
					break;

				case AnimationAction.STANDSTILL:
					moverAnimator.SetBool("moving", true);
					// STANDSTILL keeps the mover running, but both animators play at a fifth of
					// normal speed until the next state change restores 1.
					animator.speed = 0.2f;
					moverAnimator.speed = 0.2f;
					break;

				case AnimationAction.DOMAGIC:
					animator.SetBool("doInstantMagic", true);
					animator.SetBool("sad", false);
					PlayHandParticles();	
					break;
			}
		}
	}

	// Use this for initialization
	void Start ()
	{
		animator = GetComponent<Animator>();
		leftHandSprite = leftHand.GetComponent<tk2dSprite>();
		rightHandSprite = rightHand.GetComponent<tk2dSprite>();
		ParticleSystem[] leftParticles = leftHand.GetComponentsInChildren<ParticleSystem>();
		ParticleSystem[] rightParticles = rightHand.GetComponentsInChildren<ParticleSystem>();
		// Left-hand particles fill the first slots and right-hand particles follow: with 2 left
		// and 3 right, the array has 5 entries and the right ones sit at indices 2 to 4.
		handParticles = new ParticleSystem[leftParticles.Length + rightParticles.Length];
		System.Array.Copy(leftParticles, handParticles, leftParticles.Length);
		System.Array.Copy(rightParticles, 0, handParticles, leftParticles.Length, rightParticles.Length);
		WizardState = AnimationAction.IDLE;
		InvokeRepeating("CheckStatePeriodically", checkInterval, checkInterval);
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	public void StandStill(){
		if( WizardState != AnimationAction.IDLE)
			return;
		WizardState = AnimationAction.STANDSTILL;
		// The delayed check returns early if the state has left STANDSTILL in the meantime, for
		// example through DoMagic or ChangeToIdle.
		Invoke("CheckIfHouseIntact", delayTimeForCheck);
	}

	private void CheckIfHouseIntact(){
		if(WizardState != AnimationAction.STANDSTILL)
			return;
		if(cardHouseBehaviour.CheckIfHouseIsIntact(numberOfCardsToCheck))
			WizardState = AnimationAction.IDLE;
		else
			WizardState = AnimationAction.SAD;
	}

	private void CheckStatePeriodically(){
		bool isIntact = cardHouseBehaviour.CheckIfHouseIsIntact(numberOfCardsToCheck);
		// STANDSTILL and SAD are left alone here; within this class, SAD is left through
		// ChangeToIdle or DoMagic.
		switch (WizardState) {
		case AnimationAction.IDLE:
			if(!isIntact)
				WizardState = AnimationAction.SAD;
			break;
		case AnimationAction.DOMAGIC:
			if(isIntact)
				WizardState = AnimationAction.IDLE;
			break;
		}
	}

	public void ChangeToIdle(){
		WizardState = AnimationAction.IDLE;
	}

	public void DoMagic(){
		if(WizardState == AnimationAction.DOMAGIC)
			return;
		WizardState = AnimationAction.DOMAGIC;
		// The sound plays only when DOMAGIC is entered, because repeated calls return early;
		// magicSounds needs at least one clip or the index throws.
		MessageSystem.Broadcast<AudioClip, float, float>("PlaySound", magicSounds[0], 0.5f, 1f);
	}

	public void SetHandSpriteId(int id){
		leftHandSprite.spriteId = id;
		rightHandSprite.spriteId = id;
	}

	public void PlayHandParticles(){
		foreach (ParticleSystem p in handParticles){
			// Each system restarts from time 0 and loops for two seconds, then
			// StopPlayingHandParticles clears loop so it ends after its current cycle.
			p.loop = true;
			p.time = 0;
			p.Play();
		}
		Invoke("StopPlayingHandParticles", 2f);
	}

	public void StopPlayingHandParticles(){
		foreach (ParticleSystem p in handParticles)
			p.loop = false;
	}

	public enum AnimationAction{
		IDLE,
		STANDSTILL,
		SAD,
		DOMAGIC,
	}
}
