/*
 * Sets this object's camera rendering path from a stored choice. Start reads the saved integer
 * under RenderData, and SetRender applies a value that callers pass in. Both map 0 to vertex-lit,
 * 1 to forward and 2 to deferred lighting, and any other value leaves the path unchanged.
 */
using System;

[Serializable]
public class CameraSetRending : UnityEngine.MonoBehaviour
{
    public virtual void Start()
    {
        // Without the saved key, the camera keeps the path it was set up with.
        if (UnityEngine.PlayerPrefs.HasKey("RenderData"))
        {
            int RenderModeNow;
            RenderModeNow = UnityEngine.PlayerPrefs.GetInt("RenderData");
            if (RenderModeNow == 0 && gameObject.camera.renderingPath != UnityEngine.RenderingPath.VertexLit)
            {
                gameObject.camera.renderingPath = UnityEngine.RenderingPath.VertexLit;
            }
            if (RenderModeNow == 1 && gameObject.camera.renderingPath != UnityEngine.RenderingPath.Forward)
            {
                gameObject.camera.renderingPath = UnityEngine.RenderingPath.Forward;
            }
            if (RenderModeNow == 2 && gameObject.camera.renderingPath != UnityEngine.RenderingPath.DeferredLighting)
            {
                gameObject.camera.renderingPath = UnityEngine.RenderingPath.DeferredLighting;
            }
        }
    }
    
    /// <summary>
    /// Does not write the value to PlayerPrefs, so a later Start reapplies only what is stored
    /// there.
    /// </summary>
    public virtual void SetRender(int RenderModeNow)
    {
        if (RenderModeNow == 0 && gameObject.camera.renderingPath != UnityEngine.RenderingPath.VertexLit)
        {
            gameObject.camera.renderingPath = UnityEngine.RenderingPath.VertexLit;
        }
        if (RenderModeNow == 1 && gameObject.camera.renderingPath != UnityEngine.RenderingPath.Forward)
        {
            gameObject.camera.renderingPath = UnityEngine.RenderingPath.Forward;
        }
        if (RenderModeNow == 2 && gameObject.camera.renderingPath != UnityEngine.RenderingPath.DeferredLighting)
        {
            gameObject.camera.renderingPath = UnityEngine.RenderingPath.DeferredLighting;
        }
    }
}
