/*
 * Serialized holder for one sky colour, set per instance in the Inspector.
 */
using UnityEngine;

public class Venus : MonoBehaviour
{
    public Color skyColor;
}
