using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Walks its AStarPath's paths to a target in the XZ plane, keeping its own height; it paths
/// again once the target has moved repathDistance from where the last path was asked for.
/// </summary>
public class AStarUnit : MonoBehaviour
{
    public float speed = 4;
    public float repathDistance = 1.5f;
    [HideInInspector] public float curSpeed;
    [HideInInspector] public bool isFollowing;

    Transform target;
    AStar.AStarPath pathfinder;
    List<Vector3> path;
    int waypointIndex;
    bool searched;
    Vector3 lastTargetPosition;

    public void SetTarget(Transform target)
    {
        this.target = target;
        searched = false;
    }

    void Update()
    {
        if (target != null && (!searched || (target.position - lastTargetPosition).magnitude > repathDistance))
            RequestPath();

        isFollowing = path != null && waypointIndex < path.Count;
        if (!isFollowing)
        {
            curSpeed = 0;
            return;
        }

        Vector3 waypoint = path[waypointIndex];
        Vector3 goal = new Vector3(waypoint.x, transform.position.y, waypoint.z);
        Vector3 direction = goal - transform.position;
        if (direction.sqrMagnitude > 0.0001f)
            transform.rotation = Quaternion.Slerp(transform.rotation, Quaternion.LookRotation(direction), Time.deltaTime * 10);

        transform.position = Vector3.MoveTowards(transform.position, goal, speed * Time.deltaTime);
        curSpeed = speed;

        // MoveTowards lands exactly on the goal once it is within a step.
        if (transform.position == goal)
        {
            waypointIndex++;
            isFollowing = waypointIndex < path.Count;
        }
    }

    void RequestPath()
    {
        // The grid is handed to the AStarPath after Awake, so it is looked up when first needed.
        if (pathfinder == null)
            pathfinder = GetComponent<AStar.AStarPath>();
        if (pathfinder == null || pathfinder.grid == null)
            return;

        // A failed search is not retried until the target moves.
        searched = true;
        lastTargetPosition = target.position;
        path = pathfinder.FindPath(transform.position, target.position);
        waypointIndex = 0;
    }
}
