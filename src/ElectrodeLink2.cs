using UnityEngine;

/// <summary>
/// A line between two electrodes. An active link charges while its ends come together, snaps when
/// they get within maxLength, and breaks when they drift back beyond it. A permanent link is drawn
/// once and damages through a strike box.
/// </summary>
public class ElectrodeLink2 : MonoBehaviour
{
    
    //if the link is active, it damages the player.
    public bool isActiveLink;

    //witdh of the line renderer while powering up.
    public float chargeWidth1;
    //width of the line renderer while active.
    public float linkedWidth1;

    //witdh of the line renderer while powering up.
    public float chargeWidth2;
    //width of the line renderer while active.
    public float linkedWidth2;

    //thickness of the line renderer.
    public float lineThickness = 1;

    //maximum distance while charging up.
    public float maxLength = 1;
    //throw the link out if it exceeds the maximum lenght.
    public float minLength = 2;

    //Damage related stuff.
    internal DamageData damageData;
    //end transform and start transform.
    internal ElectrodeBehaviour start, end;

    //was this link already initialized.
    private bool isInitialized;

    //line renderer for the outside of the link.
    private LineRenderer lineRenderer1;

    //line renderer for the inside of the link.
    private LineRenderer lineRenderer2;

    //materials shared by all links.
    private static Material materialActive;
    /// <summary>
    /// Both materials are static, so one instance is shared by every link. Changing a property on
    /// one changes it for all.
    /// </summary>
    private static Material materialActivating;

    //effect moving the texture along the link.
    private static MovingTextureEffect movingTexture;

    //object holding the inner line renderer.
    private GameObject go;

    //strike box damaging the player on permanent links.
    private GameObject sBox;

    //sqared distances.
    private float sqrMaxLength;
    /// <summary>
    /// Squared lengths, so the distance checks in UpdateLink need no square root.
    /// </summary>
    private float sqrBackupMaxLenght;
    private float sqrStartLenght;

    //is this link visible at the camera.
    private bool isVisible;

    //is the link already connected.
    private bool isActivated = false;

    /// <summary>
    /// sets Tag to "Electrode", useful if you're looking if something you're toushing is an electrode so that you wouldn't need to try to get a component.
    /// </summary>
    private void Awake()
    {
        tag = "Electrode";
    }

    /// <summary>
    /// Sets up the link between two electrodes.
    /// </summary>
    /// <param name="isActiveLink">if the link is only a visual effect or can damage the player.</param>
    /// <param name="linkStart">transform of the first electrode object.</param>
    /// <param name="linkEnd">transform of the second electrode object.</param>
    /// <param name="maxLength">maximum distance while charging up.</param>
    /// <param name="minLength">throw the link out if it exceeds the maximum lenght.</param>
    /// <param name="totalMaxLenght">throw the link out if it exceeds in lenght.</param>
    /// <param name="chargeWidth1">witdh of the line renderer while powering up.</param>
    /// <param name="linkedWidth1">witdh of the line renderer while active.</param>
    /// <param name="chargeWidth2">witdh of the line renderer while powering up.</param>
    /// <param name="linkedWidth2">width of the line renderer while active.</param>
    /// <param name="textureOffsetSpeed">speed of the moving texture.</param>
    /// <param name="damageData">damage information</param>
    public void InitializeLink(
        bool isActiveLink, 
        ElectrodeBehaviour linkStart, ElectrodeBehaviour linkEnd, 
        float maxLength, float minLength, float totalMaxLenght, 
        float chargeWidth1, float linkedWidth1, float chargeWidth2, float linkedWidth2, float textureOffsetSpeed,
        DamageData damageData)
    {
        // Called again whenever a pooled link is reused. The renderers, child object and strike
        // box are created only if missing.
        this.isActiveLink = isActiveLink;
        isActivated = false;

        start = linkStart;
        end = linkEnd;

        this.maxLength = maxLength;
        sqrMaxLength = maxLength * maxLength;
        this.minLength = minLength;

        damageData.col = gameObject;
        this.damageData = damageData;

        // For permanent links, the manager passes 0 here. Any nonzero separation then exceeds this
        // limit, but UpdateLink only runs for active links.
        sqrBackupMaxLenght = totalMaxLenght * totalMaxLenght;

        this.chargeWidth1 = chargeWidth1;
        this.linkedWidth1 = linkedWidth1;

        this.chargeWidth2 = chargeWidth2;
        this.linkedWidth2 = linkedWidth2;

        isInitialized = true;

        // The separation at creation becomes the lowest-pitch reference in CalculatePitch.
        sqrStartLenght = (end.transform.position - start.transform.position).sqrMagnitude;
        Vector3 centerPosition = ((end.transform.position - start.transform.position) * 0.5f) + start.transform.position;
        transform.position = centerPosition;

        //Sound stuff
        if (audioSource == null)
        {
            audioSource = gameObject.AddComponent<AudioSource>();
        }
        audioSource.rolloffMode = AudioRolloffMode.Linear;
        audioSource.minDistance = 0;
        audioSource.maxDistance = activateDistance;
        audioSource.loop = true;
        audioSource.playOnAwake = true;
        audioSource.spatialBlend = 1;

        if (soundElectricHumm == null)
        {
            soundElectricHumm = Resources.Load<AudioClip>("Audio/Sounds/Level/ElectricCharge3");
        }
        if (soundElectricActivating == null)
        {
            soundElectricActivating = Resources.Load<AudioClip>("Audio/Sounds/Level/ElectricChargeActivating");
        }
        if(soundElectricSnap == null)
        {
            soundElectricSnap = Resources.Load<AudioClip>("Audio/Sounds/Level/ElectricChargeSnap");
        }

        GetComponent<AudioSource>().clip = soundElectricActivating;


        if (materialActive == null)
        {
            materialActive = Instantiate(Resources.Load("Materials/ElectrodeLink")) as Material;
        }
        if(materialActivating == null)
        {
            materialActivating = Instantiate(Resources.Load("Materials/ElectrodeLinkActivating")) as Material;
        }

        if(go == null)
        {
            go = new GameObject("LineRendererBack");
        }
        go.transform.parent = transform;
        go.transform.position = transform.position;

        if (lineRenderer1 == null)
        {
            lineRenderer1 = gameObject.AddComponent<LineRenderer>();
        }
        // movingTexture is static, so it only scrolls the renderer of the first link ever
        // initialized, at that link's speed.
        if (movingTexture == null)
        {
            movingTexture = new GameObject("MovingTextureEffect").AddComponent<MovingTextureEffect>();
            movingTexture.targetRenderer = lineRenderer1;
            movingTexture.speedX = textureOffsetSpeed;
        }

        if (lineRenderer2 == null)
        {
            lineRenderer2 = go.AddComponent<LineRenderer>();
        }

        if (isActiveLink)
        {
            lineRenderer1.sharedMaterial = materialActivating;
            lineRenderer2.sharedMaterial = materialActivating;

            lineRenderer1.SetWidth(chargeWidth1, chargeWidth1);
            lineRenderer2.SetWidth(chargeWidth2, chargeWidth2);
        }
        else
        {
            lineRenderer1.sharedMaterial = materialActive;
            lineRenderer2.sharedMaterial = materialActive;

            lineRenderer1.SetWidth(linkedWidth1, linkedWidth1);
            lineRenderer2.SetWidth(linkedWidth2, linkedWidth2);

            // Permanent links use local-space points relative to the link's centre. Active links
            // update in world space every frame instead.
            lineRenderer1.useWorldSpace = false;
            lineRenderer2.useWorldSpace = false;

            lineRenderer1.SetPosition(0, transform.InverseTransformPoint(start.transform.position));
            lineRenderer1.SetPosition(1, transform.InverseTransformPoint(end.transform.position));

            lineRenderer2.SetPosition(0, transform.InverseTransformPoint(end.transform.position));
            lineRenderer2.SetPosition(1, transform.InverseTransformPoint(start.transform.position));

            //Strikebox related

            if(sBox == null)
            {
                sBox = Instantiate(Resources.Load<GameObject>("Prefabs/Player/StrikeBox"));
            }
            sBox.transform.parent = transform;
            sBox.transform.localScale = new Vector3(1, 1, 1);
            sBox.transform.position = centerPosition;
            // The angle comes from the centre's position relative to the world origin, not from
            // the line between the ends. The box ends up perpendicular to the radius through that
            // point.
            float angle = Mathf.Atan2(centerPosition.y, centerPosition.x) * Mathf.Rad2Deg + 90;
            sBox.transform.eulerAngles = new Vector3(0, 0, angle);
            Vector3 distance = end.transform.position - start.transform.position;
            // The strike box scale is set to the link's length along its local X axis.
            sBox.transform.localScale = new Vector3(distance.magnitude, 1, 1);

            StrikeBox strikeBox = sBox.GetComponent<StrikeBox>();
            strikeBox.dData = this.damageData;

            GetComponent<AudioSource>().clip = soundElectricHumm;
            GetComponent<AudioSource>().maxDistance = hummDistance;
        }

        if (gameObject.activeInHierarchy && !GetComponent<AudioSource>().isPlaying)
        {
            audioSource.Play();
        }
    }

    /// <summary>
    /// Covers the case where InitializeLink ran while the object was inactive, so Play was skipped
    /// there.
    /// </summary>
    void Start()
    {
        if(gameObject.activeInHierarchy && !GetComponent<AudioSource>().isPlaying)
        {
            audioSource.Play();
        }
    }

    // Update is called once per frame
    void Update()
    {
        if (!isInitialized)
        {
            return;
        }
        
        if(isActiveLink)//update if the link is active
        {
            // When neither end nor the link is on screen, UpdateLink runs only once every delay
            // seconds. A snap or break can therefore lag by up to that long.
            if (start.IsVisible || end.IsVisible || isVisible)
            {
                UpdateLink();
            }
            else //update less when no link is on screen
            {
                timer += Time.deltaTime;
                if (timer > delay)
                {
                    timer = 0;
                    UpdateLink();
                }
            }
        }
    }

    /// <summary>
    /// Updates both line renderers positions, while hitboxes for damaging the player. check the distance between the player, will break if it exceeds.
    /// In audio, it is also the place where sound pitch is calculated.
    /// </summary>
    private void UpdateLink()
    {
        Vector3 dis = end.transform.position - start.transform.position;
        float sqrCurrent = dis.sqrMagnitude;

        //Calculate pitch only when this particular link is ON SCREEN and INACTIVE.
        if (isVisible && !isActivated)
        {
            CalculatePitch(sqrCurrent);
        }

        // The snap happens once. Both ends stop counting this link as charging, and the renderers
        // switch to the linked look.
        if (!isActivated && sqrCurrent < sqrMaxLength)
        {
            start.LinkActivated(this);
            end.LinkActivated(this);

            lineRenderer1.material = materialActive;
            lineRenderer2.material = materialActive;

            lineRenderer1.SetWidth(linkedWidth1, linkedWidth1);
            lineRenderer2.SetWidth(linkedWidth2, linkedWidth2);

            isActivated = true;

            ActivateSound();
        }

        // && binds tighter than ||. A snapped link breaks beyond maxLength, and any link breaks
        // beyond the total maximum.
        if (isActivated && sqrCurrent > sqrMaxLength || sqrCurrent > sqrBackupMaxLenght)
        {
            BreakLink();
        }     

        Vector3 posStart = start.transform.position;
        Vector3 posEnd = end.transform.position;

        lineRenderer1.SetPosition(0, posStart);
        lineRenderer1.SetPosition(1, posEnd);

        lineRenderer2.SetPosition(0, posEnd);
        lineRenderer2.SetPosition(1, posStart);

        // Keeps the link object at the midpoint, so its own visibility check follows the line.
        transform.position = (dis * 0.5f) + start.transform.position;

        RaycastHit hit;
        // The linecast only hits layer 15. Damage is applied every update while snapped and on
        // screen.
        if(isActivated && isVisible && Physics.Linecast(start.transform.position, end.transform.position, out hit, 1 << 15))
        {
            HurtBox hurt = hit.collider.GetComponent<HurtBox>();
            if(hurt != null)
            {
                hurt.ProcessDamage(damageData);
            }
        }
    }

    #region Sound Logic
    //the delay between each pulse.
    private float delay = 1;
    //the timer which accumulates to delay.
    private float timer;
    private void OnBecameVisible()
    {
        isVisible = true;
        if(!isActiveLink)
        {
            audioSource.Play();
        }
    }

    /// <summary>
    /// Only permanent links switch their hum on and off with visibility. Active links keep the
    /// sound set by InitializeLink and ActivateSound.
    /// </summary>
    private void OnBecameInvisible()
    {
        isVisible = false;
        if (!isActiveLink)
        {
            audioSource.Stop();
        }
    }

    //minimum and maximum sound pitch.
    private float minPitch = 1, maxPitch = 3;

    //the distances after which the humming sound will decrese or activating sound will stop.
    private float hummDistance = 15;
    private float activateDistance = 22.5f;

    //sounds. Static because they will be accesed by many instances.
    public static AudioClip soundElectricHumm;
    public static AudioClip soundElectricActivating;
    public static AudioClip soundElectricSnap;

    private AudioSource audioSource;

    /// <summary>
    /// avarage the current sqrDistance to get pitch.
    /// </summary>
    /// <param name="sqrCurrent">Square current distance between the two electrodes.</param>
    private void CalculatePitch(float sqrCurrent)
    {
        float sqrDif = sqrStartLenght - sqrMaxLength;
        float tmp0 = (sqrCurrent - sqrMaxLength) / sqrDif;
        float tmp1 = maxPitch - minPitch;//3-1
        float tmp2 = minPitch + (tmp1 - (tmp1) * tmp0);
        audioSource.pitch = tmp2 * 1.2f;
    }

    /// <summary>
    /// Play snap sound, then play the humming sound.
    /// </summary>
    private void ActivateSound()
    {
        AudioSource source = GetComponent<AudioSource>();
        source.pitch = 1;
        source.maxDistance = hummDistance;
        source.clip = soundElectricHumm;
        if (soundElectricSnap)
        {
            // The snap plays as a one-shot over the hum, which starts next if nothing is playing.
            source.PlayOneShot(soundElectricSnap);
        }
        if(!source.isPlaying)
            source.Play();
    }
    #endregion

    /// <summary>
    /// Broke the link, remove references to it, and deactivate it.
    /// </summary>
    public void BreakLink()
    {
        start.RemoveLink(this);
        end.RemoveLink(this);
        gameObject.SetActive(false);
    }

    /// <summary>
    /// Same as BreakLink, but for beaking the active link. Without this - the electrode inactivation destroyes all links permanently.
    /// </summary>
    public void BreakActiveLink()
    {
        // Permanent links are left alone, so disabling an electrode does not remove its ring links
        // for good.
        if (isActiveLink)
        {
            start.RemoveLink(this);
            end.RemoveLink(this);
            gameObject.SetActive(false);
        }
    }
}
