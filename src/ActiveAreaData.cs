using UnityEngine;

public class ActiveAreaData : MonoBehaviour
{

    public ActiveAreaLayer layer;
    [HideInInspector] public ActiveAreaLayer collisionLayers;

    void Update()
    {

    }

    public bool IntersectsWith(ActiveAreaData otherArea)
    {
        //only check if other area has bits in our collision mask
        if ((otherArea.layer & collisionLayers) != 0)
        {
            if (otherArea.gameObject.GetComponent<Collider>().bounds.Intersects(this.GetComponent<Collider>().bounds))
            {
                return true;
            }
        }
        return false;
    }
}
