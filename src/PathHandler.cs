/*
 * Keeps the shared list of path tile positions that MapHandler fills in drawing order; the Vector3
 * passed in is stored as a Vector2, dropping its z.
 */
using System.Collections.Generic;
using UnityEngine;

public class PathHandler : MonoBehaviour
{
    public static List<Vector2> PathCoordinates { get; private set; } = new List<Vector2>();

    public static void AddPathCoordinate(Vector3 coordinate)
    {
        PathCoordinates.Add(coordinate);
    }

    public static void ClearPathCoordinates()
    {
        PathCoordinates.Clear();
    }
}
