using UnityEngine;

/// <summary>
/// Moves the main camera between its starting pose and the generator view (CameraTarget).
/// </summary>
[AddComponentMenu("Scripts/Resources/Generator Camera Handler")]
public class GeneratorCameraHandler : MonoBehaviour
{
    public Transform CameraTarget;

    //the camera's pose on Start
    private Vector3 _StartPosition;
    private Quaternion _StartRotation;

    void Start()
    {
        _StartPosition = Camera.main.transform.position;
        _StartRotation = Camera.main.transform.rotation;
    }

    /// <summary>
    /// Within 1 unit of the target (HangarGeneratorHandler's test) the camera goes back to its
    /// starting pose; otherwise it takes the target's pose.
    /// </summary>
    public void ChangeCameraPosition()
    {
        Transform cam = Camera.main.transform;
        if (Vector3.Distance(cam.position, CameraTarget.position) < 1)
        {
            cam.position = _StartPosition;
            cam.rotation = _StartRotation;
        }
        else
        {
            cam.position = CameraTarget.position;
            cam.rotation = CameraTarget.rotation;
        }
    }
}
