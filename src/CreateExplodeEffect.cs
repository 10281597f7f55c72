/*
 * Spawns the Explosion prefab once, at this object's position and rotation, on start.
 */
using System;

[Serializable]
public class CreateExplodeEffect : UnityEngine.MonoBehaviour
{
    public UnityEngine.GameObject Explosion;
    
    public virtual void Start()
    {
        UnityEngine.Object.Instantiate(Explosion, transform.position, transform.rotation);
    }
}
