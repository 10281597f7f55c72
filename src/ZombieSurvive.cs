/*
 * Runs the round clock and difficulty of the survival mode and draws its HUD and end-of-game
 * window. On Start it scales the per-tier zombie stat tables by the chosen mode and pushes tier 0
 * into the ZombieManager on the same object. Once GameIsStarted has run, the server calls
 * NetWorkSyncronize about once a second from OnGUI. That call advances rounds, raises the tier,
 * spawns bosses on set rounds, broadcasts the remaining time, and ends the game for everyone when
 * every player is dead. Clients only receive the round, time and game-end RPCs.
 */
using System;
using Boo.Lang.Runtime;
using UnityEngine;
using UnityScript.Lang;

[Serializable]
public class ZombieSurvive : MonoBehaviour
{
    /// <summary>
    /// Reference resolution: OnGUI rectangles are laid out for 1280x800 and scaled to the actual
    /// screen.
    /// </summary>
    private float baseW = 1280f;

    private float baseH = 800f;

    private Vector3 scale;

    public float StartTime;

    public int TotalTime;

    public int RoundTime = 60;

    public float LastTime;

    public int Round = 1;

    /// <summary>
    /// Index into ModeDifficulty; being static, it keeps its value across scene loads. Modes 0 and
    /// 3 get extra adjustments in DifficultyModeSetted.
    /// </summary>
    [NonSerialized]
    public static int DifficultyModeSet = 1;

    /// <summary>
    /// Current tier index into the ZB* tables, raised every third round up to the last index.
    /// </summary>
    public int ZBDifficultty;

    public int[] ZBHealth;

    public int[] ZBDamage;

    public int[] ZBPrice;

    public int[] BossZBHealth;

    public int[] BossZBDamage;

    public int[] BossZBPrice;

    public float[] ZBSpawnRate;

    public int[] ZBMax;

    public float[] ModeDifficulty;

    public GameObject Player;

    public GUIStyle GUIForm;

    public GUIStyle RoundForm;

    public int TimeShow;

    /// <summary>
    /// The large start value keeps the server sync in OnGUI from running until GameIsStarted sets
    /// this to 0.
    /// </summary>
    private float LastUpdateTime = 9999999999L;

    public bool ShowWindow = true;

    public bool GameEnd;

    public GameObject MobileButtom;

    public GameObject UperCamera;

    public int TotalScore;

    public Transform PlayerCameraPivot;

    public GUIStyle GameEndingGUI;

    public GUIStyle PlayerNameGUI;

    public int StartY = 30;

    /// <summary>
    /// Scales every tier in place by ModeDifficulty[DifficultyModeSet], truncating to int, so a
    /// second call would compound the factor. Every table must be at least as long as ZBHealth.
    /// </summary>
    public virtual void DifficultyModeSetted()
    {
        for (int i = 0; i < ZBHealth.Length; i++)
        {
            // e.g. health 200 with a factor of 1.5 becomes 300.
            ZBHealth[i] = (int)(ZBHealth[i] * ModeDifficulty[DifficultyModeSet]);
            ZBDamage[i] = (int)(ZBDamage[i] * ModeDifficulty[DifficultyModeSet]);
            ZBPrice[i] = (int)(ZBPrice[i] * ModeDifficulty[DifficultyModeSet]);
            BossZBHealth[i] = (int)(BossZBHealth[i] * ModeDifficulty[DifficultyModeSet]);
            BossZBPrice[i] = (int)(BossZBPrice[i] * ModeDifficulty[DifficultyModeSet]);
            BossZBDamage[i] = (int)(BossZBDamage[i] * ModeDifficulty[DifficultyModeSet]);
            // Mode 3 adds to the scaled values. Spawn rate 2 becomes 2*0.75+1 = 2.5, price
            // doubles, regular damage gains 15, boss damage gains 30, and boss health grows by
            // half again.
            if (DifficultyModeSet == 3)
            {
                ZBPrice[i] = ZBPrice[i] * 2;
                ZBSpawnRate[i] = ZBSpawnRate[i] * 0.75f + 1f;
                ZBDamage[i] = ZBDamage[i] + 15;
                BossZBDamage[i] = BossZBDamage[i] + 30;
                BossZBHealth[i] = (int)(BossZBHealth[i] * 1.5f);
            }
            if (DifficultyModeSet == 0)
            {
                // Mode 0 roughly halves damage after scaling, e.g. 50 becomes 25.
                ZBDamage[i] = (int)(ZBDamage[i] * 0.51f);
                BossZBDamage[i] = (int)(BossZBDamage[i] * 0.51f);
            }
        }
    }

    public virtual void Start()
    {
        // Ratio of the real screen to the base size, e.g. 1920x1200 gives 1.5 on both axes.
        scale = new Vector3(UnityBuiltins.parseFloat(Screen.width) / baseW, UnityBuiltins.parseFloat(Screen.height) / baseH, 1f);
        StartTime = Time.time;
        LastTime = StartTime;
        // The tables must be scaled before SetDifficulty copies tier 0 into ZombieManager, or the
        // first tier would go out unscaled.
        DifficultyModeSetted();
        SetDifficulty(0);
        Player = GameObject.FindWithTag("Player");
    }

    public virtual void OnGUI()
    {
        GUIUtility.ScaleAroundPivot(scale, Vector2.zero);
        GUI.Label(new Rect(590f, 20f, 300f, 60f), RuntimeServices.op_Addition("Round :", Round), GUIForm);
        GUI.Label(new Rect(590f, 85f, 300f, 60f), RuntimeServices.op_Addition("Time :", TimeShow), GUIForm);
        // Shows the large round banner at the start of a round. With RoundTime 60, TimeShow 57
        // gives 60.6, which is above 60 and shown; 56 gives 59.6 and hides it.
        if (!(TimeShow + 3.6f <= RoundTime))
        {
            GUI.Label(new Rect(500f, 360f, 300f, 60f), RuntimeServices.op_Addition("Round ", Round), RoundForm);
        }
        if (GameEnd)
        {
            if (GUI.Button(new Rect(390f, 50f, 130f, 70f), "Hide/Show"))
            {
                ShowWindow = !ShowWindow;
            }
            if (ShowWindow)
            {
                GUI.Window(1, new Rect(390f, 120f, 500f, 650f), windowID => GameOver(), "Gane Over");
            }
            // Vector3 is a value type, so the position is copied, edited and written back. Each
            // frame the overhead camera follows the player's x and z while keeping its height.
            Vector3 position = UperCamera.transform.position;
            position.x = Player.transform.position.x;
            UperCamera.transform.position = position;
            position = UperCamera.transform.position;
            position.z = Player.transform.position.z;
            UperCamera.transform.position = position;
        }
        // Server only, stops once the game has ended, and runs at most once per second after
        // GameIsStarted.
        if (Network.isServer && !GameEnd && !(Time.time <= LastUpdateTime + 1f))
        {
            LastUpdateTime = Time.time;
            NetWorkSyncronize();
        }
    }

    public virtual void NetWorkSyncronize()
    {
        // Whole seconds left in the round, e.g. LastTime 100, RoundTime 60 and now 130.4 give 29.
        TimeShow = (int)(LastTime + RoundTime - Time.time);
        if (TimeShow <= 0)
        {
            // Clients receive the new round number by RPC; the timer restarts from now, so
            // TimeShow becomes RoundTime.
            Round++;
            networkView.RPC("NewRound", RPCMode.Others, Round);
            LastTime = Time.time;
            TimeShow = (int)(LastTime + RoundTime - Time.time);
            // Every third round raises the tier, capped at the last table index, and spawns one
            // boss of type 1. ZombieManager lets that boss past its regular cap, though it still
            // needs a free slot.
            if (Round % 3 == 0)
            {
                if (ZBDifficultty < ZBHealth.Length - 1)
                {
                    ZBDifficultty++;
                    SetDifficulty(ZBDifficultty);
                }
                ((ZombieManager)gameObject.GetComponent(typeof(ZombieManager))).Spawn(BossZBHealth[ZBDifficultty], BossZBDamage[ZBDifficultty], 1, BossZBPrice[ZBDifficultty]);
                gameObject.SendMessage("NetWorkMessage", "OMG!!! The BOSS is COMING!!");
            }
            // Every fifth round sends one DropSuplly message per player. Round 30 also meets the
            // third-round rule, so it gets ammo, the periodic boss and five more below.
            if (Round % 5 == 0)
            {
                for (int i = 0; i < ((Server_PosRotMapAnim)gameObject.GetComponent(typeof(Server_PosRotMapAnim))).TotalPlayer; i++)
                {
                    gameObject.SendMessage("DropSuplly", 3);
                }
                gameObject.SendMessage("NetWorkMessage", "Ammo Box Is On The Way. ");
            }
            if (Round == 4)
            {
                gameObject.SendMessage("NetWorkMessage", "It's Just The Beggining.....");
            }
            if (Round == 11)
            {
                gameObject.SendMessage("NetWorkMessage", "Start Getting Tough!");
            }
            // Fixed rounds add bosses on top of the periodic ones; round 20, for example, also
            // gets ammo and two bosses.
            if (Round == 20)
            {
                ((ZombieManager)gameObject.GetComponent(typeof(ZombieManager))).Spawn(BossZBHealth[ZBDifficultty], BossZBDamage[ZBDifficultty], 1, BossZBPrice[ZBDifficultty]);
                ((ZombieManager)gameObject.GetComponent(typeof(ZombieManager))).Spawn(BossZBHealth[ZBDifficultty], BossZBDamage[ZBDifficultty], 1, BossZBPrice[ZBDifficultty]);
                gameObject.SendMessage("NetWorkMessage", "What The Hell!?  2 BOSSES is COMING!!");
            }
            if (Round == 25)
            {
                ((ZombieManager)gameObject.GetComponent(typeof(ZombieManager))).Spawn(BossZBHealth[ZBDifficultty], BossZBDamage[ZBDifficultty], 1, BossZBPrice[ZBDifficultty]);
                ((ZombieManager)gameObject.GetComponent(typeof(ZombieManager))).Spawn(BossZBHealth[ZBDifficultty], BossZBDamage[ZBDifficultty], 1, BossZBPrice[ZBDifficultty]);
                ((ZombieManager)gameObject.GetComponent(typeof(ZombieManager))).Spawn(BossZBHealth[ZBDifficultty], BossZBDamage[ZBDifficultty], 1, BossZBPrice[ZBDifficultty]);
                gameObject.SendMessage("NetWorkMessage", "Craps! 3 BOSSES Is Heading Here!!");
            }
            if (Round == 30)
            {
                ((ZombieManager)gameObject.GetComponent(typeof(ZombieManager))).Spawn(BossZBHealth[ZBDifficultty], BossZBDamage[ZBDifficultty], 1, BossZBPrice[ZBDifficultty]);
                ((ZombieManager)gameObject.GetComponent(typeof(ZombieManager))).Spawn(BossZBHealth[ZBDifficultty], BossZBDamage[ZBDifficultty], 1, BossZBPrice[ZBDifficultty]);
                ((ZombieManager)gameObject.GetComponent(typeof(ZombieManager))).Spawn(BossZBHealth[ZBDifficultty], BossZBDamage[ZBDifficultty], 1, BossZBPrice[ZBDifficultty]);
                ((ZombieManager)gameObject.GetComponent(typeof(ZombieManager))).Spawn(BossZBHealth[ZBDifficultty], BossZBDamage[ZBDifficultty], 1, BossZBPrice[ZBDifficultty]);
                ((ZombieManager)gameObject.GetComponent(typeof(ZombieManager))).Spawn(BossZBHealth[ZBDifficultty], BossZBDamage[ZBDifficultty], 1, BossZBPrice[ZBDifficultty]);
                gameObject.SendMessage("NetWorkMessage", "5 BOSSES...It's HopeLess......QQ");
            }
            if (Round == 36)
            {
                ((ZombieManager)gameObject.GetComponent(typeof(ZombieManager))).Spawn(BossZBHealth[ZBDifficultty], BossZBDamage[ZBDifficultty], 1, BossZBPrice[ZBDifficultty]);
                ((ZombieManager)gameObject.GetComponent(typeof(ZombieManager))).Spawn(BossZBHealth[ZBDifficultty], BossZBDamage[ZBDifficultty], 1, BossZBPrice[ZBDifficultty]);
                ((ZombieManager)gameObject.GetComponent(typeof(ZombieManager))).Spawn(BossZBHealth[ZBDifficultty], BossZBDamage[ZBDifficultty], 1, BossZBPrice[ZBDifficultty]);
                ((ZombieManager)gameObject.GetComponent(typeof(ZombieManager))).Spawn(BossZBHealth[ZBDifficultty], BossZBDamage[ZBDifficultty], 1, BossZBPrice[ZBDifficultty]);
                ((ZombieManager)gameObject.GetComponent(typeof(ZombieManager))).Spawn(BossZBHealth[ZBDifficultty], BossZBDamage[ZBDifficultty], 1, BossZBPrice[ZBDifficultty]);
                gameObject.SendMessage("NetWorkMessage", "What the freak is going On!?");
            }
            if (Round == 37)
            {
                gameObject.SendMessage("NetWorkMessage", "Mom......");
            }
            if (Round == 41)
            {
                gameObject.SendMessage("NetWorkMessage", "Nothing will ever go harder than this...Maybe...");
            }
        }
        // Sent to All, so the server re-applies its own value as well.
        networkView.RPC("AllDevices", RPCMode.All, TimeShow);
        // When the dead count equals the player count, every peer, the server included, runs
        // GameEnding. Its GameEnd flag then stops this sync.
        if (((Server_PosRotMapAnim)gameObject.GetComponent(typeof(Server_PosRotMapAnim))).TotalDeadPlayer == ((Server_PosRotMapAnim)gameObject.GetComponent(typeof(Server_PosRotMapAnim))).TotalPlayer)
        {
            print("GameEnded Before RPC");
            networkView.RPC("GameEnding", RPCMode.All);
            print("GameEnded");
        }
    }

    [RPC]
    public virtual void NewRound(int NewRound)
    {
        Round = NewRound;
    }

    [RPC]
    public virtual void AllDevices(int NewTime)
    {
        TimeShow = NewTime;
    }

    [RPC]
    public virtual void GameEnding()
    {
        GameEnd = true;
        // Switches to the overhead camera centred on the local player, freezes MobileInput's Y and
        // resets the camera pivot.
        UperCamera.active = true;
        Vector3 position = UperCamera.transform.position;
        position.x = Player.transform.position.x;
        UperCamera.transform.position = position;
        position = UperCamera.transform.position;
        position.z = Player.transform.position.z;
        UperCamera.transform.position = position;
        ((MobileInput)Player.GetComponent(typeof(MobileInput))).FreezeY = true;
        PlayerCameraPivot.localRotation = Quaternion.identity;
        // Sums the scores of the occupied slots among the 32 in Server_PosRotMapAnim. Because
        // GameEnd blocks further syncs, this runs once per game and nothing is counted twice.
        for (int i = 0; i < 32; i++)
        {
            if (((Server_PosRotMapAnim)gameObject.GetComponent(typeof(Server_PosRotMapAnim))).PlayerBool[i])
            {
                TotalScore += ((Server_PosRotMapAnim)gameObject.GetComponent(typeof(Server_PosRotMapAnim))).Score[i];
            }
        }
    }

    public virtual void GameOver()
    {
        // Drawn on every GUI pass while the window shows. Occupied player rows start at StartY and
        // move down 36 each, so the third listed player sits at StartY+72.
        int labelY = StartY;
        GUI.Label(new Rect(150f, 20f, 300f, 60f), "GameOver ! ", GameEndingGUI);
        GUI.Label(new Rect(30f, 80f, 300f, 60f), RuntimeServices.op_Addition(RuntimeServices.op_Addition("You Have Made ", Round), " Rounds"), GameEndingGUI);
        for (int i = 0; i < 32; i++)
        {
            string playerName = ((Server_PosRotMapAnim)gameObject.GetComponent(typeof(Server_PosRotMapAnim))).PlayerName[i];
            if (((Server_PosRotMapAnim)gameObject.GetComponent(typeof(Server_PosRotMapAnim))).PlayerBool[i])
            {
                int playerScore = ((Server_PosRotMapAnim)gameObject.GetComponent(typeof(Server_PosRotMapAnim))).Score[i];
                GUI.Label(new Rect(55f, labelY, 300f, 60f), RuntimeServices.op_Addition(RuntimeServices.op_Addition(playerName, " : "), playerScore), PlayerNameGUI);
                labelY += 36;
            }
        }
        GUI.Label(new Rect(45f, 300f, 300f, 60f), RuntimeServices.op_Addition("Total Score : ", TotalScore), GameEndingGUI);
        GUI.Label(new Rect(30f, 420f, 300f, 60f), RuntimeServices.op_Addition(RuntimeServices.op_Addition(string.Empty, ZombieManager.TotalDeathZombie), " Zombies was Sacrificed ..."), GameEndingGUI);
        if (GUI.Button(new Rect(50f, 550f, 150f, 75f), "Quit", GUIForm))
        {
            // Quit leaves the session and loads scene 0 on this peer only.
            Network.Disconnect();
            Application.LoadLevel(0);
        }
        // Only the server gets Restart, and it reloads the current scene on every peer;
        // ZombieManager.Start then resets the static death count.
        if (Network.isServer && GUI.Button(new Rect(300f, 550f, 150f, 75f), "Restart", GUIForm))
        {
            networkView.RPC("PlayAgain", RPCMode.All);
        }
    }

    [RPC]
    public virtual void PlayAgain()
    {
        Application.LoadLevel(Application.loadedLevel);
    }

    /// <summary>
    /// Copies one tier's values into ZombieManager's spawn settings; the index must be valid for
    /// all five tables.
    /// </summary>
    public virtual void SetDifficulty(int TheDifficulty)
    {
        ((ZombieManager)gameObject.GetComponent(typeof(ZombieManager))).DefaultFullBlood = ZBHealth[TheDifficulty];
        ((ZombieManager)gameObject.GetComponent(typeof(ZombieManager))).ZombieDamage = ZBDamage[TheDifficulty];
        ((ZombieManager)gameObject.GetComponent(typeof(ZombieManager))).SpawnRate = ZBSpawnRate[TheDifficulty];
        ((ZombieManager)gameObject.GetComponent(typeof(ZombieManager))).DefaultZbPrice = ZBPrice[TheDifficulty];
        ((ZombieManager)gameObject.GetComponent(typeof(ZombieManager))).MaxZombieNum = ZBMax[TheDifficulty];
    }

    public virtual void GameIsStarted()
    {
        // Enables the server's sync in OnGUI, since its next check compares the time against 0 +
        // 1.
        LastUpdateTime = 0f;
    }

    public void Main()
    {
    }
}
