/*
 * Keeps a fixed pool of zombie slots that the server fills on a timer and mirrors to the other
 * peers by RPC. Health lives only on the server. A hit from any peer is routed there through
 * BloodRefresh, and a kill is announced to everyone through Die. The server also periodically
 * sends each zombie's position, so clients can snap back copies that have drifted. The slot index
 * is the shared key: Zombies, ZombiesBlood, ZBAlive and ZBPrice are all indexed by the same ZbID
 * that each ZombieAI carries.
 */
using System;
using Boo.Lang.Runtime;
using UnityEngine;
using UnityScript.Lang;

[Serializable]
[RequireComponent(typeof(NetworkView))]
public class ZombieManager : MonoBehaviour
{
    public GameObject[] Zombie;

    /// <summary>
    /// A null entry marks a free slot, and the array's length bounds the pool.
    /// </summary>
    public GameObject[] Zombies;

    public int[] ZombiesBlood;

    public bool[] ZBAlive;

    public int DefaultFullBlood = 200;

    public int ZombieDamage = 50;

    public int[] ZBPrice;

    [NonSerialized]
    public static int TotalDeathZombie;

    public float SpawnRate = 3f;

    public Transform[] BornLoc;

    public int MaxZombieNum = 8;

    public int ZombieNow;

    public float SyncroRate = 1f;

    public float PosDeviation = 2.3f;

    private float LastRunTime;

    public int DefaultZbPrice;

    public virtual void Start()
    {
        // Clamped so the counter limit never exceeds the slot count, e.g. 8 requested with 6 slots
        // gives 6.
        if (MaxZombieNum > Zombies.Length)
        {
            MaxZombieNum = Zombies.Length;
        }
        ZBPrice = new UnityScript.Lang.Array(Zombies.Length).ToBuiltin(typeof(int)) as int[];
        // Statics keep their value across scene reloads, so the kill tally is reset here for each
        // game.
        TotalDeathZombie = 0;
    }

    public virtual void Spawn(int Blood, int Damage, int ZBType, int TheZBPrice)
    {
        int index = 0;
        // Type 1 ignores MaxZombieNum, so a boss still spawns at the regular cap as long as some
        // slot is free.
        if (ZombieNow < MaxZombieNum || ZBType == 1)
        {
            for (int i = 0; i < Zombies.Length; i++)
            {
                // Takes the first free slot; if every slot is occupied, the call does nothing.
                if (Zombies[i] == null)
                {
                    print(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition("ZBType :", ZBType), "Blood:"), Blood));
                    ZombiesBlood[i] = Blood;
                    ZBAlive[i] = true;
                    ZBPrice[i] = TheZBPrice;
                    index = i;
                    int loc = UnityEngine.Random.Range(0, BornLoc.Length);
                    // Sent to Others with the chosen BornLoc index, so every peer instantiates at
                    // the same point. This peer creates its own copy on the next line.
                    networkView.RPC("NetWorkSpawn", RPCMode.Others, loc, index, ZBType);
                    Zombies[index] = (GameObject)UnityEngine.Object.Instantiate(Zombie[ZBType], BornLoc[loc].position, Quaternion.identity);
                    ((ZombieAI)Zombies[index].GetComponent(typeof(ZombieAI))).ZbID = index;
                    ((ZombieAI)Zombies[index].GetComponent(typeof(ZombieAI))).Damage = Damage;
                    // Only the caller's count rises; peers running NetWorkSpawn leave ZombieNow
                    // unchanged.
                    ZombieNow++;
                    break;
                }
            }
        }
    }

    public virtual void BloodRefresh(int GunDamage, int ZbID, int AttID)
    {
        // Clients forward the hit to the server, which alone holds health; the server applies it
        // directly.
        if (!Network.isServer)
        {
            networkView.RPC("NetBloodRefresh", RPCMode.Server, GunDamage, AttID, ZbID);
        }
        else
        {
            NetBloodRefresh(GunDamage, AttID, ZbID);
        }
    }

    [RPC]
    public virtual void NetBloodRefresh(int GunDamage, int AttID, int ZbID)
    {
        print(RuntimeServices.op_Addition("ZN", ZbID));
        // Rejects out-of-range slots and negative damage before any array is indexed.
        if (ZbID < 0 || ZbID >= ZombiesBlood.Length || ZbID >= ZBAlive.Length || ZbID >= ZBPrice.Length || GunDamage < 0)
        {
            return;
        }
        ZombiesBlood[ZbID] = ZombiesBlood[ZbID] - GunDamage;
        // ZBAlive makes the kill fire once. For example, blood 200 hit by 150 then 100 reaches -50
        // and calls Die, which clears ZBAlive on every peer, so later hits on that slot credit
        // nothing more.
        if (ZombiesBlood[ZbID] <= 0 && ZBAlive[ZbID])
        {
            networkView.RPC("Die", RPCMode.All, ZbID);
            ((Server_PosRotMapAnim)gameObject.GetComponent(typeof(Server_PosRotMapAnim))).InfoCounterForCalled(-1, AttID, ZBPrice[ZbID]);
        }
    }

    [RPC]
    public virtual void NetWorkSpawn(int loc, int Slot, int ZBType)
    {
        Zombies[Slot] = (GameObject)UnityEngine.Object.Instantiate(Zombie[ZBType], BornLoc[loc].position, Quaternion.identity);
        ((ZombieAI)Zombies[Slot].GetComponent(typeof(ZombieAI))).ZbID = Slot;
    }

    public virtual void UpdateZBTarget(int EnemyID, int ZBID)
    {
        networkView.RPC("UpdateAllZBsTarget", RPCMode.All, EnemyID, ZBID);
    }

    [RPC]
    public virtual void UpdateAllZBsTarget(int EnemyID, int ZBID)
    {
        ((ZombieAI)Zombies[ZBID].GetComponent(typeof(ZombieAI))).GetNewStatus(EnemyID);
    }

    public virtual void SynchronizePos()
    {
        for (int i = 0; i < Zombies.Length; i++)
        {
            if (Zombies[i] != null)
            {
                networkView.RPC("CheckPosNet", RPCMode.Others, Zombies[i].transform.position, Zombies[i].transform.rotation, i);
            }
        }
    }

    [RPC]
    public virtual void CheckPosNet(Vector3 ZBPos, Quaternion ZBRot, int ZBID)
    {
        // Corrects only drift beyond PosDeviation: with 2.3, a 1.5-unit gap is left and a 3-unit
        // gap snaps. Velocities are zeroed so physics does not carry the copy off again.
        if (!(Vector3.Distance(ZBPos, Zombies[ZBID].transform.position) <= PosDeviation))
        {
            Zombies[ZBID].rigidbody.velocity = Vector3.zero;
            Zombies[ZBID].rigidbody.angularVelocity = Vector3.zero;
            Zombies[ZBID].transform.position = ZBPos;
        }
    }

    public virtual void Update()
    {
        // Server only, at most once per SpawnRate seconds and never in the first 5 seconds; always
        // a type 0 zombie with the current defaults.
        if (Network.isServer && !(Time.time < LastRunTime + SpawnRate) && !(Time.time <= 5))
        {
            LastRunTime = Time.time;
            Spawn(DefaultFullBlood, ZombieDamage, 0, DefaultZbPrice);
        }
    }

    [RPC]
    public virtual void Die(int ID)
    {
        ZBAlive[ID] = false;
        Zombies[ID].SendMessage("IDead");
        if (Network.isServer)
        {
            // Only the server frees the slot and lowers the count, so slots are reused only by the
            // server's Spawn.
            Zombies[ID] = null;
            ZombieNow--;
        }
        // Counted on every peer, so each machine keeps its own total for the end screen.
        TotalDeathZombie++;
    }

    public void Main()
    {
        // Per-slot arrays sized to Zombies, which Spawn and NetBloodRefresh index by slot; the
        // server also starts position sync every SyncroRate seconds after a 5 second delay.
        ZombiesBlood = new UnityScript.Lang.Array(Zombies.Length).ToBuiltin(typeof(int)) as int[];
        ZBAlive = new UnityScript.Lang.Array(Zombies.Length).ToBuiltin(typeof(bool)) as bool[];
        if (Network.isServer)
        {
            InvokeRepeating("SynchronizePos", 5f, SyncroRate);
        }
    }
}
