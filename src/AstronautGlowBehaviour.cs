/*
 * Keeps a fixed pool of glow sprites and restarts them in turn at a fixed interval. Start sizes
 * the pool from the curve's length, then creates and initializes each sprite under this transform.
 * It then starts a coroutine that, while runGlow is true, waits spawnInterval and restarts the
 * next sprite's glow cycle.
 */
using UnityEngine;
using System.Collections;

public class AstronautGlowBehaviour : MonoBehaviour
{
    [Header("Single glow object settings")]
    public AnimationCurve curve;
    public Vector3 starScale;
    public Vector3 endScale;
    public Color startColor;
    public Color endColor;

    public GlowSprite glowObject;
    public float spawnInterval;
    public bool runGlow = true;

    private int animationIndex = 0;
    private int numberOfGlowObjects = 0;
    private int poolIndex = 0;

    public GlowSprite[] poolObjects;

    // Use this for initialization
    void Start()
    {
        if (spawnInterval != 0)
        {
            float length = curve.keys[curve.keys.Length - 1].time;
            // One sprite per interval that fits in the last key's time, plus one. For example,
            // length 2.5 s and interval 1 s give 3 sprites, so a sprite is reused only after 3 s.
            numberOfGlowObjects = ((int)(length / spawnInterval)) + 1;
        }
        else
        {
            // With a zero interval no pool is built and the coroutine never starts.
            return;
        }

        poolObjects = new GlowSprite[numberOfGlowObjects];

        for (int a=0; a<numberOfGlowObjects; a++)
        {
            poolObjects[a] = Instantiate(glowObject);
            poolObjects[a].InitializGlow(starScale, endScale, startColor, endColor, curve);
            poolObjects[a].transform.SetParent(transform);
        }

        StartCoroutine("RotateGlows");
    }

    private IEnumerator RotateGlows()
    {
        while(runGlow)
        {
            yield return new WaitForSeconds(spawnInterval);

            SpawnNextGlow();
        }
    }

    private void SpawnNextGlow()
    {
        // The index is advanced before use, so the first spawn uses index 1, or 0 when the pool
        // holds a single sprite.
        poolIndex++;
        if (poolIndex >= poolObjects.Length)
        {
            poolIndex = 0;
        }

        poolObjects[poolIndex].gameObject.SetActive(true);
        poolObjects[poolIndex].StartGlowCycle();
    }
}
