/*
 * A one-time terminal. When a Player-tagged collider enters, the terminal turns on, showing its
 * mesh and light, and stores the player. If the ship intro is done, it also shows an E prompt.
 * Pressing E while on turns on the ship lights once. Because used is static, one use disables
 * every computer.
 */
using UnityEngine;

public class computer : MonoBehaviour {
    public MeshRenderer meshrender;
    public Light light;
    public TextMesh interactText;
    float interactTextDelay;
    public AudioSource interactSound, lookSound;

    fpsplayer player;
    bool on;
    static bool used;

    Vector3 textBasePos;

    // Use this for initialization
    void Start ()
    {
        textBasePos = interactText.transform.localPosition;
        // Since used is static, each computer's Start resets it for all instances.
        used = false;
    }

    // Update is called once per frame
    void Update ()
    {
        if (meshrender != null && light != null)
            meshrender.enabled = light.enabled = on;

        interactText.transform.localPosition = Vector3.Lerp(interactText.transform.localPosition, textBasePos, Time.deltaTime * 3);
        // The target alpha is the countdown itself, so the prompt stays opaque while the delay is
        // above 1 and fades as it drops toward 0.
        interactText.color = Color.Lerp(interactText.color, new Color(interactText.color.r, interactText.color.g, interactText.color.b, interactTextDelay), Time.deltaTime * 4);

        if (interactTextDelay > 0)
            interactTextDelay -= Time.deltaTime;

        // This relies on player, which was set on entry, and on the ship source it exposes.
        if (on && !used && Input.GetKeyUp(KeyCode.E))
        {
            player.PressActionText();
            interactSound.Play();
            player.shipSrc.TurnOnLights();
            used = true;
        }
    }

    void OnTriggerEnter(Collider col)
    {
        if (col.tag == "Player")
        {
            if (!on && !used)
            {
                player = col.GetComponent<fpsplayer>();
                if (player.shipSrc.introDone)
                {
                    TriggerText();
                }
            }
            // The terminal is set on even before the intro is done, so E works without the prompt
            // having been shown.
            on = true;
        }
    }

    void OnTriggerExit(Collider col)
    {
        if (col.tag == "Player")
        {
            on = false;
            // The reference is cleared only when the exiting collider belongs to the stored
            // player.
            if (player == col.GetComponent<fpsplayer>())
                player = null;
        }
    }

    protected void TriggerText()
    {
        // The text starts 2 units low and eases back up to its base position in Update.
        interactText.transform.localPosition = textBasePos + new Vector3(0, -2, 0);
        interactTextDelay = 3;
        player.SetActionText("<size='145'><color='#FF0000'>E</color></size> for AstroTerminal", 4);
        lookSound.Play();
    }
}
