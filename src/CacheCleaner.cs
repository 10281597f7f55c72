/*
 * Empties Unity's download cache once, when the object first wakes.
 */
using System;

[Serializable]
public class CacheCleaner : UnityEngine.MonoBehaviour
{
    public virtual void Awake()
    {
        UnityEngine.Caching.CleanCache();
    }
    
    public virtual void Update()
    {
    }
}
