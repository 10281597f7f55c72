/*
 * Scales incoming hit damage by MultiRate and forwards it to root's DamagesReciever.
 */
using UnityEngine;

[System.Serializable]
public class ZombieDamageReciever : MonoBehaviour
{
    public GameObject root;

    public float MultiRate;

    public ZombieDamageReciever()
    {
        MultiRate = 1f;
    }

    public virtual void Damages(int DamageGet)
    {
        // The cast truncates: 15 damage at 1.5 gives 22.
        int RealDamage = (int)(DamageGet * MultiRate);
        root.SendMessage("DamagesReciever", RealDamage);
    }

    public virtual void Main()
    {
    }
}
