using UnityEngine;
using System;

/// <summary>
/// A message popup with an ok and a cancel button. Popup makes one from the prefab; a button press
/// reports true for ok and false for cancel, once, and the popup is destroyed.
/// </summary>
public class PopupBehaviour : MonoBehaviour 
{
	public tk2dTextMesh messageText;
	public tk2dTextMesh okText;
	public tk2dTextMesh cancelText;
	public tk2dUIItem okButton;
	public tk2dUIItem cancelButton;

	private Action<bool> onButton;

	/// <summary>
	/// Shows the popup at position, with the whole popup on the given layer so that the camera
	/// drawing that layer shows it.
	/// </summary>
	public static void Popup(Action<bool> onButton, Vector3 position, string text, string okLabel, string cancelLabel, int layer)
	{
		GameObject popupObject = (GameObject)Instantiate(Resources.Load<GameObject>("Prefabs/GUI/Popup"), position, Quaternion.identity);
		SetLayer(popupObject.transform, layer);
		PopupBehaviour popup = popupObject.GetComponent<PopupBehaviour>();
		if(popup == null)
		{
			popup = popupObject.AddComponent<PopupBehaviour>();
		}
		popup.Init(onButton, text, okLabel, cancelLabel);
	}

	private static void SetLayer(Transform t, int layer)
	{
		t.gameObject.layer = layer;
		foreach(Transform child in t)
		{
			SetLayer(child, layer);
		}
	}

	public void Init(Action<bool> onButton, string text, string okLabel, string cancelLabel)
	{
		this.onButton = onButton;
		if(messageText != null)
		{
			messageText.text = text;
		}
		if(okText != null)
		{
			okText.text = okLabel;
		}
		if(cancelText != null)
		{
			cancelText.text = cancelLabel;
		}
		if(okButton != null)
		{
			okButton.OnUp += OnOk;
		}
		if(cancelButton != null)
		{
			cancelButton.OnUp += OnCancel;
		}
	}

	public void OnOk()
	{
		Close(true);
	}

	public void OnCancel()
	{
		Close(false);
	}

	/// <summary>
	/// The callback is dropped before it runs, so a second press does nothing.
	/// </summary>
	private void Close(bool ok)
	{
		Action<bool> callback = onButton;
		onButton = null;
		Destroy(gameObject);
		if(callback != null)
		{
			callback(ok);
		}
	}
}
