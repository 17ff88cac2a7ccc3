/*
 * Makes this object ignore all UI raycasts by rejecting every location.
 */
using UnityEngine;

public class CanvasRaycastFilter : MonoBehaviour, ICanvasRaycastFilter
{
    public bool IsRaycastLocationValid(Vector2 sp, Camera eventCamera)
    {
        return false;
    }
}
