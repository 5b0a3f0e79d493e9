using UnityEngine;

/// <summary>
/// Requests a depth texture for the attached camera once at start, for forward rendering.
/// </summary>
[RequireComponent(typeof(Camera))]
public class EnableCameraDepthInForward : MonoBehaviour
{

    private void Start()
    {
        Set();
    }

    /// <summary>
    /// Sets the camera's depthTextureMode to Depth
    /// only if set to None (to not override existing setting)
    /// </summary>
    private void Set()
    {
        if (GetComponent<Camera>().depthTextureMode == DepthTextureMode.None)
        {
            GetComponent<Camera>().depthTextureMode = DepthTextureMode.Depth;
        }
    }
}
