using UnityEngine;
using System;

/// <summary>
/// Opens a sliced sprite from closedDimensions to the dimensions it was made with, over duration
/// seconds, then raises OnAnimationDone.
/// </summary>
public class SlicedSpriteAnimator : MonoBehaviour
{
    public Vector2 closedDimensions = Vector2.zero;
    public float duration = 0.5f;

    public Action OnAnimationDone;

    private tk2dSlicedSprite slicedSprite;
    private Vector2 openDimensions;
    private float timer = 0f;
    private bool running = false;

    void Update()
    {
        if(running)
        {
            timer += Time.deltaTime;
            Sprite().dimensions = Vector2.Lerp(closedDimensions, openDimensions, timer / duration);
            if(timer >= duration)
            {
                running = false;
                if(OnAnimationDone != null)
                    OnAnimationDone();
            }
        }
    }

    /// <summary>
    /// Starts from closed whatever the sprite shows.
    /// </summary>
    public void StartAnimation()
    {
        ResetSprite();
        timer = 0f;
        running = true;
    }

    /// <summary>
    /// Leaves the sprite as it is, with no OnAnimationDone.
    /// </summary>
    public void StopAnimation()
    {
        running = false;
    }

    /// <summary>
    /// Opens the sprite fully at once, with no OnAnimationDone.
    /// </summary>
    public void FinishAnimation()
    {
        Sprite().dimensions = openDimensions;
        running = false;
    }

    public void ResetSprite()
    {
        Sprite().dimensions = closedDimensions;
    }

    /// <summary>
    /// The sprite is fetched on first use, since the callers may reset it before this object was
    /// ever active; its dimensions then are the open ones.
    /// </summary>
    private tk2dSlicedSprite Sprite()
    {
        if(slicedSprite == null)
        {
            slicedSprite = GetComponent<tk2dSlicedSprite>();
            openDimensions = slicedSprite.dimensions;
        }
        return slicedSprite;
    }
}
