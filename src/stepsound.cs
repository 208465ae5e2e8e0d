/*
 * Plays the audio source when a Spaceship-tagged collider enters the trigger, then ignores further
 * entries until delayCap seconds have counted down in Update.
 */
using UnityEngine;

[RequireComponent(typeof(AudioSource))]
public class stepsound : MonoBehaviour {
    public AudioSource src;
    public float delayCap = .2f;
    float delay;

        // Update is called once per frame
        void Update () {
        if (delay > 0)
            delay -= Time.deltaTime;
	}

    void OnTriggerEnter(Collider col)
    {
        if (delay <= 0 && col.tag == "Spaceship") { 
                src.Play();
            delay = delayCap;
        }
    }
}
