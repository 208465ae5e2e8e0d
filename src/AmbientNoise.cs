using System;
using UnityEngine;
using Random = System.Random;

/// <summary>
/// Generates a noise-plus-sine tone directly into the audio buffer.
/// </summary>
public class AmbientNoise : MonoBehaviour
{
    [Range(-1, 1)]
    public float offset;
    [HideInInspector]
    public float sampling_freq = 48000;
    [Range(0, 1)]
    public float noiseRatio = .5f;
    public float cutoffOn = 800;
    public float cutoffOff = 100;
    public float toneFrequency = 440; // the fundamental frequency of the tone (in Hz)
    public Vector2 frequencySweep = new Vector2(440, 440);
    public float sweepSpeed = 1;
    public float gain = 0.05f;
    public bool cutOff, cutoffSweep;

    private Random rand = new Random(); // create a new random

    private float time;
    [HideInInspector]
    public float increment;
    [HideInInspector]
    public float phase;
    private float sweep;

    // This method works in real time, so we don't create any new variables here (don't want to tax the GC)
    void OnAudioFilterRead(float[] data, int channels)
    {
        // Slow ±8 Hz wobble on the tone, driven by the time copied in Update.
        float sweepMod = Mathf.Sin(time * 1.2f) * 8;

        double noiseAmt = 0;
        double oscAmt = 0;

        // Increment our phase so that the tone follows a sine wave
        increment = (toneFrequency + sweepMod) * 2 * Mathf.PI / sampling_freq;

        for (int sample_idx = 0; sample_idx < data.Length; sample_idx++)
        {
            // Calculate our background noise. This is just random values being pumped out.
            noiseAmt = noiseRatio * (rand.NextDouble() * 2.0 - 1.0 + offset) * gain;

            phase += increment;
            sweep++;

            if (phase > 2.0f * Mathf.PI)
                phase = 0;

            oscAmt = (1f - noiseRatio) * (gain * Mathf.Sin(phase));

            data[sample_idx] = (float)(noiseAmt + oscAmt); // Left channel

            // Stereo samples are interleaved, so both slots get the same value and the index skips
            // the right one.
            if (channels == 2)
            {
                data[sample_idx + 1] = data[sample_idx]; // Right channel (same as left, to make it play in the center)

                sample_idx++;
            }
        }
    }

    void Update()
    {
        // Unity's Time API is main-thread only, so the value is handed to the audio thread here.
        time = Time.time;
    }

    // Use this for initialization
    void Start()
    {
        //note, you can create wave tables in OnAudioStart, another integer available to OnAudioStart in UnityEngine.AudioSettings.outputSampleRate
        sampling_freq = AudioSettings.outputSampleRate; //should be 48kHz
    }
}
