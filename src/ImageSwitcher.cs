/*
 * Shows one image from the array when a "SetImageToInt" message arrives and hides all the others.
 */
using UnityEngine;

public class ImageSwitcher : MonoBehaviour {
	public GameObject[] images;
	// Use this for initialization
	void Awake () {
		// Awake runs before any Start method, so the listener exists before other scripts' Start
		// code runs.
		MessageSystem.AddListener<int> ("SetImageToInt", SetImageToInt);    		
	}

	void SetImageToInt(int index) {
        for (int i = 0; i < images.Length; i++)
        {
            if (images[i] != null)
            {
                // An index outside the array hides every image, and null slots are skipped.
                if (i == index)
                {
                    images[i].SetActive(true);
                }
                else
                {
                    images[i].SetActive(false);
                }
            }
           
        }  
	}
}
