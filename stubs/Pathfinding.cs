// Stand-in for the A* pathfinding plug-in, which can't be had here. Written from what src/ calls:
// the field has no obstacles, so a path is the straight line from start to end, and it fails when
// the end lies outside the walkable area that Scan takes from the loaded scene.
using System;
using System.Collections.Generic;
using UnityEngine;

public class AstarPath : MonoBehaviour
{
    internal static Collider walkable;

    /// <summary>
    /// The walkable area is the collider box of the object named Terrain.
    /// </summary>
    public void Scan() => walkable = GameObject.Find("Terrain").GetComponent<Collider>();
}

namespace Pathfinding
{
    public delegate void OnPathDelegate(Path p);

    public class Path
    {
        public bool error;
        public List<Vector3> vectorPath = new List<Vector3>();
    }

    public class Seeker : MonoBehaviour
    {
        public void StartPath(Vector3 start, Vector3 end, OnPathDelegate callback)
        {
            var area = AstarPath.walkable;
            var path = new Path { vectorPath = { start, end } };
            path.error = area is null || Math.Abs(end.x - area.transform.position.x) * 2 > area.size.x
                || Math.Abs(end.z - area.transform.position.z) * 2 > area.size.z;
            callback(path);
        }
    }
}
