/*
 * Declares an empty component that adds no behaviour to its object.
 */
using UnityEngine;


[ ExecuteInEditMode ]
public class DiyEffect__FullOnly : MonoBehaviour
{
}
