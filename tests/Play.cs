using System;
using System.IO;
using System.Runtime.CompilerServices;
using Client.Plane;
using norleTia;
using UnityEngine;

/// <summary>
/// Starts the game through the example host, with its own persistent data folder, and plays host
/// commands on it.
/// </summary>
static class Play
{
    public static string DataPath;

    /// <summary>
    /// Starts with no saved options (first login) unless a saved exp is given.
    /// </summary>
    public static void Start(int nSavedExp = -1, bool bInvited = false)
    {
        DataPath = Path.Combine(Path.GetTempPath(), "planes-test-" + Guid.NewGuid().ToString("N"));
        if (nSavedExp >= 0)
        {
            Directory.CreateDirectory(Path.Combine(DataPath, "config/user"));
            File.WriteAllText(Path.Combine(DataPath, "config/user/useroptionscfg.xml"),
                "<root><element id=\"userid\" value=\"Tester\" /><element id=\"exp\" value=\"" + nSavedExp + "\" />" +
                "<element id=\"planeid\" value=\"1\" /><element id=\"hasinvitedbyfb\" value=\"" + (bInvited ? 1 : 0) + "\" /></root>");
        }
        Program.Start(SrcPath(), DataPath);
        UnityEngine.Random.InitState(7);
    }

    public static string SrcPath([CallerFilePath] string strFile = "")
    {
        return Path.GetFullPath(Path.Combine(Path.GetDirectoryName(strFile), "..", "src"));
    }

    public static void Do(params string[] commands)
    {
        foreach (string command in commands)
        {
            Program.Run(command);
        }
    }

    /// <summary>
    /// First login, Play, and both guide steps, so the battle runs with AI planes.
    /// </summary>
    public static void StartBattle()
    {
        Start();
        Do("tap DlgLogin/Button_Play", "tap DlgGuide/Click", "wait 2.2", "tap DlgGuide/Click", "wait 0.1");
    }

    /// <summary>
    /// Returning login and Play, with no AI planes coming in unless the test makes them.
    /// </summary>
    public static void StartQuietBattle()
    {
        Start(nSavedExp: 0);
        Do("tap DlgLoginSecond/Button_Play");
        PlaneManager.singleton.bUpdateEnemy = false;
    }

    /// <summary>
    /// An AI plane at this offset from the player, heading down.
    /// </summary>
    public static PlaneBase Enemy(float x, float y)
    {
        PlaneBase plane = PlaneManager.singleton.CreatePlaneAI(1);
        plane.SetPosition(Player.Pos + new Vector2(x, y));
        plane.SetDirection(Vector2.down);
        return plane;
    }

    /// <summary>
    /// Lets the battle run while the player stays in the middle of the area, healed unless asked
    /// not to be.
    /// </summary>
    public static void Survive(float fSeconds, bool bHeal = true)
    {
        for (float f = 0; f < fSeconds; f += 0.5f)
        {
            if (bHeal)
            {
                Player.Hp = Player.HpMax;
            }
            Player.SetPosition(Vector2.zero);
            Do("wait 0.5");
        }
    }

    /// <summary>
    /// The user options as the next start would read them.
    /// </summary>
    public static UserOptions Saved()
    {
        UserOptions saved = new UserOptions();
        saved.Init();
        return saved;
    }

    public static string Sprite(Client.UI.UICommon.IXUIObject widget)
    {
        return ((Client.UI.XUISprite)widget).spriteName;
    }

    public static PlaneBase Player
    {
        get { return PlaneRole.singleton.PlaneBase; }
    }
}
