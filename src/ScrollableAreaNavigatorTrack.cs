/*
 * Keeps focus inside a tk2d scrollable list. Along the list's scroll axis, each direction getter
 * steps currentPosition to the neighbouring track, swaps highlights, copies that track's uiItem
 * and scrolls it into view. It then returns null so the outer navigator stays on this track.
 * Presses on the other axis use this track's own links and leave the list. EnterTrack restarts at
 * startingPosition, so that field must be set before entering.
 */
using UnityEngine;

public class ScrollableAreaNavigatorTrack : MenuNavigatorTrack 
{
	public tk2dUIScrollableArea scrollableArea;
	public MenuNavigatorTrack startingPosition;
	private MenuNavigatorTrack currentPosition;

	public Vector2 itemSize = Vector2.zero;
	private Vector2 itemHalfSize = Vector2.zero;

	public MenuNavigatorTrack CurrentPosition { get { return currentPosition; } }

	public override MenuNavigatorTrack UP
	{
		get { 
			if (scrollableArea.scrollAxes == tk2dUIScrollableArea.Axes.YAxis)
			{
				// A null neighbour marks the end of the list, so nothing moves and focus stays
				// here.
				if (currentPosition.UP != null)
				{
					uiItem = currentPosition.UP.uiItem;
					currentPosition.highLight.SetActive(false);
					currentPosition = currentPosition.UP;
					currentPosition.highLight.SetActive(true);
					UpdateScrolling();
				}
				return null;
			}
			else
			{
				return base.UP;
			}
		}
		set { base.UP = value; }
	}
	
	public override MenuNavigatorTrack DOWN
	{
		get { 
			if (scrollableArea.scrollAxes == tk2dUIScrollableArea.Axes.YAxis)
			{
				if (currentPosition.DOWN != null)
				{
					uiItem = currentPosition.DOWN.uiItem;
					currentPosition.highLight.SetActive(false);
					currentPosition = currentPosition.DOWN;
					currentPosition.highLight.SetActive(true);
					UpdateScrolling();
				}
				return null;
			}
			else
			{
				return base.DOWN;
			}
		}
		set { base.DOWN = value; }
	}
	
	public override MenuNavigatorTrack LEFT
	{
		get { 
			if (scrollableArea.scrollAxes == tk2dUIScrollableArea.Axes.XAxis)
			{
				if (currentPosition.LEFT != null)
				{
					uiItem = currentPosition.LEFT.uiItem;
					currentPosition.highLight.SetActive(false);
					currentPosition = currentPosition.LEFT;
					currentPosition.highLight.SetActive(true);
					UpdateScrolling();
				}
				return null;
			}
			else
			{
				return base.LEFT;
			}
		}
		set { base.LEFT = value; }
	}
	
	public override MenuNavigatorTrack RIGHT
	{
		get { 
			if (scrollableArea.scrollAxes == tk2dUIScrollableArea.Axes.XAxis)
			{
				if (currentPosition.RIGHT != null)
				{
					uiItem = currentPosition.RIGHT.uiItem;
					currentPosition.highLight.SetActive(false);
					currentPosition = currentPosition.RIGHT;
					currentPosition.highLight.SetActive(true);
					UpdateScrolling();
				}
				return null;
			}
			else
			{
				return base.RIGHT;
			}
		}
		set { base.RIGHT = value; }
	}

	public override void Awake()
	{
		Initialize();
	}

	// Use this for initialization
	void Start () 
	{
	}
	
	// Update is called once per frame
	void Update () 
	{
	}

	void Initialize()
	{
		currentPosition = startingPosition;
		// The half size is computed once here, so itemSize changes made after Awake are not picked
		// up.
		itemHalfSize = itemSize * 0.5f;
	}

	void ScrollStart()
	{
		scrollableArea.SetScrollPercentWithoutEvent(0f);
	}

	void ScrollEnd()
	{
		scrollableArea.SetScrollPercentWithoutEvent(1f);
	}

	/// <summary>
	/// Only X-axis lists are adjusted here. The item's centre is its local x; adding the half width
	/// and the container offset gives its right edge in viewport space. Any overshoot past
	/// VisibleAreaLength becomes a fraction of the scrollable range ContentLength minus
	/// VisibleAreaLength. Example: x 500, half width 50 and container at -100 give 450; against a
	/// visible length of 400 that overshoots by 50. With content 1400, Value grows by 50/1000 =
	/// 0.05.
	/// </summary>
	void UpdateScrolling()
	{
		if (scrollableArea.scrollAxes == tk2dUIScrollableArea.Axes.XAxis)
		{
			float scrollLength = 0f;
			float outsideX = 0f;

			scrollLength = currentPosition.transform.localPosition.x + itemHalfSize.x + scrollableArea.contentContainer.transform.localPosition.x;
			outsideX = scrollLength - scrollableArea.VisibleAreaLength;
			
			if (outsideX > 0)
			{
				// The last item snaps the scroll fully to the end instead of nudging by the
				// overshoot.
				if (currentPosition.RIGHT == null)
				{
					ScrollEnd();
				}
				else
				{
					scrollableArea.SetScrollPercentWithoutEvent(scrollableArea.Value + (outsideX / (scrollableArea.ContentLength - scrollableArea.VisibleAreaLength)));
				}
				return;
			}

			scrollLength = currentPosition.transform.localPosition.x - itemHalfSize.x + scrollableArea.contentContainer.transform.localPosition.x;
			outsideX = scrollLength;
			
			// The left edge lies before the viewport start, so Value decreases by the overshoot's
			// size divided by the same range.
			if (outsideX < 0) 
			{	
				if (currentPosition.LEFT == null)
				{
					ScrollStart();
				}
				else
				{
					scrollableArea.SetScrollPercentWithoutEvent(scrollableArea.Value - ((outsideX / (scrollableArea.ContentLength - scrollableArea.VisibleAreaLength))*-1));
				}
				return;
			}
		}
	}

	/// <summary>
	/// Jumps to any track without checking neighbours, with the same highlight swap and scroll as a
	/// directional move.
	/// </summary>
	public void SetManualFocus(MenuNavigatorTrack track)
	{
		uiItem = track.uiItem;
		currentPosition.highLight.SetActive(false);
		currentPosition = track;
		currentPosition.highLight.SetActive(true);
		UpdateScrolling();
	}

	#region Override

	public override void EnterTrack()
	{
		currentPosition = startingPosition;
		uiItem = currentPosition.uiItem;
		currentPosition.highLight.SetActive(true);
		ScrollStart();
	}
	
	public override void ExitTrack()
	{
		currentPosition.highLight.SetActive(false);
	}

	#endregion
}
