using System;
using System.IO;
using System.Runtime.CompilerServices;
using Client.Plane;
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
        Program.Start(Assets(), DataPath);
        UnityEngine.Random.InitState(7);
    }

    static string Assets([CallerFilePath] string strFile = "")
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

    public static PlaneBase Player
    {
        get { return PlaneRole.singleton.PlaneBase; }
    }
}
