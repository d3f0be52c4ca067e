/*
 * Moves this object to a followed object's position each physics step and copies another object's
 * rotation. With fixedDepth set, z is replaced by depthValue. After SetNewTargetDepth, depthValue
 * eases toward the target.
 */
using UnityEngine;

public class AudioListenerBehaviour : MonoBehaviour
{
    public GameObject followedObject;
    public GameObject rotationObject;
    public bool fixedDepth;
    public float depthValue;

    private float targetDepth;
    private bool changeDepth;

    Vector3 newPosition = Vector3.zero;

    void Awake()
    {

    }


    // Use this for initialization
    void Start ()
    {
        // The inspector depth becomes the first target, so depth stays still until
        // SetNewTargetDepth is called.
        targetDepth = depthValue;
    }
	
	void FixedUpdate ()
    {
	    if (followedObject != null)
        {
            UpdatePosition();
        }

        if (rotationObject != null)
        {
            transform.rotation = rotationObject.transform.rotation;
        }
    }

    void UpdatePosition()
    {
        newPosition = followedObject.transform.position;
        if (fixedDepth)
        {
            if (changeDepth)
            {
                float difference = targetDepth - depthValue;
                if (Mathf.Abs(difference) > 0.1f)
                {
                    // Each step moves by the remaining gap times deltaTime. For example, from 10
                    // toward 0 with a 0.02 s step, it moves 0.2. Within 0.1 of the target the
                    // easing stops without snapping to it.
                    depthValue += difference * Time.deltaTime;
                }
                else
                {
                    changeDepth = false;
                }

                newPosition.z = depthValue;
            }
            else
            {
                newPosition.z = depthValue;
            }
        }
        transform.position = newPosition;
    }

    public void setFollowTarget(GameObject target)
    {
        followedObject = target;
    }

    public void setRotationTarget(GameObject target)
    {
        rotationObject = target;
    }

    public void SetNewTargetDepth(float newValue)
    {
        targetDepth = newValue;
        changeDepth = true;
    }
}
