/*
 * Loads the saved player name from PlayerPrefs on Start and mirrors it into a static copy
 * reachable without this component.
 */
using System;
using UnityEngine;

[Serializable]
public class OnlineName : MonoBehaviour
{
    public string UserName;

    [NonSerialized]
    public static string StaticUserName;

    public virtual void Start()
    {
        UserName = PlayerPrefs.GetString("UserNameData");
        StaticUserName = UserName;
    }

    public void Main()
    {
    }
}
