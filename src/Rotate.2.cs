/*
 * Spins the object at a constant euler rate scaled by frame time, in local or world space. When
 * randomize is set, Start turns the rotation vector by a random orientation, keeping its length
 * but changing its axis.
 */
using System;
using UnityEngine;


/// <summary>
/// Rotates the attached game object in euler angles per second.
/// </summary>
[ Serializable ]
public class Rotate : MonoBehaviour {
  [Tooltip ("Euler rotation to apply in degrees per second.")]
  public Vector3 rotation;

  [Tooltip ("Rotate in local space rather than world space.")]
  public bool local;

  public bool randomize = false;

  public Rotate () {
    rotation = Vector3.zero;
  }

  public virtual void Start() {
    if (randomize) {
      rotation = UnityEngine.Random.rotation * rotation;
    }
  }

  public virtual void Update () {
    transform.Rotate( rotation * Time.deltaTime, local ? Space.Self : Space.World );
  }
}
