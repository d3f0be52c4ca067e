/*
 * Blinks an image root while switching is on. After OnDelay seconds visible the root turns off and
 * the two images swap; after OffDelay seconds hidden it turns back on, so each return shows the
 * other image. With 1.0 and 0.3 the root goes off at 1.0 s and returns at 1.3 s.
 */
using UnityEngine;
using System;

public class RepeatingImageSwitcher : MonoBehaviour {

	public GameObject imagesRoot;
	public GameObject defaultImage;
	public GameObject otherImage;

	public float OnDelay = 1.0f;
	public float OffDelay = 0.3f;

	public Action imageOn;
	public Action imageOff;

	private bool isOn = false;
	private bool isHidden = false;

	private float switchTimer = 0;

	public void StartSwitching()
	{
		isOn = true;
	}

	public void StopSwitching()
	{
		isOn = false;
		// The visible default state is restored only when both images are assigned; the timer is
		// cleared either way.
		if(defaultImage != null && otherImage != null)
		{
			imagesRoot.SetActive(true);
			defaultImage.SetActive(true);
			otherImage.SetActive(false);
			isHidden = false;
		}
		switchTimer = 0;
	}


	void Update () 
	{
		if(isOn)
		{

			switchTimer += Time.deltaTime;

			if(!isHidden)
			{
				if(switchTimer >= OnDelay)
				{
					switchTimer = 0;
					SwitchRoot();
					DoSwitch();
					isHidden = true;
					if(imageOff != null)
					{
						imageOff();
					}
				}
			}
			else
			{
				if(switchTimer >= OffDelay)
				{
					switchTimer = 0;
					SwitchRoot();
					isHidden = false;
					if(imageOn != null)
					{
						imageOn();
					}
				}
			}
		}
	}

	void SwitchRoot()
	{
		imagesRoot.SetActive(!imagesRoot.activeSelf);
	}

	void DoSwitch()
	{
		if(defaultImage != null && otherImage != null)
		{
			defaultImage.SetActive(!defaultImage.activeSelf);
			otherImage.SetActive(!otherImage.activeSelf);
		}
	}
}
