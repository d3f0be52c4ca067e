/*
 * Draws a glow arc with a LineRenderer and slides it up as two target objects come together.
 * CreateGlow lays out the arc and the squared distance thresholds; until it runs, both thresholds
 * are zero and Move always yields part 0. Messages switch the per-frame update on when the game
 * state starts and off at briefing.
 */
using UnityEngine;

public class BackgroundGlow : MonoBehaviour {
	
    public int nodeCount = 360;
    public float radius = 30;
    public float size = 3.5f;
    public float deltaAngle = 1;
    public float startDistance = 1.0f;
    public float limitDistance = 1.0f;

    public LineRenderer lineRenderer;
    public float startAngle;
    public GameObject targetFrom;
    public GameObject targetTo;

    private bool glowActive = true;

	private float sqrStartDistance;
	private float sqrLimitDistance;
	
    void Awake()
    {
        MessageSystem.AddListener("GameStateGameEnter", ActivateGlow);

        MessageSystem.AddListener("GameStateBriefingEnter", DeactivateGlow);
    }

    // Update is called once per frame
    void Update()
    {
		if(glowActive)
        	Move(CheckDistance());
    }

    public void CreateGlow()
    {
        lineRenderer.SetWidth(size, size);
        // nodeCount + 1 points let the last point close the arc; with the defaults, 360 steps of
        // one degree cover the full circle.
        lineRenderer.SetVertexCount(nodeCount + 1);
        for (int i = 0; i < nodeCount; i++)
        {
            Vector3 pos = new Vector3(Mathf.Cos((startAngle + deltaAngle * i) * Mathf.Deg2Rad) * radius,
                Mathf.Sin((startAngle + deltaAngle * i) * Mathf.Deg2Rad) * radius, transform.position.z);
            // Shifting down by radius plus half the width puts the line's top edge at local y 0
            // where the arc reaches 90 degrees.
            pos.y -= radius + size * 0.5f;
            lineRenderer.SetPosition(i, pos);
        }
        Vector3 onepos = new Vector3(Mathf.Cos((startAngle + deltaAngle * nodeCount) * Mathf.Deg2Rad) * radius,
                Mathf.Sin((startAngle + deltaAngle * nodeCount) * Mathf.Deg2Rad) * radius, transform.position.z);
        onepos.y -= radius + size * 0.5f;
        lineRenderer.SetPosition(nodeCount, onepos);

		// The thresholds are squared so Move can compare squared distances without a square root.
		sqrStartDistance = (radius+startDistance) * (radius+startDistance);
		sqrLimitDistance = (radius+limitDistance) * (radius+limitDistance);

    }

    public void ActivateGlow()
    {
        glowActive = true;
    }

    public void DeactivateGlow()
    {
        glowActive = false;
		// A huge distance drives part to 0 and drops the glow to local y 0.
		Move(1000000);
    }


    float CheckDistance()
    {
        // A negative result makes Move leave the position as it is.
        if (targetFrom != null && targetTo != null)
        {
            Vector2 position1 = targetFrom.transform.position;
            Vector2 position2 = targetTo.transform.position;
			
			return (position2 - position1).sqrMagnitude;
        }
        else
            return -1;
    }

    void Move(float sqrDist)
    {
        if (sqrDist > 0)
        {

            float part = 0;
            // part is 1 within radius + limitDistance and 0 beyond radius + startDistance, and it
            // is linear in squared distance between them. With radius 30, start 5 and limit 1, a
            // squared distance of 1093 gives 1 - 132/264 = 0.5. When the two distances are equal,
            // the middle case cannot be reached.
            if (sqrDist < sqrLimitDistance)
            {
                //nahe dran
                part = 1;
            }
            else if (sqrDist < sqrStartDistance)
            {
                //im Uebergangsbereich (zw. start und limit)
                float dist = sqrDist - sqrLimitDistance;
                float maxDist = sqrStartDistance - sqrLimitDistance;
                part = 1 - dist / maxDist;
            }
            else
            {
                //zu weit weg
                part = 0;
            }


            Vector3 tmp = transform.localPosition;
            tmp.y = size * part;
            transform.localPosition = tmp;
        }
    }
}
