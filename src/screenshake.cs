/*
 * A plain class that returns a shake offset each frame. Shake sets the magnitude, speed and
 * duration and restarts the tick. Each UpdateScreenshake call combines sine and cosine layers at
 * 1x, 2x and 50x speed, scaled by magnitude and projected on the normalized axis. After duration,
 * the magnitude decays.
 */
using UnityEngine;

public class screenshake
{
    float magnitude, speed, duration;
    float tick;
    Vector3 axis;
    uint octaves;


    Vector3 result = Vector3.zero;


    public screenshake(float xAxis, float yAxis, float zAxis, uint octaves = 3)
    {
        // A zero axis normalizes to zero, so every offset is then zero.
        axis = new Vector3(xAxis, yAxis, zAxis).normalized;
        this.octaves = octaves;
    }

    public Vector3 UpdateScreenshake()
    {
        tick += Time.deltaTime;
        Vector3 mod = new Vector3(Mathf.Sin(Time.time + tick * speed), Mathf.Cos(Time.time + tick * speed), Mathf.Cos(Time.time + tick * speed)) * magnitude;
        Vector3 mod2 = new Vector3(Mathf.Sin(Time.time + tick * speed * 2) / 2, Mathf.Cos(Time.time + tick * speed * 2) / 2, Mathf.Cos(Time.time + tick * speed * 2) / 2) * magnitude;
        Vector3 mod3 = new Vector3(Mathf.Sin(Time.time + tick * speed * 50) / 50, Mathf.Cos(Time.time + tick * speed * 50) / 50, Mathf.Cos(Time.time + tick * speed * 50) / 50) * magnitude;

        mod.Scale(axis);
        mod2.Scale(axis);
        mod3.Scale(axis);

        result = mod;

        // Exactly 2 octaves adds the half-amplitude layer. 3 or more instead subtracts the 1/50
        // layer and skips the half-amplitude one.
        if (octaves == 2)
            result += mod2;

        if (octaves > 2)
            result -= mod3;

        // A duration of 0 keeps the shake going until the next Shake call. Otherwise the magnitude
        // drops by 1 per second, so magnitude 2 fades over about 2 seconds.
        if (tick > duration && duration > 0 && magnitude > 0)
            magnitude -= Time.deltaTime;

        return result;
    }

    public void Shake(float magnitude, float speed, float duration = 0)
    {
        tick = 0;
        this.magnitude = magnitude;
        this.speed = speed;
        this.duration = duration;
    }
}
