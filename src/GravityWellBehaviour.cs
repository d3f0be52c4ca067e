/*
 * Alternates a gravity well between closed and open phases with two EventTimers, and while open
 * pulls tracked rigidbodies toward its centre each frame. closedTimer fires OpenWell, which only
 * plays the opening animation; the open phase actually begins when the animator raises an
 * animation event, calling StartWhirlpool, which sets isOpen and starts openTimer. openTimer fires
 * CloseWell, which restarts closedTimer and drops tracked objects outside an enlarged radius.
 * Objects enter the list through the trigger when on one of the listed layers and carrying a
 * Rigidbody.
 */
using UnityEngine;
using System.Collections.Generic;

public class GravityWellBehaviour : MonoBehaviour 
{
    public float gravity = 1;    // How strong the gravity force will be
    private float radius = 1;    // radius of the sphere
    /// <summary>
    /// Compared against sqrMagnitude so distance checks need no square root.
    /// </summary>
    private float sqrRadius;

    public float openTime = 3;
    public float closedTime = 5;
    private List<GameObject> attractedObjects = new List<GameObject>();
    private tk2dSpriteAnimator animator;
    private GameObject whirlpool;
    
    private EventTimer openTimer;
    private EventTimer closedTimer;

    private bool isOpen;

    public AudioClip openSound;
    public AudioClip closeSound;
    public AudioClip activeSound;
    private AudioSource audioSource;

    // Use this for initialization
    void Start () 
	{
        // A collider radius of 2 gives radius 3 and sqrRadius 9.
        radius = GetComponent<SphereCollider>().radius + 1;
        sqrRadius = radius * radius;

        animator = transform.FindChild("SpriteRoot/AnimatedSprite").GetComponent<tk2dSpriteAnimator>();
        // Assignment replaces any earlier callback, so every animation event raised by this
        // animator calls StartWhirlpool.
        animator.AnimationEventTriggered = StartWhirlpool;

        whirlpool = transform.FindChild("CFXM3_Vortex_Air").gameObject;
        whirlpool.SetActive(false);

        openTimer = new EventTimer(openTime, CloseWell);
        closedTimer = new EventTimer(closedTime, OpenWell);

        closedTimer.Start();

        audioSource = GetComponent<AudioSource>();

        // activeSound becomes the clip that StartWhirlpool plays and CloseWell stops, separate
        // from the one-shot open and close sounds.
        if (activeSound)
        {
            audioSource.clip = activeSound;
        }
    }
	
	// Update is called once per frame
	void Update () 
	{
        openTimer.Update();
        closedTimer.Update();

        if (isOpen)
            UpdateGravities();
	}

    void UpdateGravities()
    {
        // Iterating backwards lets RemoveAt run without skipping entries; the null check drops
        // objects destroyed since they entered.
        for (int i = attractedObjects.Count - 1; i >= 0; i--)
        {
            if (attractedObjects[i] == null)
            {
                attractedObjects.RemoveAt(i);
                continue;
            }

            if (attractedObjects[i].GetComponent<Rigidbody>() != null)
            {
                // Calculate direction from target to me
                Vector3 forceDirection = transform.position - attractedObjects[i].transform.position;

                // Apply force to target along that direction
                attractedObjects[i].GetComponent<Rigidbody>().AddForce(forceDirection.normalized * gravity * Time.deltaTime, ForceMode.Acceleration);
            }
        }
    }

    void OpenWell()
    {
        // closedTimer is stopped here and restarted only by CloseWell, keeping the phases
        // exclusive.
        closedTimer.Stop();
        animator.Play("GravityWellOpen");

        if (openSound)
        {
            audioSource.PlayOneShot(openSound);
        }
    }

    void StartWhirlpool(tk2dSpriteAnimator anim, tk2dSpriteAnimationClip clip, int frame)
    {
        isOpen = true;
        whirlpool.SetActive(true);
        openTimer.Start();
        audioSource.Play();
    }

    void CloseWell()
    {
        isOpen = false;
        openTimer.Stop();
        closedTimer.Start();
        whirlpool.SetActive(false);
        animator.Play("GravityWellClose");
        audioSource.Stop();

        if (closeSound)
        {
            audioSource.PlayOneShot(closeSound);
        }

        for (int i = attractedObjects.Count - 1; i >= 0; i--)
        {
            // Objects still within radius stay tracked for the next open phase; with sqrRadius 9,
            // an object 4 units away (16) is removed while one 2 units away (4) stays.
            if ((attractedObjects[i].transform.position - transform.position).sqrMagnitude > sqrRadius)
            {
                attractedObjects.Remove(attractedObjects[i]);
            }
        }
    }

    void ClearList()
    {
        attractedObjects.Clear();
    }

    void OnTriggerEnter(Collider collider)
    {
        // Only objects on these layers are tracked.
        if (collider.gameObject.layer == 10
            || collider.gameObject.layer == 11
            || collider.gameObject.layer == 18
            || collider.gameObject.layer == 19
            || collider.gameObject.layer == 20)
        {
            // The Contains check keeps an object from being listed twice when it re-enters.
            if (!attractedObjects.Contains(collider.gameObject)
                && collider.gameObject.GetComponent<Rigidbody>() != null)
            {
                attractedObjects.Add(collider.gameObject);
            }
        }
    }

    void OnTriggerExit(Collider collider)
    {
        // Leaving the trigger removes an object whether the well is open or closed.
        if (attractedObjects.Contains(collider.gameObject))
        {
            attractedObjects.Remove(collider.gameObject);
        }
    }
}
