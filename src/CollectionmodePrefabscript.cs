/*
 * Drives one dropped treasure. Start counts LeftTime down once a second on its 3D text and shows R
 * at zero. A collision freezes the object, stops the particle emitter and, after 1.5 s, turns its
 * collider into a trigger. A Player that enters after the countdown has ended gets RefreshBlood
 * called with 1000 and the mode's ValueID, and the network manager is asked to destroy this slot.
 */
using System;

[Serializable]
public class CollectionmodePrefabscript : UnityEngine.MonoBehaviour
{
    public UnityEngine.GameObject NetWorkManager;
    public UnityEngine.GameObject Text3D;
    public int LeftTime;
    public int ValuaID = 64;
    public int TreasureID;
    public UnityEngine.GameObject Rubby;
    
    public System.Collections.IEnumerator Start()
    {
        // Continuous detection keeps the fast drop from passing through the ground.
        rigidbody.collisionDetectionMode = UnityEngine.CollisionDetectionMode.Continuous;
        NetWorkManager = UnityEngine.GameObject.FindGameObjectWithTag("NetWorkManager");
        ((UnityEngine.TextMesh)Text3D.GetComponent(typeof(UnityEngine.TextMesh))).text = (string.Empty) + LeftTime;
        while (LeftTime > 0)
        {
            yield return new UnityEngine.WaitForSeconds(1);
            LeftTime--;
            if (LeftTime == 0)
            {
                ((UnityEngine.TextMesh)Text3D.GetComponent(typeof(UnityEngine.TextMesh))).text = "R";
            }
            else
            {
                ((UnityEngine.TextMesh)Text3D.GetComponent(typeof(UnityEngine.TextMesh))).text = (string.Empty) + LeftTime;
            }
        }
    }
    
    public System.Collections.IEnumerator OnCollisionEnter()
    {
        rigidbody.isKinematic = true;
        Rubby.particleEmitter.emit = false;
        yield return new UnityEngine.WaitForSeconds(1.5f);
        gameObject.collider.isTrigger = true;
    }
    
    public virtual void OnTriggerEnter(UnityEngine.Collider other)
    {
        // A LeftTime of 0 or less means the treasure can be collected; entries before that are
        // ignored.
        if (LeftTime <= 0 && other.tag == "Player")
        {
            print("PLayerEnter~");
            ((Server_PosRotMapAnim)NetWorkManager.GetComponent(typeof(Server_PosRotMapAnim))).RefreshBlood(1000, CollectionMode.ValueID);
            NetWorkManager.SendMessage("DestroyTreasure", TreasureID);
        }
    }
}
