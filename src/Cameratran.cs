/*
 * Eases a camera toward one of several preset poses chosen by the shared static status index,
 * covering a fraction of the remaining distance each frame.
 */
using System;

[Serializable]
public class Cameratran : UnityEngine.MonoBehaviour
{
    public UnityEngine.Vector3[] CameraPos;
    public UnityEngine.Vector3[] CameraRot;
    public UnityEngine.Transform TheCamera;
    public float smoothTime;
    /// <summary>
    /// Static, so every instance follows the same index, which must stay within both CameraPos and
    /// CameraRot.
    /// </summary>
    [NonSerialized]
    public static int status;
    
    public virtual void Start()
    {
    }
    
    public virtual void Update()
    {
        TheCamera.position = UnityEngine.Vector3.Slerp(TheCamera.position, CameraPos[status], smoothTime * UnityEngine.Time.deltaTime);
        TheCamera.rotation = UnityEngine.Quaternion.Slerp(TheCamera.rotation, UnityEngine.Quaternion.Euler(CameraRot[status]), smoothTime * UnityEngine.Time.deltaTime);
    }
    
    static Cameratran()
    {
    }
}
