/*
 * Fires a bot's rifle. While OpenFire is set, each frame starts either a shot attempt or, when out
 * of ammo, a reload that refills after GearsReadytime. Start picks damage and spread from
 * per-difficulty arrays. A shot notifies the network manager with BotID, then raycasts with random
 * spread, pushes any hit rigidbody and spawns impact particles chosen by the hit's tag.
 */
using System;

[Serializable]
public class RifleScript_AI : UnityEngine.MonoBehaviour
{
    public int TotalAmmo = 200;
    public int fullAmmo = 200;
    public int AmmoLeft = 200;
    public float fireRate = 2;
    public float range = 100;
    public float accuracy = 0.1f;
    public float AimAcc;
    public float accuracyOrin;
    public float gunforce = 600;
    public float FireRateC;
    public bool Aim;
    public UnityEngine.LayerMask layerMask;
    public int GunDamage = 20;
    public UnityEngine.GameObject RayStart;
    public float GearsReadytime = 3;
    public float AimAdjustx;
    public float AimAdjusty;
    public bool Shooting;
    public bool OpenFire;
    public UnityEngine.GameObject target;
    public UnityEngine.GameObject ParNet;
    public UnityEngine.GameObject ServerScript;
    public int BotID;
    public int[] Damage;
    public float[] Accurate;
    public int Difficulty;
    private float EmptySoundControl;
    
    public virtual void Start()
    {
        // Difficulty indexes both Damage and Accurate, so each array needs an entry for every
        // difficulty value.
        Difficulty = MenuJoinGame.StaticDifficult;
        GunDamage = Damage[Difficulty];
        accuracy = Accurate[Difficulty];
        ParNet = UnityEngine.GameObject.FindGameObjectWithTag("ParticleNet");
        ServerScript = UnityEngine.GameObject.FindGameObjectWithTag("NetWorkManager");
    }
    
    public virtual void Update()
    {
        if (OpenFire)
        {
            if (AmmoLeft > 0)
            {
                // fires returns at once while the cooldown runs, so starting it every frame still
                // yields at most one shot per fireRate seconds.
                StartCoroutine_Auto(fires());
                Shooting = true;
            }
            else
            {
                // With no ammo a reload starts, and ammo refills GearsReadytime seconds later.
                StartCoroutine_Auto(geaready());
            }
        }
        UnityEngine.Debug.DrawRay(RayStart.transform.position, gameObject.transform.TransformDirection(new UnityEngine.Vector3(AimAdjustx + UnityEngine.Random.Range(-0.01f, 0.01f) * accuracy, AimAdjusty + UnityEngine.Random.Range(-0.01f, 0.01f) * accuracy, 1)) * range, UnityEngine.Color.blue);
    }
    
    public virtual System.Collections.IEnumerator fires()
    {
        // FireRateC holds the time when the next shot is allowed; for example, with fireRate 2 a
        // shot at t 10 blocks further shots until after t 12. The shot itself fires 0.05 s later.
        if (!(UnityEngine.Time.time <= FireRateC))
        {
            FireRateC = UnityEngine.Time.time + fireRate;
            yield return new UnityEngine.WaitForSeconds(0.05f);
            StartCoroutine_Auto(firebullet());
        }
    }
    
    public virtual System.Collections.IEnumerator firebullet()
    {
        // Ammo is spent even when the ray hits nothing.
        ServerScript.SendMessage("BotNetWorkFlash", BotID);
        AmmoLeft -= 1;
        UnityEngine.Vector3 position;
        position = RayStart.transform.position;
        UnityEngine.RaycastHit hit;
        hit = default(UnityEngine.RaycastHit);
        UnityEngine.Vector3 direction;
        // Takes local forward plus the AimAdjust offsets and random jitter of up to 0.01 times
        // accuracy per axis, then turns it into world space; for example, accuracy 10 gives up to
        // ±0.1 sideways per unit forward.
        direction = gameObject.transform.TransformDirection(new UnityEngine.Vector3(AimAdjustx + UnityEngine.Random.Range(-0.01f, 0.01f) * accuracy, AimAdjusty + UnityEngine.Random.Range(-0.01f, 0.01f) * accuracy, 1));
        // Only layers in layerMask can be hit, up to range units away.
        if (UnityEngine.Physics.Raycast(position, direction, out hit, range, layerMask.value))
        {
            UnityEngine.Vector3 contact;
            contact = hit.point;
            UnityEngine.Quaternion rotation;
            // Orients the impact particles along the surface normal.
            rotation = UnityEngine.Quaternion.FromToRotation(UnityEngine.Vector3.up, hit.normal);
            if (hit.rigidbody)
            {
                hit.rigidbody.AddForceAtPosition(gunforce * direction, hit.point);
                print("給物體給力下");
            }
            // Enemy and Player hits use particle index 6 and pass GunDamage and BotID to the hit
            // collider's RicieveDamage; Untagged, Wood, Metal and Dirt map to 0, 2, 3 and 4, and
            // any other tag spawns nothing.
            if (hit.transform.tag == "Enemy" || hit.transform.tag == "Player")
            {
                print("喔喔是敵人耶!!");
                ((ParticleNet)ParNet.GetComponent(typeof(ParticleNet))).InstatiatePar(contact, rotation, 6);
                ((RicieveDamage)hit.collider.GetComponent(typeof(RicieveDamage))).BotDamages(GunDamage, BotID);
            }
            if (hit.transform.tag == "Untagged")
            {
                ((ParticleNet)ParNet.GetComponent(typeof(ParticleNet))).InstatiatePar(contact, rotation, 0);
            }
            if (hit.transform.tag == "Wood")
            {
                ((ParticleNet)ParNet.GetComponent(typeof(ParticleNet))).InstatiatePar(contact, rotation, 2);
            }
            if (hit.transform.tag == "Metal")
            {
                ((ParticleNet)ParNet.GetComponent(typeof(ParticleNet))).InstatiatePar(contact, rotation, 3);
            }
            if (hit.transform.tag == "Dirt")
            {
                ((ParticleNet)ParNet.GetComponent(typeof(ParticleNet))).InstatiatePar(contact, rotation, 4);
            }
            yield return new UnityEngine.WaitForSeconds(0.2f);
        }
    }
    
    public virtual System.Collections.IEnumerator Empty()
    {
        if (!(UnityEngine.Time.time <= EmptySoundControl))
        {
            EmptySoundControl += fireRate;
            yield return new UnityEngine.WaitForSeconds(0.1f);
        }
    }
    
    public virtual System.Collections.IEnumerator Drawing()
    {
        print("dsds");
        yield return new UnityEngine.WaitForSeconds(GearsReadytime);
    }
    
    public virtual System.Collections.IEnumerator geaready()
    {
        yield return new UnityEngine.WaitForSeconds(GearsReadytime);
        accuracyOrin = accuracy;
        AmmoLeft = fullAmmo;
    }
    
    public virtual void Switch(bool OnOff)
    {
    }
}
