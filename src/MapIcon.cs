/*
 * Keeps a map icon lying flat and turned against the player's yaw, and eases its scale and alpha
 * by its horizontal distance from the player.
 */
using UnityEngine;

public class MapIcon : MonoBehaviour
{
    fpsplayer player;
    Vector3 baseScale;
    public SpriteRenderer sprite;
    void Start()
    {
        baseScale = transform.localScale;
        player = GameObject.FindGameObjectWithTag("Player").GetComponent<fpsplayer>();
    }

    void Update()
    {
        transform.rotation = Quaternion.Euler(90,0,-player.transform.localEulerAngles.y);
        Vector3 me = player.transform.position;
        me.y = 0;
        Vector3 other = transform.position;
        other.y = 0;
        float distance = Vector3.Distance(me, other);
        // Both factors use distance/10: at 3 units scale clamps to 0.55 of base and alpha to 0.3;
        // from 8 units scale holds at 0.8, and alpha reaches 1 at 10.
        transform.localScale = Vector3.Lerp(transform.localScale, baseScale * Mathf.Clamp(distance/10, .55f, .8f), Time.deltaTime*4.5f);
        sprite.color = Color.Lerp(sprite.color, new Color(sprite.color.r, sprite.color.g, sprite.color.b, Mathf.Clamp(distance/10, .15f, 1f)), Time.deltaTime * 4.5f);
    }
}
