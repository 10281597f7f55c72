/*
 * Drives one networked zombie: every CheckRate seconds it reruns its chase-or-attack decision
 * against the player whose index is held in EnemyID, steering a NavMeshAgent and cross-fading walk
 * or attack animations. EnemyID starts at -1, so the zombie idles until GetNewStatus supplies a
 * target and forces an immediate decision. Only the server enables the ZombieEnSearcher component
 * and deals damage, while hits received are passed to the ZombieManager found by tag along with
 * this zombie's ZbID. IDead freezes the decision loop, hands the body to its ragdoll rigidbodies
 * and destroys the object after BodyDestroyTime.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class ZombieAI : MonoBehaviour
{
    public int ZbID;

    public int EnemyID;

    public int Status;

    public int AILevel;

    public float DetectedRange;

    public float AttackRange;

    public float WalkSpeed;

    public Transform Enemy;

    public bool EnemyDetectedBool;

    public bool Freeze;

    public int Diddifulty;

    public int Damage;

    public bool Attacking;

    public GameObject Manager;

    private NavMeshAgent agent;

    private Vector3 LastPos;

    private int LastID;

    private int LastClass;

    private float LastExTime;

    public float CheckRate;

    public bool RotatBuffering;

    public float AttackRepeatTime;

    private float LastAttTime;

    public int BotID;

    public float BodyDestroyTime;

    public Rigidbody[] RagdollRigid;

    public Vector3 ResetPoint;

    public float EneDistance;

    public float GiveUpDis;

    private bool Dead;

    public GameObject AnimObj;

    public int AnimateID;

    public string[] AnimationName;

    public float[] AnimateSpeed;

    public ZombieAI()
    {
        EnemyID = -1;
        DetectedRange = 3f;
        AttackRange = 1f;
        WalkSpeed = 3.5f;
        this.Damage = 10;
        // Far in the past, so the first Update runs NewStatus at once instead of waiting
        // CheckRate; LastAttTime below likewise lets the first in-range check attack immediately.
        LastExTime = -999f;
        CheckRate = 2f;
        AttackRepeatTime = 2f;
        LastAttTime = -99f;
        BodyDestroyTime = 10f;
        EneDistance = 99999f;
        GiveUpDis = 30f;
    }

    public virtual void Awake()
    {
    }

    public virtual IEnumerator Start()
    {
        Status = 1;
        ResetPoint = GameObject.Find("ResetPoint").transform.position;
        Manager = GameObject.FindGameObjectWithTag("NetWorkManager");
        agent = GetComponent<NavMeshAgent>();
        if (Network.isServer) {
            ((ZombieEnSearcher)gameObject.GetComponent(typeof(ZombieEnSearcher))).enabled = true;
            // ZBID is copied to the searcher only after it has been enabled and 0.1 s has passed.
            yield return new WaitForSeconds(0.1f);
            ((ZombieEnSearcher)gameObject.GetComponent(typeof(ZombieEnSearcher))).ZBID = ZbID;
        }
    }

    public virtual void Update()
    {
        if (!Freeze) {
            // With CheckRate 2 and the last run at 10 s, NewStatus next runs on the first frame
            // after 12 s.
            if (Time.time <= LastExTime + CheckRate) {
            }
            else {
                LastExTime = Time.time;
                NewStatus();
            }
        }
    }

    /// <summary>
    /// Chases the current enemy until within AttackRange, then attacks in place; with no enemy yet
    /// (EnemyID -1) it waits.
    /// </summary>
    public virtual void NewStatus()
    {
        if (!Freeze && gameObject.active && EnemyID != -1) {
            GameObject EnemyObj = Server_PosRotMapAnim.StaticGamingPlayer[EnemyID];
            if (!(Vector3.Distance(EnemyObj.transform.position, transform.position) <= AttackRange)) {
                agent.updatePosition = true;
                agent.updateRotation = true;
                agent.SetDestination(EnemyObj.transform.position);
                AnimateID = 0;
                RotatBuffering = true;
            }
            else {
                RotatBuffering = false;
                // The destination keeps following the enemy even while attacking.
                agent.SetDestination(EnemyObj.transform.position);
                AnimateID = 1;
                if (Network.isServer) {
                    // Damage is dealt only on the server, at most once per AttackRepeatTime
                    // seconds.
                    if (!(Time.time < LastAttTime + AttackRepeatTime)) {
                        LastAttTime = Time.time;
                        ((RicieveDamage)EnemyObj.GetComponent(typeof(RicieveDamage))).ZombieDamage(this.Damage);
                    }
                }
            }
            UpdateAnimation();
        }
    }

    public virtual void GetNewStatus(int ServerEnemyID)
    {
        EnemyID = ServerEnemyID;
        // Restarting the timer makes the next periodic check wait a full CheckRate after this
        // forced one.
        LastExTime = Time.time;
        NewStatus();
    }

    public virtual void SetID(int ID)
    {
        BotID = ID;
    }

    public virtual IEnumerator IDead()
    {
        Freeze = true;
        Dead = true;
        for (int i = 0; i < RagdollRigid.Length; i++) {
            RagdollRigid[i].isKinematic = false;
        }
        agent.Stop(false);
        AnimObj.animation.Stop(AnimationName[0]);
        AnimObj.animation.Stop(AnimationName[1]);
        // The ragdoll lies for BodyDestroyTime seconds, 10 by default, before the object is
        // removed.
        yield return new WaitForSeconds(BodyDestroyTime);
        Destroy(gameObject);
    }

    public virtual void DamagesReciever(int DamageGet)
    {
        // Local hits are credited to this player's ID; BotDamages below passes the given attacker
        // ID instead.
        if (!Dead) {
            ((ZombieManager)Manager.GetComponent(typeof(ZombieManager))).BloodRefresh(DamageGet, ZbID, Server_PosRotMapAnim.MyIDStatic);
        }
    }

    public virtual void BotDamages(int DamageGet, int ID)
    {
        if (!Dead) {
            ((ZombieManager)Manager.GetComponent(typeof(ZombieManager))).BloodRefresh(DamageGet, ZbID, ID);
        }
    }

    public virtual void UpdateAnimation()
    {
        // -1 leaves the current animation untouched; otherwise AnimationName and AnimateSpeed need
        // an entry at AnimateID, which NewStatus sets to 0 or 1.
        if (AnimateID == -1) {
            return;
        }
        AnimObj.animation[AnimationName[AnimateID]].speed = AnimateSpeed[AnimateID];
        AnimObj.animation.CrossFade(AnimationName[AnimateID]);
    }

    public virtual void Main()
    {
    }
}
