/*
 * Fades the bomb and gravel sounds each frame while raising the bomb pitch from zero six times as
 * fast; once the bomb volume reaches 0.01 the object switches itself off. With speed 0.1 and full
 * volume that takes about ten seconds, and StopDrillSound sets the volume to zero so the next
 * frame switches the object off.
 */
using UnityEngine;

public class BombSoundFadeOut : MonoBehaviour
{
    public AudioSource bombSound;

    public AudioSource gravelSound;

    public float speed = 0.1f;


    void Awake()
    {
        MessageSystem.AddListener("StopDrillSound", StopImmediately);
    }

    // Use this for initialization
    void Start()
    {
        if (bombSound)
            bombSound.pitch = 0;
    }

    // Update is called once per frame
    void Update()
    {
        FadeSound();
    }

    void FadeSound()
    {
        if (bombSound)
        {
            bombSound.pitch += Time.deltaTime * speed * 6.0f;
            bombSound.volume -= Time.deltaTime * speed;
            if (bombSound.volume <= 0.01f)
                gameObject.SetActive(false);
        }

        if (gravelSound)
            gravelSound.volume -= Time.deltaTime * speed;
    }

    void StopImmediately()
    {
        if (bombSound)
            bombSound.volume = 0;
    }
}
