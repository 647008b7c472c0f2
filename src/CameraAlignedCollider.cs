using UnityEngine;

/// <summary>
/// A collider seen from the main camera; gives the point in the control plane (y = 0) that it covers.
/// </summary>
[AddComponentMenu("Scripts/Resources/Camera Aligned Collider")]
public class CameraAlignedCollider : MonoBehaviour
{
    /// <summary>
    /// Where the main camera's ray through this object meets the control plane, the horizontal
    /// plane y = 0 that the game moves in.
    /// </summary>
    public RaycastHit GetControlPlanePoint()
    {
        Vector3 cameraPosition = Camera.main.transform.position;
        Ray ray = new Ray(cameraPosition, transform.position - cameraPosition);
        Plane plane = new Plane(Vector3.up, Vector3.zero);
        float enter;
        plane.Raycast(ray, out enter);

        RaycastHit hit = new RaycastHit();
        hit.point = ray.GetPoint(enter);
        return hit;
    }
}
