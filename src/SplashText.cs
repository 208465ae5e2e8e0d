/*
 * Animates a UI Text splash. Trigger collapses the scale and alpha to zero. Update then eases the
 * scale back to the value captured at Start and the alpha toward 1 for duration seconds, then
 * fades the text out. The animation stops one second after duration.
 */
using UnityEngine;
using UnityEngine.UI;

public class SplashText : MonoBehaviour {

	// Use this for initialization
	void Start ()
    {
        // Trigger and Update depend on textObj and baseScale, so Start must run before Trigger is
        // called.
        textObj = GetComponent<Text>();
        baseScale = transform.localScale;

        if (triggerOnStart)
            Trigger();
        else
        {
            transform.localScale = Vector3.zero;
            textObj.color = new Color(textObj.color.r, textObj.color.g, textObj.color.b, 0);
        }
     }

    private bool isTriggered;
    private Vector3 baseScale;
    private float time;
    private Text textObj;
    public float splashSpeed = 7;
    public bool triggerOnStart;
    public float duration = 4;
    // Update is called once per frame
    void Update()
    {
        if (isTriggered)
        {
            time += Time.deltaTime;

            // The scale keeps easing toward full size during the fade-out as well.
            transform.localScale = Vector3.Lerp(transform.localScale, baseScale, Time.deltaTime * splashSpeed);

            // The fade-out rate is four times the fade-in rate: with splashSpeed 7, the fade-in
            // factor is 3.5 per second and the fade-out factor is 14.
            if(time < duration)
                textObj.color = Color.Lerp(textObj.color, new Color(textObj.color.r, textObj.color.g, textObj.color.b, 1), Time.deltaTime * splashSpeed / 2);
            else
                textObj.color = Color.Lerp(textObj.color, new Color(textObj.color.r, textObj.color.g, textObj.color.b, 0), Time.deltaTime * splashSpeed*2);

            // Alpha is left at whatever value the last frame reached, which after a second of
            // fading at rate 14 is close to zero.
            if (time > duration + 1)
                isTriggered = false;
        }
    }

    public void Trigger()
    {
        isTriggered = true;
        time = 0;
        transform.localScale = Vector3.zero;
        textObj.color = new Color(textObj.color.r, textObj.color.g, textObj.color.b, 0);
    }
}
