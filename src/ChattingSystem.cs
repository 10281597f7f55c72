/*
 * Runs an in-game chat. The Chat button toggles typing mode, which frees the cursor, disables
 * mouse look and locks the gun, and OnGUI then draws either a scrolling chat window with an input
 * field or a few recent lines. Sent text goes by RPC to GetNewText on every peer, which appends
 * it, rebuilds the string array that the drawing code reads and briefly raises the count of lines
 * shown outside typing mode. Sending the PassWorder text instead sends NoCheat to this object.
 */
using System;
using UnityScript.Lang;

[Serializable]
public class ChattingSystem : UnityEngine.MonoBehaviour
{
    private float baseW = 1024;
    private float baseH = 768;
    /// <summary>
    /// Screen size divided by the 1024x768 layout size; a 2048x1536 screen gives (2, 2).
    /// </summary>
    private UnityEngine.Vector2 scale;
    public string WelcomeText;
    public string WelcomeText2;
    public UnityEngine.GUISkin ChattingGUI;
    public UnityEngine.GameObject ScreenLock;
    public string UserName = "Guest";
    public bool TypeAbler;
    /// <summary>
    /// Texts grows by one entry per message; TextsString is its array copy, rebuilt after each push
    /// and read from the end by the GUI.
    /// </summary>
    public UnityScript.Lang.Array Texts = new UnityScript.Lang.Array();
    public string[] TextsString;
    public string InputText;
    public int ShowMaxWin = 48;
    public string PassWorder = "PASSWORD_PLACEHOLDER";
    public float DeleteTime = 6;
    public UnityEngine.Vector2 scrollPosition;
    public int ShowLine = 1;
    public int MaxShgowLines = 6;
    public float ShowTime = 12;
    public int DoShowLine;
    public UnityEngine.GameObject objectWithScript1;
    public UnityEngine.GameObject objectWithScript2;
    public UnityEngine.GameObject objectWithScript3;
    public UnityEngine.GameObject GunManager;
    
    public virtual void Start()
    {
        if (UnityEngine.PlayerPrefs.HasKey("UserNameData"))
        {
            UserName = UnityEngine.PlayerPrefs.GetString("UserNameData");
        }
        scale = new UnityEngine.Vector2(UnityBuiltins.parseFloat(UnityEngine.Screen.width) / baseW, UnityBuiltins.parseFloat(UnityEngine.Screen.height) / baseH);
        // The welcome lines show on this peer alone, not again on the others at each join.
        StartCoroutine(GetNewText(WelcomeText));
        StartCoroutine(GetNewText(WelcomeText2));
    }
    
    public virtual void OnGUI()
    {
        UnityEngine.GUI.skin = ChattingGUI;
        UnityEngine.GUIUtility.ScaleAroundPivot(scale, UnityEngine.Vector2.zero);
        if (TypeAbler)
        {
            // A coroutine runs synchronously up to its first yield, so the text field and the Send
            // button are drawn within this OnGUI pass.
            StartCoroutine_Auto(GetInput());
            UnityEngine.GUI.Window(0, new UnityEngine.Rect(10, 400, 400, 300), windowID => ShowText(), "Chatting Room");
        }
        else
        {
            NoneTypeShowText();
        }
    }
    
    public virtual void Update()
    {
        if (UnityEngine.Input.GetButtonDown("Chat"))
        {
            TypeAbler = !TypeAbler;
            LockScreen(TypeAbler);
            UnityEngine.GUI.FocusControl("Inputer");
        }
    }
    
    public virtual System.Collections.IEnumerator GetInput()
    {
        UnityEngine.GUI.SetNextControlName("Inputer");
        InputText = UnityEngine.GUI.TextField(new UnityEngine.Rect(10, 700, 400, 60), InputText, 48);
        if (UnityEngine.GUI.Button(new UnityEngine.Rect(420, 700, 60, 60), "Send") && InputText != string.Empty)
        {
            if (InputText != PassWorder)
            {
                // RPCMode.All includes the sender, so the message also reaches this peer's own
                // list.
                networkView.RPC("GetNewText", UnityEngine.RPCMode.All, UserName + ": " + InputText);
            }
            else
            {
                gameObject.SendMessage("NoCheat");
                InputText = "Got it!";
                // Leaves "Got it!" in the field for one second before it is cleared below.
                yield return new UnityEngine.WaitForSeconds(1);
            }
            InputText = string.Empty;
        }
    }
    
    public virtual void ShowText()
    {
        scrollPosition = UnityEngine.GUI.BeginScrollView(new UnityEngine.Rect(0, 0, 400, 300), scrollPosition, new UnityEngine.Rect(0, 0, 1200, 916), false, false);
        int ShowY;
        ShowY = 880;
        // Draws the newest message first at the bottom of the 916-high scroll area and moves up 25
        // units per line, at most ShowMaxWin - 1 lines; for example, 3 messages land at y 880, 855
        // and 830.
        for (int j = 1; j < ShowMaxWin && j <= Texts.length; j++)
        {
            UnityEngine.GUI.Label(new UnityEngine.Rect(10, ShowY, 600, 30), TextsString[TextsString.Length - j]);
            ShowY -= 25;
        }
        UnityEngine.GUI.EndScrollView();
    }
    
    public virtual void NoneTypeShowText()
    {
        int ShowY;
        // Lines stack upward from y 700, just above the chat hint at 735.
        ShowY = 700;
        // Outside chat mode, ShowLine limits how many recent messages are drawn, at most MaxShgowLines.
        for (int j = 1; j <= ShowLine && j <= MaxShgowLines && j <= Texts.length; j++)
        {
            UnityEngine.GUI.Label(new UnityEngine.Rect(10, ShowY, 600, 30), TextsString[TextsString.Length - j]);
            ShowY -= 25;
        }
        UnityEngine.GUI.Label(new UnityEngine.Rect(10, 735, 200, 30), "Press C to Chat");
    }
    
    [UnityEngine.RPC()]
    public virtual System.Collections.IEnumerator GetNewText(string NewMessage)
    {
        Texts.push(NewMessage);
        TextsString = Texts.ToBuiltin(typeof(string)) as string[];
        print(TextsString[TextsString.Length - 1]);
        // Each message keeps one extra line visible for ShowTime seconds; for example, two
        // messages 5 s apart with ShowTime 12 show 3 lines, then 2 lines once 12 s have passed
        // since the first, then 1 line at 17 s.
        ShowLine += 1;
        yield return new UnityEngine.WaitForSeconds(ShowTime);
        ShowLine -= 1;
        DoShowLine = ShowLine;
        if (DoShowLine > MaxShgowLines)
        {
            DoShowLine = MaxShgowLines;
        }
    }
    
    /// <summary>
    /// True (typing) frees and shows the cursor, disables the three MouseLook components and sends
    /// LockGun true; false reverses each of these steps.
    /// </summary>
    public virtual void LockScreen(bool DoLock)
    {
        if (DoLock)
        {
            ((MouseLook)objectWithScript1.GetComponent(typeof(MouseLook))).enabled = false;
            ((MouseLook)objectWithScript2.GetComponent(typeof(MouseLook))).enabled = false;
            ((MouseLook)objectWithScript3.GetComponent(typeof(MouseLook))).enabled = false;
            UnityEngine.Screen.lockCursor = false;
            GunManager.SendMessage("LockGun", true);
        }
        else
        {
            ((MouseLook)objectWithScript1.GetComponent(typeof(MouseLook))).enabled = true;
            ((MouseLook)objectWithScript2.GetComponent(typeof(MouseLook))).enabled = true;
            ((MouseLook)objectWithScript3.GetComponent(typeof(MouseLook))).enabled = true;
            UnityEngine.Screen.lockCursor = true;
            GunManager.SendMessage("LockGun", false);
        }
    }
}
