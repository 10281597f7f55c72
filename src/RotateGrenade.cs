/*
 * Spins the object about its local X axis at rotationSpeed degrees per second, 100 by default,
 * scaled by frame time.
 */
using UnityEngine;

[System.Serializable]
public class RotateGrenade : MonoBehaviour
{
    public float rotationSpeed;

    public RotateGrenade()
    {
        rotationSpeed = 100f;
    }

    public virtual void Update()
    {
        transform.Rotate(Vector3.right * rotationSpeed * Time.deltaTime);
    }

    public virtual void Main()
    {
    }
}
