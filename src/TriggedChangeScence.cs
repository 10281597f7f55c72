/*
 * When an object tagged Player enters the trigger, tells the object tagged Preload to run its
 * Preload method with 0, waits 0.2 seconds, then loads the scene named in Scence, StartMenuScene
 * by default.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class TriggedChangeScence : MonoBehaviour
{
    public string Scence;

    public TriggedChangeScence()
    {
        Scence = "StartMenuScene";
    }

    public virtual IEnumerator OnTriggerEnter(Collider other)
    {
        if (other.tag == "Player") {
            print("PPE");
            GameObject PreloadObj = GameObject.FindGameObjectWithTag("Preload");
            print("PPR");
            PreloadObj.SendMessage("Preload", 0);
            print("PPD");
            yield return new WaitForSeconds(0.2f);
            print("PPF");
            Application.LoadLevel(Scence);
        }
    }

    public virtual void Main()
    {
    }
}
