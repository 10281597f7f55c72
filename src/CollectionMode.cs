/*
 * Runs a treasure mode. Once Main starts it, the server repeatedly picks the next slot and a
 * RebornPoint-tagged place and tells every peer by RPC to drop a treasure there, and each peer
 * flashes a banner for three seconds. When a treasure is collected, DestroyTreasure has all peers
 * remove that slot and posts a message naming the local player. Awake registers TreasurePrice in
 * the shared price table under SetValueID.
 */
using System;
using UnityScript.Lang;

[Serializable]
public class CollectionMode : UnityEngine.MonoBehaviour
{
    private float baseW = 1280;
    private float baseH = 720;
    private UnityEngine.Vector2 scale;
    [NonSerialized]
    public static int ValueID;
    public int SetValueID = 31;
    public int TreasurePrice = 300;
    public UnityEngine.GUIStyle SpecialStyle;
    public bool ShowGUI;
    public float LastTime = -100;
    public float BornRate = 30;
    public UnityEngine.GameObject[] TeeasurePlace;
    public int TotalTreasure = 5;
    public UnityEngine.GameObject[] TreasureList;
    public int TreasureID;
    public UnityEngine.GameObject Treasure;
    public float FlySpeed = 20f;
    public float DropHeight = 100;
    
    public virtual void Awake()
    {
        scale = new UnityEngine.Vector2(UnityBuiltins.parseFloat(UnityEngine.Screen.width) / baseW, UnityBuiltins.parseFloat(UnityEngine.Screen.height) / baseH);
        TeeasurePlace = UnityEngine.GameObject.FindGameObjectsWithTag("RebornPoint");
        // Static, so each treasure object can read the ID without a reference to this component.
        ValueID = SetValueID;
        ((Server_PosRotMapAnim)gameObject.GetComponent(typeof(Server_PosRotMapAnim))).PlayerPrice[SetValueID] = TreasurePrice;
    }
    
    public virtual void OnGUI()
    {
        if (ShowGUI)
        {
            UnityEngine.GUIUtility.ScaleAroundPivot(scale, UnityEngine.Vector2.zero);
            UnityEngine.GUI.Label(new UnityEngine.Rect(400, 330, 300, 60), "Target emerged! ", SpecialStyle);
        }
    }
    
    public virtual void CallTreasure()
    {
        // Only the server spawns, and only after the game has started; clients get treasures
        // through the RPC alone.
        if (Server_PosRotMapAnim.StartGame && UnityEngine.Network.isServer)
        {
            CreateTreasure();
        }
    }
    
    public virtual void CreateTreasure()
    {
        // Slots cycle through 0 to TotalTreasure-1; with 5 slots the IDs go 1, 2, 3, 4, 0, 1 and
        // so on, and a slot that is still occupied skips this round.
        TreasureID++;
        if (TreasureID >= TotalTreasure)
        {
            TreasureID = 0;
        }
        int Place;
        Place = UnityEngine.Random.Range(0, TeeasurePlace.Length);
        if (TreasureList[TreasureID] == null)
        {
            networkView.RPC("CreateRemoteTreasure", UnityEngine.RPCMode.All, TreasureID, Place);
        }
    }
    
    [UnityEngine.RPC()]
    public virtual System.Collections.IEnumerator CreateRemoteTreasure(int TreasureID, int Place)
    {
        // Rejects out-of-range indices before they are used on this peer's arrays.
        if (Place < 0 || Place >= TeeasurePlace.Length || TreasureID < 0 || TreasureID >= TreasureList.Length)
        {
            yield break;
        }
        UnityEngine.Vector3 DropPlace;
        DropPlace = default(UnityEngine.Vector3);
        DropPlace = TeeasurePlace[Place].transform.position;
        // Starts the treasure DropHeight above the spawn point, falling at FlySpeed; for example,
        // a point at y 2 with the defaults gives y 102 and a downward speed of 20.
        DropPlace.y += DropHeight;
        TreasureList[TreasureID] = (UnityEngine.GameObject)UnityEngine.Object.Instantiate(Treasure, DropPlace, UnityEngine.Quaternion.identity);
        ((CollectionmodePrefabscript)TreasureList[TreasureID].GetComponent(typeof(CollectionmodePrefabscript))).TreasureID = TreasureID;
        UnityEngine.Vector3 velocity = TreasureList[TreasureID].rigidbody.velocity;
        velocity.y = -FlySpeed;
        TreasureList[TreasureID].rigidbody.velocity = velocity;
        ShowGUI = true;
        yield return new UnityEngine.WaitForSeconds(3);
        ShowGUI = false;
    }
    
    public virtual void DestroyTreasure(int TheID)
    {
        networkView.RPC("DestroyAllTreasure", UnityEngine.RPCMode.All, TheID);
        string WhoAreYou;
        // The name comes from the local player's entry at MyIDStatic.
        WhoAreYou = ((Server_PosRotMapAnim)gameObject.GetComponent(typeof(Server_PosRotMapAnim))).PlayerName[Server_PosRotMapAnim.MyIDStatic];
        gameObject.SendMessage("NetWorkMessage", WhoAreYou + " Got The Target!");
    }
    
    [UnityEngine.RPC()]
    public virtual void DestroyAllTreasure(int DTID)
    {
        if (DTID < 0 || DTID >= TreasureList.Length)
        {
            return;
        }
        UnityEngine.Object.Destroy(TreasureList[DTID]);
        // Nulling the slot lets CreateTreasure fill it again.
        TreasureList[DTID] = null;
    }
    
    public virtual void Main()
    {
        InvokeRepeating("CallTreasure", 3, BornRate);
        // Builds an array of TotalTreasure empty slots, which CreateRemoteTreasure needs before
        // any drop.
        TreasureList = (UnityEngine.GameObject[])new UnityScript.Lang.Array(TotalTreasure).ToBuiltin(typeof(UnityEngine.GameObject));
    }
}
