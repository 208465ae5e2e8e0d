/*
 * Bobs and spins the object. Each frame it turns rotat degrees about Y and offsets its base
 * position with sine waves whose periods come from random divisors chosen at start. With rotate
 * on, a repeating cycle sinks the base height toward -5 from 2 to 5 seconds, eases it back toward
 * the start height until 8 seconds, then restarts.
 */
using UnityEngine;

public class Float : MonoBehaviour
{
    public float rotat = -1;
    public bool rotate = true;
    float rootY;

    Vector3 basePos = Vector3.zero;

    Vector2 rand = Vector2.zero;
    float time = 0;

    private void Start()
    {
        //  Setting initial position
        basePos = transform.localPosition;
        // Setting random cycle value
        rand = new Vector2(Random.Range(1, 5), Random.Range(1, 5));
        rootY = basePos.y;
    }

    private void Update()
    {
        // Make float and slightly rotate the object
        transform.Rotate(0, rotat, 0);

        time += Time.deltaTime;
        if (rotate && time > 2)
        {
            if (time > 5)
            {
                basePos = new Vector3(basePos.x, Mathf.Lerp(basePos.y, rootY, Time.deltaTime), basePos.z);
                
                if (time > 8)
                {
                    time = 0f;
                }
            }
            else
            {
                basePos = new Vector3(basePos.x, Mathf.Lerp(basePos.y, -5, Time.deltaTime / Random.Range(1.5f,3f)), basePos.z);
            }
        }
        
        // With rand (2, 4), y swings by sin(t/2)/4, at most 0.25, and z by sin(t/4)/2, at most
        // 0.5.
        transform.localPosition = new Vector3(basePos.x, basePos.y + Mathf.Sin(Time.time / rand.x) / rand.y, basePos.z + Mathf.Sin(Time.time / rand.y) / rand.x);
    }
}
