/*
 * Animates a crosshair. Each frame it eases focus, spread offset and overall scale toward aiming
 * or idle targets read from the player. Each aim-assist image moves along its starting direction
 * to distance offset and is scaled by the clamped focus.
 */
using UnityEngine.UI;
using UnityEngine;

public class reticle : MonoBehaviour
{

    public RawImage[] aimAssists;
    public fpsplayer player;
    public float baseOffs = 15, aimOffs = 22;
    float aimAssist = 1;
    Vector3[] aimPositions;
    [Range(0, 1)]
    public float focus;

    float offset;
    bool hideReticle;

    // Use this for initialization
    void Start ()
    {
        aimPositions = new Vector3[aimAssists.Length];

        for (int i = 0; i < aimAssists.Length; i++)
        {
            // Only the direction is kept. The distance becomes offset each frame, easing toward 15
            // when idle and 22 when aiming by default.
            aimPositions[i] = aimAssists[i].transform.localPosition.normalized;
        }
    }

    // Update is called once per frame
    void Update ()
    {
        if (player == null)
            return;

        // The factor dt * 6 closes about a tenth of the remaining gap per frame at 60 fps.
        focus = Mathf.Lerp(focus, player.Aiming ? 1 : 0, Time.deltaTime*6);
        offset = Mathf.Lerp(offset, player.Aiming ? aimOffs : baseOffs, Time.deltaTime * 6);
        // Hiding overrides aiming: the target scale is 0 when hidden, 1.5 when aiming and 1
        // otherwise.
        transform.localScale = Vector3.Lerp(transform.localScale, Vector3.one * (hideReticle ? 0 : player.Aiming ? 1.5f : 1), Time.deltaTime * 9);

        for (int i = 0; i < aimAssists.Length; i++)
        {
            // Visible markers stay between 0.2 and 0.7 scale, and a disabled aim assist targets
            // zero.
            aimAssists[i].transform.localScale = Vector3.Lerp(aimAssists[i].transform.localScale, Vector3.one * (Mathf.Clamp(focus, 0.2f, 0.7f) * ((aimAssist == 1)?1:0)), Time.deltaTime * 9);
            aimAssists[i].transform.localPosition = Vector3.Lerp(aimAssists[i].transform.localPosition, aimPositions[i] * offset, Time.deltaTime * 9);
        }
    }


    public void TriggerAimAssists(bool enable)
    {
        aimAssist = (enable)?1:0;
    }

    public void HideReticle(bool hide)
    {
        hideReticle = hide;
    }
}
