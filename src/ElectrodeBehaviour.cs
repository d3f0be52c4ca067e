using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// One end of possible links. Only an active electrode's Linker trigger creates links, and only
/// toward other active electrodes. Permanent links come from ElectrodeManager.
/// </summary>
public class ElectrodeBehaviour : MonoBehaviour {
    private ElectrodeManager manager;
    
    //Is this electrode the active end of the link which damages the player.
    public bool isActiveElectrode;
    //Break link when you're linking to all electrodes... kinda.
    public bool linkToAll;

    //Link data////////////////////////////////
    public float linkMaxLength = 1;
    /// <summary>
    /// Passed through as the link's minLength.
    /// </summary>
    public float linkMinLength = 2;

    //throw the link out if it exceeds the maximum lenght.
    public float linkTotalMaxDistance = 1;

    //width of the line renderer.
    public float linkTextureOffsetSpeed = 0.04f;
    public float linkChargeWidth1 = 1;
    public float linkLinkedWidth1 = 1;

    public float linkChargeWidth2 = 1;
    public float linkLinkedWidth2 = 1;

    //Damage link info.
    public int damage = 1;
    public float strikeForce = 1;
    internal DamageData dData;
    /////////////////////////////////////////////

    //list including both active and inactive links.
    private List<ElectrodeLink2> links = new List<ElectrodeLink2>();

    //list which containes only inactive links.
    private List<ElectrodeLink2> inactiveLinks = new List<ElectrodeLink2>();

    //object pool handling the creation of the new links.
    public GameObject linkPrefab;
    private GameObjectPoolHandle linkPool;

    //animator controlling the electrode effects.
    private tk2dSpriteAnimator animator;

    public tk2dSpriteAnimator LinkedAnimation1;
    public tk2dSpriteAnimator LinkedAnimation2;
    public tk2dSpriteAnimator LinkedAnimation3;
    public tk2dSpriteAnimator LinkedAnimation4;

    /// <summary>
    /// isCharging is true while any link on this electrode has not snapped yet.
    /// </summary>
    private bool isCharging, isVisible;

    public bool IsVisible { get { return isVisible; } }

    private AudioSource audioSource;


    private void Awake()
    {
        animator = GetComponent<tk2dSpriteAnimator>();
        audioSource = GetComponent<AudioSource>();

        if(audioSource != null)
        {
            audioSource.Stop();
        }

        // Electrodes share one ElectrodeManager found by name. The first electrode to wake creates
        // it if none exists.
        GameObject managerObj = GameObject.Find("ElectrodeManager");
        if (managerObj == null)
        {
            managerObj = new GameObject("ElectrodeManager");
            manager = managerObj.AddComponent<ElectrodeManager>();
        }
        else
        {
            manager = managerObj.GetComponent<ElectrodeManager>();
        }

        // Registration happens in Awake, before the manager's Start builds the permanent ring
        // links from the level blueprint.
        manager.AddElectrode(this);

        // dData is built in Awake, so later changes to damage or strikeForce in the inspector do
        // not reach links created afterwards.
        dData = new DamageData(gameObject, Alliance.EVIL, damage, strikeForce, DamageType.GENERAL);

        linkPool = GameObjectPool.SetUpPool(linkPrefab);
    }

    void Start ()
    {
        //Register a collision handler only if it is an active electrode.
        if (isActiveElectrode)
            transform.FindChild("Linker").GetComponent<TriggerSensorEnter>().OnTriggerEnterEvent += OnLinkerEnter;
    }

	
	/// <summary>
	/// Picks the animation state every frame. Charging takes priority over linked, and linked over
	/// idle. The four linked effects are only driven on active electrodes.
	/// </summary>
	void Update ()
    {
        if (inactiveLinks.Count > 0) //if you have inactive links charge up.
        {
            isCharging = true;
        }
        else
            isCharging = false;

        if (isCharging == false)
        {
            if (links.Count <= 0)//if you have no links, stay idle.
            {
                animator.Play("ElectrodeIdle");
                if (isActiveElectrode)
                {
                    LinkedAnimation1.gameObject.SetActive(false);
                    LinkedAnimation2.gameObject.SetActive(false);
                    LinkedAnimation3.gameObject.SetActive(false);
                    LinkedAnimation4.gameObject.SetActive(false);
                }
            }
            else //link otherwise.
            {
                animator.Play("ElectrodeLinked");
                if (isActiveElectrode)
                {
                    LinkedAnimation1.gameObject.SetActive(true);
                    LinkedAnimation2.gameObject.SetActive(true);
                    LinkedAnimation3.gameObject.SetActive(true);
                    LinkedAnimation4.gameObject.SetActive(true);
                    LinkedAnimation1.Play("ElectrodeLinkedEffect");
                    LinkedAnimation2.Play("ElectrodeLinkedEffect");
                    LinkedAnimation3.Play("ElectrodeLinkedEffect");
                    LinkedAnimation4.Play("ElectrodeLinkedEffect");
                }
            }
        }
        else //Charge if you're still inactive.
        {
            animator.Play("ElectrodeCharge");
            if (isActiveElectrode)
            {
                LinkedAnimation1.gameObject.SetActive(true);
                LinkedAnimation2.gameObject.SetActive(true);
                LinkedAnimation3.gameObject.SetActive(true);
                LinkedAnimation4.gameObject.SetActive(true);
                LinkedAnimation1.Play("ElectrodeLinkedCharge");
                LinkedAnimation2.Play("ElectrodeLinkedCharge");
                LinkedAnimation3.Play("ElectrodeLinkedCharge");
                LinkedAnimation4.Play("ElectrodeLinkedCharge");
            }
        }
    }

    /// <summary>
    /// Inform the electrode it is linked by a link.
    /// </summary>
    /// <param name="link">Link which is bound by this electrode.</param>
    public void AsignLink(ElectrodeLink2 link)
    {
        // Only active links are tracked as charging, until the link reports through LinkActivated
        // that it has snapped.
        links.Add(link);
        if(link.isActiveLink)
        {
            inactiveLinks.Add(link);
        }
    }

    /// <summary>
    /// Remove the link from the list.
    /// </summary>
    /// <param name="link">Link which needs to be removed, for example - breaked link.</param>
    public void RemoveLink(ElectrodeLink2 link)
    {
        links.Remove(link);
        inactiveLinks.Remove(link);
    }

    public void LinkActivated(ElectrodeLink2 link)
    {
        inactiveLinks.Remove(link);
    }

    /// <summary>
    /// Activates when a coliider enters the electrode object. Spawns a link if possible and then links the electrodes together.
    /// </summary>
    /// <param name="col">Gets the current touching other electrode object.</param>
    private void OnLinkerEnter(Collider col)
    {
        ElectrodeBehaviour otherElectrode = col.gameObject.GetComponent<ElectrodeBehaviour>();

        // The existing links are searched in both directions, so each pair of electrodes gets at
        // most one link from either side.
        if(otherElectrode != null && otherElectrode != this && otherElectrode.isActiveElectrode)
        {
            bool linkedAlready = false;

            foreach (ElectrodeLink2 item in links)
            {
                if((item.start.gameObject == otherElectrode.gameObject && item.end.gameObject == gameObject) ||
                   (item.end.gameObject == otherElectrode.gameObject && item.start.gameObject == gameObject))
                {
                    linkedAlready = true;
                }
            }

            if(!linkedAlready)
            {
                GameObject newLink = linkPool.Generate();
                // The link is parented next to this electrode, not under it, so it does not move
                // or rotate with this electrode.
                newLink.transform.parent = transform.parent;
                ElectrodeLink2 link = newLink.GetComponent<ElectrodeLink2>();

                link.InitializeLink(isActiveElectrode, this, otherElectrode, linkMaxLength, linkMinLength, linkTotalMaxDistance,
                    linkChargeWidth1, linkLinkedWidth1, linkChargeWidth2, linkLinkedWidth2, linkTextureOffsetSpeed, dData);

                // Both ends are told about the link, so either end can see it and a break removes
                // it from both.
                AsignLink(link);
                otherElectrode.AsignLink(link);
            }
        }
    }

    #region Sound Logic
    /// <summary>
    /// Visibility drives the hum and tells links whether to update every frame.
    /// </summary>
    private void OnBecameVisible()
    {
        isVisible = true;
        if(audioSource != null)
        {
            audioSource.Play();
        }
    }
    private void OnBecameInvisible()
    {
        isVisible = false;
        if (audioSource != null)
        {
            audioSource.Stop();
        }
    }
    #endregion

    /// <summary>
    /// Disabling an electrode breaks only its active links. Permanent links stay registered.
    /// </summary>
    private void OnDisable()
    {
        // Walked from the end, as BreakActiveLink removes the link from this list.
        for (int i = links.Count - 1; i >= 0; i--)
        {
            links[i].BreakActiveLink();
        }
    }
}
