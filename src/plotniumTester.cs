/*
 * At start, logs a running total of a per-step amount as the difficulty rises from zero in steps
 * of 0.05.
 */
using UnityEngine;

public class plotniumTester : MonoBehaviour
{
    float dif = 0;
    int plotnium = 0;
    
	// Use this for initialization
	void Start ()
    {
	    while (dif < (1.0f + 0.05f))
        {
            // (dif * 20 / 20) * 4 equals 4 * dif; for example, dif 0.3 gives 1.2, which is ceiled
            // to 2 and kept within 0 to 4.
            float d = (dif * 20 / 20) * 4;
            int i = Mathf.Clamp(Mathf.CeilToInt(d), 0, 4);
            plotnium += i;
            Debug.Log("Plotnium all " + plotnium + ", this " + i + ", diff " + dif);
            // The repeated float additions drift slightly, so each dif is only close to a multiple
            // of 0.05.
            dif += 0.05f;
	    }

        Debug.Log("Plotnium " + plotnium);
	}
}
