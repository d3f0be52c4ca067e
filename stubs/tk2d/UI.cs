// Stand-in for 2D Toolkit's UI controls: items raise their events on SimulateClick, toggles flip on their item's click, scroll controls keep their value.
using System;
using UnityEngine;

public class tk2dUIItem : MonoBehaviour
{
    public event Action OnUp;
    public event Action<tk2dUIItem> OnUpUIItem;
    public event Action OnClick;

    // A tap with nothing in between: the finger goes up on the item, which makes a click.
    public void SimulateClick()
    {
        if (OnUp != null) OnUp();
        if (OnUpUIItem != null) OnUpUIItem(this);
        if (OnClick != null) OnClick();
    }
}

public class tk2dUIBaseItemControl : MonoBehaviour
{
    public tk2dUIItem uiItem;
}

public class tk2dUIToggleButton : tk2dUIBaseItemControl
{
    bool isOn;

    public bool IsOn { get { return isOn; } set { isOn = value; } }

    // Listens to its item's click while enabled; Start catches an item set after the toggle was added.
    void OnEnable()
    {
        Hook();
    }

    void Start()
    {
        Hook();
    }

    void OnDisable()
    {
        if (uiItem != null) uiItem.OnClick -= ButtonClick;
    }

    void Hook()
    {
        if (uiItem == null) return;
        uiItem.OnClick -= ButtonClick;
        uiItem.OnClick += ButtonClick;
    }

    void ButtonClick()
    {
        IsOn = !IsOn;
    }
}

public class tk2dUIToggleControl : tk2dUIToggleButton
{
}

public class tk2dUIScrollbar : MonoBehaviour
{
    float value;

    public event Action<tk2dUIScrollbar> OnScroll;

    // The position along the bar, 0 to 1; setting it raises OnScroll.
    public float Value
    {
        get { return value; }
        set
        {
            this.value = Mathf.Clamp01(value);
            if (OnScroll != null) OnScroll(this);
        }
    }

    public void SetScrollPercentWithoutEvent(float percent)
    {
        value = Mathf.Clamp01(percent);
    }
}

public class tk2dUIScrollableArea : MonoBehaviour
{
    public enum Axes
    {
        XAxis,
        YAxis,
    }

    public Axes scrollAxes = Axes.YAxis;
    public GameObject contentContainer;

    float value;
    float contentLength;
    float visibleAreaLength;

    public float Value { get { return value; } }
    public float ContentLength { get { return contentLength; } set { contentLength = value; } }
    public float VisibleAreaLength { get { return visibleAreaLength; } set { visibleAreaLength = value; } }

    // Scrolls to the given fraction, moving the content so that its part past the visible area is
    // shown from the start (0) to the end (1): left along X, up along Y.
    public void SetScrollPercentWithoutEvent(float percent)
    {
        value = Mathf.Clamp01(percent);
        if (contentContainer == null) return;
        float offset = value * Mathf.Max(0f, contentLength - visibleAreaLength);
        Vector3 position = contentContainer.transform.localPosition;
        if (scrollAxes == Axes.XAxis) position.x = -offset;
        else position.y = offset;
        contentContainer.transform.localPosition = position;
    }
}

public class tk2dUITextInput : MonoBehaviour
{
    string text = "";

    public string Text { get { return text; } set { text = value; } }
}
