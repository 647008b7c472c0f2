using UnityEngine;

/// <summary>
/// A collider seen from the main camera; gives the point in the horizontal control plane.
/// </summary>
[AddComponentMenu("Scripts/Resources/Camera Aligned Collider")]
public class CameraAlignedCollider : MonoBehaviour
{
    /// <summary>
    /// Where the main camera's ray through this object meets the horizontal plane (normal up)
    /// through this object's position.
    /// </summary>
    public RaycastHit GetControlPlanePoint()
    {
        Vector3 cameraPosition = Camera.main.transform.position;
        Ray ray = new Ray(cameraPosition, transform.position - cameraPosition);
        Plane plane = new Plane(Vector3.up, transform.position);
        float enter;
        plane.Raycast(ray, out enter);

        RaycastHit hit = new RaycastHit();
        hit.point = ray.GetPoint(enter);
        return hit;
    }
}
