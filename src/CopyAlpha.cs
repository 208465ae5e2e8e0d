/*
 * Each frame copies only the alpha of a source colour onto a target and keeps the target's own
 * red, green and blue, so one object fades in step with another. The text mesh pair works on its
 * own; for the other targets a set from takes priority over orFrom.
 */
using UnityEngine;
using UnityEngine.UI;
public class CopyAlpha : MonoBehaviour
{
    public MaskableGraphic TargetGraphic;
    public SpriteRenderer TargetRenderer;
    public TextMesh textTo;

    public MaskableGraphic from;
    public SpriteRenderer orFrom;
    public TextMesh textFrom;
    void Update()
    {
        if (textTo != null && textFrom!=null)
        {
            textTo.color = new Color(textTo.color.r, textTo.color.g, textTo.color.b, textFrom.color.a);
        }
        if (from!=null)
        {
            // Only one target is written: TargetRenderer changes only while TargetGraphic is null.
            if (TargetGraphic != null)
            {
                TargetGraphic.color = new Color(TargetGraphic.color.r, TargetGraphic.color.g, TargetGraphic.color.b, from.color.a);
            }
            else if(TargetRenderer!=null)
            {
                TargetRenderer.color = new Color(TargetRenderer.color.r, TargetRenderer.color.g, TargetRenderer.color.b, from.color.a);
            }
        }
        else if(orFrom!=null)
        {
            if (TargetGraphic != null)
            {
                TargetGraphic.color = new Color(TargetGraphic.color.r, TargetGraphic.color.g, TargetGraphic.color.b, orFrom.color.a);
            }
            else if(TargetRenderer!=null)
            {
                TargetRenderer.color = new Color(TargetRenderer.color.r, TargetRenderer.color.g, TargetRenderer.color.b, orFrom.color.a);
            }
        }
    }
}
