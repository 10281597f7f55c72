/*
 * Shows a 150-pixel button whose right edge sits 50 pixels left of screen centre; clicking it
 * quits the application.
 */
using System;
using UnityEngine;
using Object=UnityEngine.Object;

[Serializable]
public class Deadcam : MonoBehaviour
{
    void Start()
    {
    }

    void Update()
    {
    }

    void OnGUI()
    {
        if (GUI.Button(new Rect(Screen.width / 2 - 200, Screen.height / 2, 150, 30), "You Died,Click to Quit"))
        {
            Application.Quit();
        }
    }
}
