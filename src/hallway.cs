/*
 * Per-cell component for one maze piece. It holds the piece's grid cell and the directions to its
 * open neighbors, and it rolls the piece's light and can switch it on later. It can double the
 * piece's size once and remove its windows or corner pieces. It also gives every thruster on the
 * piece the same direction and ship.
 */
using System.Collections.Generic;
using UnityEngine;

public class hallway : MonoBehaviour
{
    public Vector2Int pos;
    public Light light;
    public GameObject lightObj;
    public MeshRenderer lightRender;
    public Material lightMat;
    public bool hasLight;
    public AudioSource lightswitch;
    public int mapID;
    public Vector2 size = new Vector2(10, 10);
    [HideInInspector] public bool hasCornerBeenReplaced;
    [HideInInspector] public bool doubleScale;
    [Space(10)]
    public List<Vector2Int> neighbors = new List<Vector2Int>();
    public thruster[] thrusters;
    public GameObject[] windows;
    public GameObject bigCornerL, bigCorner, bigCornerR;
    public GameObject[] walls;
    
    public bool InitLight()
    {
        // With ints, Range(0, 5) yields 0 to 4, so the light is kept four times in five.
        bool randomLight = Random.Range(0, 5) <= 3;
        if (light != null)
        {

            // The light always starts off. A kept light waits for TurnOnLight, and a dropped one
            // has its object destroyed.
            light.enabled = false;
            if (!randomLight)
                if(lightObj != null)
                DestroyImmediate(lightObj);
        }

        hasLight = randomLight;

        return randomLight;
    }

    public void TurnOnLight()
    {
        if (lightswitch == null || light == null)
            return;
        light.enabled = true;
        lightswitch.Play();
        lightRender.material = lightMat;
    }

    public void RemoveWindows()
    {
        if (windows.Length != 0)
        {
            foreach (GameObject g in windows)
            {
                DestroyImmediate(g);
            }
        }
    }

    public void MakeBigger()
    {
        // This guard limits doubling to once; without it, a second call would scale the piece to
        // 4x.
        if (doubleScale)
            return;
        RemoveWindows();
        if (light != null)
        {
            light.range *= 2;
            light.enabled = true;
        }
        doubleScale = true;
        gameObject.transform.localScale *= 2;
    }

    public void RemoveBigCorner()
    {
        Destroy(bigCorner);
    }

    public void RemoveCornerL()
    {
        Destroy(bigCornerL);
    }

    public void RemoveCornerR()
    {
        Destroy(bigCornerR);
    }

    public void EnableThruster(int i, bool enable)
    {
        // Only the upper bound is checked, so indices at or past the thruster count are ignored.
        if(i < thrusters.Length)
            thrusters[i].gameObject.SetActive(enable);
    }

    public void SetDirection(Vector2 dir)
    {
        // The grid direction is mapped to world XZ, normalized and rounded. For example, (5, 1)
        // becomes (0.98, 0, 0.20) and then (1, 0, 0), while (3, 4) becomes (1, 0, 1).
        Vector3Int direction = Vector3Int.RoundToInt(new Vector3(dir.x, 0, dir.y).normalized);

        foreach (thruster t in thrusters)
        {
            t.orientation = direction;
        }
    }

    public void SetSpaceship(spaceship ship)
    {
        foreach (thruster t in thrusters)
        {
            t.ship = ship;
        }
    }
}
