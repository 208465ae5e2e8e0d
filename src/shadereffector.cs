/*
 * Drives proximity effects from a planet distance. UpdateEffects sets the player's screen shake,
 * eases a color overlay, and tunes the intensities of the current orbit effect's scripts.
 * SetCurrent decides which effect is current. Start reads fpsplayer from the same object, so it
 * must exist there.
 */
using UnityEngine.UI;
using UnityEngine;

public class shadereffector : MonoBehaviour
{
    [HideInInspector]
    public planet.OrbitEffect currentEffect;
    [HideInInspector]
    public string currentEffectName;
    fpsplayer player;
    Camera cam;
    public Image colorOverlay;
    // Use this for initialization
    void Start()
    {
        player = GetComponent<fpsplayer>();
        cam = player.currentCam;
    }

    public void UpdateEffects(float dist, planet planet)
    {
        Color color = planet.overlayColor;
        // Shake is 550 / dist clamped to 0..20, so dist 550 gives 1 and shake calls of 6 and 4. At
        // dist 0, the float division gives infinity, which clamps to 20.
        float shake = Mathf.Clamp(1 / dist * 550, 0, 20);
        if (player != null)
            player.ScreenShake(shake * shake * 6, shake * shake * 4);

        if (planet.overlayEffect)
        {
            // Alpha is 100000 / dist², so dist 1000 gives 0.1 and anything within about 316 is
            // fully opaque.
            float alpha = Mathf.Clamp(1 / (dist * dist) * 100000, 0, 1);
            colorOverlay.color = Color.Lerp(colorOverlay.color, new Color(color.r, color.g, color.b, alpha), Time.deltaTime * 4);
        }
        if (currentEffect != null)
        {
            foreach (MonoBehaviour script in currentEffect.script)
            {
                if (script == null)
                    continue;

                // Scripts are re-enabled on every call, and only SetCurrent turns them off.
                script.enabled = true;
                if (script is BWEffect bwEffect)
                {
                    // The intensity is 500 / dist, capped at 1.3, so dist 500 gives 1.
                    float intensity = Mathf.Clamp(1 / dist * 500, 0, 1.3f);
                    bwEffect.intensity = Mathf.Lerp(bwEffect.intensity, intensity, Time.deltaTime * 4);
                }
                else if (script is ShaderEffect_BleedingColors bleedingColors)
                {
                    float intensity = Mathf.Clamp(1 / dist * 500, 0, 20);
                    // The shift has a floor of 0.5, so distant planets still shift colors slightly
                    // while the intensity tends to zero.
                    float shift = Mathf.Clamp(1 / dist * 500, 0.5f, 5.6f);
                    bleedingColors.intensity = Mathf.Lerp(bleedingColors.intensity, intensity, Time.deltaTime * 4);
                    bleedingColors.shift = Mathf.Lerp(bleedingColors.shift, shift, Time.deltaTime * 4);
                }
            }
        }
    }

    /// <summary>
    /// Passing null keeps the previous currentEffectName. The scripts of an effect that is
    /// replaced or cleared are disabled.
    /// </summary>
    public void SetCurrent(planet.OrbitEffect fx)
    {
        if (currentEffect != null && currentEffect != fx)
            foreach (MonoBehaviour script in currentEffect.script)
                if (script != null)
                    script.enabled = false;
        currentEffect = fx;
        if (fx != null)
            currentEffectName = fx.name;
    }
}
