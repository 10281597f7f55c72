/*
 * Destroys its own game object as soon as Start runs; Update is empty.
 */
using System;
using UnityEngine;
using Object=UnityEngine.Object;

[Serializable]
public class Destroy : MonoBehaviour
{
	public void Start()
	{
        Object.Destroy(this.gameObject);
    }

	public void Update()
	{
    }
}
