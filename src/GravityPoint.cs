/*
 * Pulls registered objects toward this object's position and can turn their up axis away from it.
 * Objects join, leave and change their flags through messages keyed by GameObject. Each physics
 * step applies the pull in the XY plane only and prunes entries whose object has been destroyed.
 */
using System.Collections.Generic;
using UnityEngine;

public class GravityPoint : MonoBehaviour
{
    public float gravity = 1;
    public float radius = 1;

    /// <summary>
    /// A value type, so list entries are copies; changing flags means replacing the whole entry, as
    /// ChangeGravitySettings does.
    /// </summary>
    private struct GravityObject
    {
        public GameObject gameObject;
        public bool useGravity;
        public bool useKeepUpright;
        public bool usePlayerGravity;

        public GravityObject(GameObject go, bool useGravity, bool useKeepUpright, bool usePlayerGravity)
        {
            gameObject = go;
            this.useGravity = useGravity;
            this.useKeepUpright = useKeepUpright;
            this.usePlayerGravity = usePlayerGravity;
        }
    }

    private List<GameObject> attractedObjects = new List<GameObject>();
    private List<GravityObject> attractedGravityObjects = new List<GravityObject>();

    List<int> deleteList = new List<int>();

    // Start is called before the first frame update
    void Start()
    {
    }

    // Awake is called when the script instance is being loaded.
    void Awake()
    {
        MessageSystem.AddListener<GameObject, bool, bool, bool>("EnterGravityKeep", EnterGravityKeep);
        MessageSystem.AddListener<GameObject>("ExitGravityKeep", ExitGravityKeep);

        MessageSystem.AddListener<GameObject, bool, bool, bool>("ChangeGravitySettings", ChangeGravitySettings);
        MessageSystem.AddListener("AskGravity", OnAskGravity);
    }

    // FixedUpdate is called once per physics step
    void FixedUpdate()
    {
        // Starts at -1 and is bumped at the top of each pass, so it holds the current entry's
        // index; removal waits until after the loop because changing a List during foreach throws.
        int goIndex = -1;
        foreach(var go in attractedGravityObjects)
        {
            goIndex++;
            //Checking if it exists
            if (go.gameObject != null)
            {
                if (go.useGravity)
                {
                    if (go.usePlayerGravity)
                    {
                        // Positions are flattened to z = 0; with both flags true the strength is
                        // the full gravity value at any distance, so only the direction varies.
                        go.gameObject.GetComponent<Rigidbody>().AddForce(GravitationalMath.SolvePlanetGravityVector(new Vector3(transform.position.x, transform.position.y, 0), new Vector3(go.gameObject.transform.position.x, go.gameObject.transform.position.y, 0), radius, gravity, true, true), ForceMode.Acceleration);
                    }
                    else
                    {
                        // Outside radius the pull falls with the square of distance: radius 1,
                        // gravity 1 and distance 2 give 1 * 1 / 4 = 0.25; inside radius it stays
                        // at gravity.
                        go.gameObject.GetComponent<Rigidbody>().AddForce(GravitationalMath.SolvePlanetGravityVector(new Vector3(transform.position.x, transform.position.y, 0), new Vector3(go.gameObject.transform.position.x, go.gameObject.transform.position.y, 0), radius, gravity, false, true), ForceMode.Acceleration);
                    }
                }

                if (go.useKeepUpright)
                {
                    UpdateAngle(go.gameObject);
                }
            }
            else
            {
                // The loop position is recorded, so each destroyed entry adds its own index once.
                deleteList.Add(goIndex);
            }
        }

        //Delete items after using the previous list, from the highest index down.
        deleteList.Sort((a, b) => -1 * a.CompareTo(b));

        if (deleteList.Count > 0)
        {
            foreach (int index in deleteList){
                // Descending order matters: removing a low index first would shift later entries
                // down, so removing 1 then 3 would delete what was originally at 4.
                attractedGravityObjects.RemoveAt(index);
            }
            deleteList.Clear();
        }
    }

    public void UpdateAngle(GameObject go)
    {
        var angle = go.transform.position - transform.position;
        // Atan2 gives the angle of the outward direction, and subtracting 90 degrees points the
        // object's up axis, not its right axis, away from the centre; an object straight above
        // gets 0.
        var lookAtRotation = Mathf.Rad2Deg * Mathf.Atan2(angle.y, angle.x) - 90;
        if (go.GetComponent<Rigidbody>() != null)
        {
            go.GetComponent<Rigidbody>().MoveRotation(Quaternion.Euler(new Vector3(0, 0, lookAtRotation)));
        }
        else
            go.transform.rotation = Quaternion.Euler(new Vector3(0, 0, lookAtRotation));
    }

    private void EnterGravityKeep(GameObject gameObject, bool useGravity, bool useKeepUpright, bool usePlayerGravity)
    {
        // An object already present keeps its first flags; ChangeGravitySettings is the way to
        // alter them.
        foreach(var go in attractedGravityObjects)
        {
            if(go.gameObject == gameObject)
            {
                return;
            }
        }

        attractedGravityObjects.Add(new GravityObject(gameObject, useGravity, useKeepUpright, usePlayerGravity));
    }

    private void ExitGravityKeep(GameObject gameObject)
    {
        GravityObject gravityObject = new GravityObject();
        foreach (var go in attractedGravityObjects)
        {
            if (go.gameObject == gameObject)
            {
                gravityObject = go;
            }
        }

        // Remove compares whole structs, so the match copied above, which carries the same flags,
        // is the entry removed.
        attractedGravityObjects.Remove(gravityObject);
    }

    void OnAskGravity()
    {
        MessageSystem.Broadcast("SendGravity", gravity);
    }

    private void ChangeGravitySettings(GameObject go, bool useGravity, bool useKeepUpright, bool usePlayerGravity)
    {
        for (int i = 0; i < attractedGravityObjects.Count; i++)
        {
            if(attractedGravityObjects[i].gameObject == go)
            {
                // Replaces the entry outright, since the struct copy read from the list cannot be
                // changed in place.
                attractedGravityObjects[i] = new GravityObject(go, useGravity, useKeepUpright, usePlayerGravity);
            }
        }
    }

    public void ClearAttractedObjects()
    {
        attractedGravityObjects.Clear();
        attractedObjects.Clear();
    }
}
