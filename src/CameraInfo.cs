/*
 * Holds a camera's depth texture mode, rendering path and post-effect count as plain fields, also
 * in edit mode.
 */
using System;
using UnityEngine;

[RequireComponent(typeof(Camera))]
[AddComponentMenu("Image Effects/Camera Info")]
[Serializable]
[ExecuteInEditMode]
public class CameraInfo : MonoBehaviour
{
    public CameraInfo()
    {
    }

    public DepthTextureMode currentDepthMode;

    public RenderingPath currentRenderPath;

    public int recognizedPostFxCount;
}
