/*
 * Fades a UI image out by easing its alpha toward -0.1 each frame, so the alpha crosses zero
 * rather than only approaching it. With fade off, the image starts fully transparent.
 */
using UnityEngine.UI;
using UnityEngine;

public class FadeIn : MonoBehaviour {

    public Image fadeImage;
    public bool fade = true;
    public float fadeSpeed = 2;
    void Start ()
    {
        fadeImage.enabled = true;
        if (!fade)
            fadeImage.color = new Color(fadeImage.color.r, fadeImage.color.g, fadeImage.color.b, 0);
    }
	
	// Update is called once per frame
	void Update () {
        if (fade)
            fadeImage.color = Color.Lerp (fadeImage.color, new Color (fadeImage.color.r, fadeImage.color.g, fadeImage.color.b, -.1f), Time.deltaTime * fadeSpeed);
	}
}
