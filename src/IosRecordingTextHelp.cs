/*
 * Holds five text GameObjects; the private DisableAll hides all five at once, and Start does
 * nothing.
 */
using UnityEngine;

public class IosRecordingTextHelp : MonoBehaviour
{
    public GameObject text1;
    public GameObject text2;
    public GameObject text3;
    public GameObject text4;
    public GameObject text5;

    private void Start()
    {
    }

    private void DisableAll()
    {
        text1.SetActive(false);
        text2.SetActive(false);
        text3.SetActive(false);
        text4.SetActive(false);
        text5.SetActive(false);
    }
}
