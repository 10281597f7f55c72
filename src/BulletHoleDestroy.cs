/*
 * Parents each new bullet hole to RifleScript.ObjectShootingAt and destroys it 30 seconds later.
 */
using System;
using UnityEngine;
using Object=UnityEngine.Object;

[Serializable]
public class BulletHoleDestroy : MonoBehaviour
{
    void Start()
    {
        transform.parent = RifleScript.ObjectShootingAt;
        Object.Destroy(gameObject, 30);
    }
}
