/*
 * Plays randomly chosen AudioSources one at a time with gaps between them. The gap timer advances
 * only while the current clip is silent.
 */
using UnityEngine;

public class MusicLoop : MonoBehaviour {

    public float volume = 0.15f;
    public float minDelayBetweenSamples = 3.5f;
    public AudioSource[] clips;

    int clipIndex;
    float time;
    float randomDelay;
	// Use this for initialization
	void Start ()
    {
        randomDelay = Random.Range (0, minDelayBetweenSamples);
        // This makes the first gap shorter. With the default 3.5 and a random extra r, the timer
        // starts at (3.5 + r) / 2, half of its threshold.
        time = (minDelayBetweenSamples+ randomDelay)/2;
	}

	// Update is called once per frame
	void Update ()
    {
        foreach (AudioSource s in clips)
            s.volume = volume;

        if (!clips[clipIndex].isPlaying)
            time += Time.deltaTime;
        
        if (time > minDelayBetweenSamples + randomDelay)     
            PlaySample ();
	}

    protected void PlaySample() {
        clips [clipIndex].Stop ();
        randomDelay = Random.Range (0, minDelayBetweenSamples / 2);
        time = 0;

        // The integer Range excludes its maximum, so every index is valid, and the same clip can
        // be picked twice in a row.
        clipIndex = Random.Range (0, clips.Length);
        clips[clipIndex].Play();
    }
}
