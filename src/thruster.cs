/*
 * Colours a thruster by its power level and, when hit while the ship's lights are on, adds power
 * and pushes the ship through spaceship.Push. Power decays slowly toward zero every frame.
 */
using UnityEngine;

public class thruster : MonoBehaviour
{
    public MeshRenderer render;
    public float maxPowerLevel = 300;
    public spaceship ship;
    public Vector3 orientation;
    public AudioSource audio_engage;
    public Gradient powerToColor;
    Color baseCol;
    float powerLevel = 0;
    void Start()
    {
        baseCol = render.material.color;
    }

    // Update is called once per frame
    void Update()
    {
        if (render!=null && ship!=null && ship.lightsOn)
        {
            render.material.color = powerToColor.Evaluate(powerLevel / maxPowerLevel);
        }
        powerLevel = Mathf.Lerp(powerLevel, 0, Time.deltaTime*.1f);
    }
    public void Hit(float energy){
        
        if (!ship.lightsOn)
        {
            return;
        }
        // Power rises by twice the energy and is capped at maxPowerLevel, so the engage pitch runs
        // from 1 to 2 at full power.
        powerLevel += energy*2;
        if (powerLevel>maxPowerLevel)
        {
            powerLevel = maxPowerLevel;
        }
        ship.Push(orientation, energy);
        audio_engage.pitch = 1 + powerLevel / maxPowerLevel;
        audio_engage.Play();
    }
}
