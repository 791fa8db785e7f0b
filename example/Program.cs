// The host's part of the game: what Unity would do with the scene file and the device. It builds the
// scene, runs frames, delivers keys and touches the way NGUI does, and prints the screen.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using Client.Plane;
using Client.UI;
using Client.UI.UICommon;
using UnityAssetEx.Export;
using UnityEngine;

public static class Program
{
    /// <summary>
    /// One simulated frame is 1/30 s; wait converts seconds into a count of these frames.
    /// </summary>
    const float FrameTime = 1f / 30f;
    static Transform s_uiRoot;
    static Camera s_uiCamera;
    static GameObject s_gameEntry;
    /// <summary>
    /// The target of the press now held; Release clears it, so a second release does nothing.
    /// </summary>
    static GameObject s_pressed;
    /// <summary>
    /// Set by drag and reset by Press; while true, Release sends no OnClick.
    /// </summary>
    static bool s_dragged;

    public static int Main(string[] args)
    {
        string strScript = null;
        // PLANES_DATA is the default; a "--data value" pair overrides it, and any other argument
        // is taken as the script path, the last one winning.
        string strData = Environment.GetEnvironmentVariable("PLANES_DATA");
        for (int i = 0; i < args.Length; ++i)
        {
            if ("--data" == args[i] && i + 1 < args.Length)
            {
                strData = args[++i];
            }
            else
            {
                strScript = args[i];
            }
        }
        // With neither source giving a non-empty value, data goes to a planes-data folder in the
        // temp directory.
        if (string.IsNullOrEmpty(strData))
        {
            strData = Path.Combine(Path.GetTempPath(), "planes-data");
        }
        string strAssets = FindAssets();
        if (null == strAssets)
        {
            Console.Error.WriteLine("src/StreamingAssets not found above " + Directory.GetCurrentDirectory());
            return 2;
        }
        Start(strAssets, strData);
        // Without a script, commands come from standard input.
        TextReader reader = null == strScript ? Console.In : new StreamReader(strScript);
        string strLine;
        while ((strLine = reader.ReadLine()) != null)
        {
            // Run returns false only for quit, which ends the program at once.
            if (!Run(strLine.Trim()))
            {
                return 0;
            }
        }
        // When input runs out, quit is run here, so EngineHost.Quit is reached either way.
        Run("quit");
        return 0;
    }

    /// <summary>
    /// The scripts' folder (Unity's Assets), found above the working or the program's folder.
    /// </summary>
    public static string FindAssets()
    {
        // The working directory is searched first, then the program's folder. Each is walked up to
        // the file system root, returning the first src holding StreamingAssets. E.g. from
        // /a/b/example/bin it checks /a/b/example/bin/src, /a/b/example/src, then /a/b/src.
        foreach (string strStart in new string[] { Directory.GetCurrentDirectory(), AppContext.BaseDirectory })
        {
            for (DirectoryInfo dir = new DirectoryInfo(strStart); null != dir; dir = dir.Parent)
            {
                string strAssets = Path.Combine(dir.FullName, "src");
                if (Directory.Exists(Path.Combine(strAssets, "StreamingAssets")))
                {
                    return strAssets;
                }
            }
        }
        return null;
    }

    /// <summary>
    /// Loads the scene as Unity would: SceneRoot with GameEntry, the battle roots and the main
    /// camera, and the UI root with its camera.
    /// </summary>
    public static void Start(string strAssets, string strData)
    {
        EngineHost.Init(strAssets, strData);
        // Both roots are scaled by 1/320, so this orthographic size makes the view span
        // Screen.height local units and one unit one pixel. E.g. a 640-pixel screen gives 1.
        float fSize = Screen.height / 2f / 320f;
        GameObject sceneRoot = new GameObject("SceneRoot");
        sceneRoot.transform.localScale = Vector3.one / 320f;
        s_gameEntry = new GameObject("GameEntry");
        s_gameEntry.transform.SetParent(sceneRoot.transform, false);
        foreach (string strName in new string[] { "Planes", "Bullets", "Items", "Stars" })
        {
            new GameObject(strName).transform.SetParent(sceneRoot.transform, false);
        }
        GameObject mainCamera = new GameObject("Main Camera");
        // The MainCamera tag is what Camera.main looks up.
        mainCamera.tag = "MainCamera";
        mainCamera.transform.SetParent(sceneRoot.transform, false);
        Camera camera = mainCamera.AddComponent<Camera>();
        camera.orthographicSize = fSize;

        GameObject uiRoot = new GameObject("UIRoot");
        uiRoot.transform.localScale = Vector3.one / 320f;
        uiRoot.AddComponent<XUITool>();
        GameObject uiCamera = new GameObject("Camera");
        uiCamera.transform.SetParent(uiRoot.transform, false);
        // The UI camera is kept to project widgets to screen positions for tap and press.
        s_uiCamera = uiCamera.AddComponent<Camera>();
        s_uiCamera.orthographicSize = fSize;
        s_uiRoot = uiRoot.transform;

        s_gameEntry.AddComponent<LocalResourceManager>();
        UnityGameEntry entry = s_gameEntry.AddComponent<UnityGameEntry>();
        // The UI root is handed over before the first frame runs.
        entry.m_objUIRoot = s_uiRoot;
        EngineHost.RunFrame(FrameTime);
    }

    /// <summary>
    /// Runs one command; false ends the script.
    /// </summary>
    public static bool Run(string strLine)
    {
        // Blank lines and lines starting with # are skipped without being echoed.
        if (0 == strLine.Length || strLine.StartsWith("#"))
        {
            return true;
        }
        // Echoing first keeps each output line under the command that caused it.
        Console.WriteLine("> " + strLine);
        string[] parts = strLine.Split(new char[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
        switch (parts[0])
        {
            case "wait":
                // Seconds are rounded to whole frames: "wait 1" runs 30 frames, "wait 0.01" rounds
                // 0.3 down to none.
                int nFrames = (int)Math.Round(ParseFloat(parts[1]) / FrameTime);
                for (int i = 0; i < nFrames; ++i)
                {
                    EngineHost.RunFrame(FrameTime);
                }
                break;
            // A tap presses at the widget's own screen position and releases at once; since
            // nothing dragged, OnClick follows.
            case "tap":
                GameObject widget = FindWidget(parts[1]);
                if (null != widget)
                {
                    Press(widget, ScreenPos(widget));
                    Release();
                }
                break;
            case "press":
                // "-" or a widget not found sends the press to GameEntry. Explicit coordinates are
                // used only when both x and y are given.
                GameObject target = parts[1] == "-" ? null : FindWidget(parts[1]);
                if (null == target)
                {
                    target = s_gameEntry;
                }
                Press(target, parts.Length > 3 ? new Vector2(ParseFloat(parts[2]), ParseFloat(parts[3])) : ScreenPos(target));
                break;
            case "drag":
                Vector2 delta = new Vector2(ParseFloat(parts[1]), ParseFloat(parts[2]));
                // The pointer moves by delta from where it is now. OnDrag is sent only while a
                // press is held.
                EngineHost.SetPointer((Vector2)Input.mousePosition + delta);
                s_dragged = true;
                if (null != s_pressed)
                {
                    s_pressed.SendMessage("OnDrag", delta, SendMessageOptions.DontRequireReceiver);
                }
                break;
            case "release":
                Release();
                break;
            case "key":
                // Key names match KeyCode case-insensitively; a third word "up" releases the key,
                // anything else or nothing presses it.
                KeyCode key = (KeyCode)Enum.Parse(typeof(KeyCode), parts[1], true);
                EngineHost.SetKey(key, parts.Length < 3 || parts[2] != "up");
                break;
            case "type":
                // Everything after "type " is sent, with a literal \b turned into a backspace:
                // "type ab\bc" types a, b, backspace, c. One frame then runs to take it in.
                EngineHost.Type(strLine.Substring(Math.Min(5, strLine.Length)).Replace("\\b", "\b"));
                EngineHost.RunFrame(FrameTime);
                break;
            case "screen":
                Console.Write(Screenshot());
                break;
            case "quit":
                EngineHost.Quit();
                return false;
            default:
                // An unknown command is reported and the script goes on.
                Console.WriteLine("unknown command: " + parts[0]);
                break;
        }
        return true;
    }

    /// <summary>
    /// Records the target and clears the drag flag before moving the pointer. OnPress(true) then
    /// goes to the target; objects with no handler ignore it.
    /// </summary>
    static void Press(GameObject target, Vector2 pos)
    {
        s_pressed = target;
        s_dragged = false;
        EngineHost.SetPointer(pos);
        target.SendMessage("OnPress", true, SendMessageOptions.DontRequireReceiver);
    }

    /// <summary>
    /// Sends OnPress(false), then OnClick unless a drag happened since the press.
    /// </summary>
    static void Release()
    {
        GameObject target = s_pressed;
        s_pressed = null;
        if (null == target)
        {
            return;
        }
        target.SendMessage("OnPress", false, SendMessageOptions.DontRequireReceiver);
        if (!s_dragged)
        {
            target.SendMessage("OnClick", null, SendMessageOptions.DontRequireReceiver);
        }
    }

    /// <summary>
    /// The path is relative to the UI root, e.g. "Dialog/Child/Button". A widget hidden anywhere up
    /// its chain counts as not found.
    /// </summary>
    static GameObject FindWidget(string strPath)
    {
        Transform trans = s_uiRoot.Find(strPath);
        if (null == trans || !trans.gameObject.activeInHierarchy)
        {
            Console.WriteLine("no visible widget: " + strPath);
            return null;
        }
        return trans.gameObject;
    }

    static Vector2 ScreenPos(GameObject widget)
    {
        // Projects the widget's world position through the UI camera, dropping depth.
        Vector3 pos = s_uiCamera.WorldToScreenPoint(widget.transform.position);
        return new Vector2(pos.x, pos.y);
    }

    static float ParseFloat(string strValue)
    {
        // Invariant culture makes "0.5" parse the same under any system locale.
        return float.Parse(strValue, CultureInfo.InvariantCulture);
    }

    /// <summary>
    /// What a player sees: each visible dialog with its visible widgets, then each plane.
    /// </summary>
    public static string Screenshot()
    {
        StringBuilder text = new StringBuilder();
        // Only direct children of the UI root that carry a dialog behaviour and are active
        // themselves become sections.
        for (int i = 0; i < s_uiRoot.childCount; ++i)
        {
            Transform dlg = s_uiRoot.GetChild(i);
            if (dlg.gameObject.activeSelf && null != dlg.GetComponent<DlgBehaviourBase>())
            {
                text.AppendLine("[" + dlg.name + "]");
                DescribeWidgets(dlg, string.Empty, text);
            }
        }
        text.AppendLine("[Planes]");
        foreach (PlaneBase plane in PlaneManager.singleton.ListAllPlane)
        {
            if (plane.IsError)
            {
                continue;
            }
            // E.g. "  Name (you) pos=(12,-40) hp=80/100", with positions rounded to whole numbers
            // and " dead" appended for dead planes. Planes with IsError are left out.
            text.AppendLine(string.Format(CultureInfo.InvariantCulture, "  {0}{1} pos=({2:0},{3:0}) hp={4}/{5}{6}", plane.Name, plane.Role ? " (you)" : string.Empty,
                plane.Pos.x, plane.Pos.y, plane.Hp, plane.HpMax, plane.IsDead ? " dead" : string.Empty));
        }
        return text.ToString();
    }

    static void DescribeWidgets(Transform parent, string strPrefix, StringBuilder text)
    {
        // Walks depth-first, building each path from the names joined by "/". An inactive node
        // hides its whole subtree.
        for (int i = 0; i < parent.childCount; ++i)
        {
            Transform child = parent.GetChild(i);
            if (!child.gameObject.activeSelf)
            {
                continue;
            }
            string strPath = strPrefix + child.name;
            XUIObjectBase widget = child.GetComponent<XUIObjectBase>();
            string strState = Describe(widget);
            if (null != strState)
            {
                text.AppendLine("  " + strPath + " " + strState);
            }
            // A list's children are not walked again, since Describe already prints its items.
            if (!(widget is IXUIList))
            {
                DescribeWidgets(child, strPath + "/", text);
            }
        }
    }

    static string Describe(XUIObjectBase widget)
    {
        if (null == widget)
        {
            return null;
        }
        // The first matching check wins, so a widget implementing several of these interfaces is
        // reported by the earliest.
        if (widget is IXUIList list)
        {
            StringBuilder items = new StringBuilder("list");
            for (int i = 0; i < list.Count; ++i)
            {
                IXUIListItem item = list.GetItemByIndex(i);
                // Hidden items are skipped but keep their index.
                if (!item.IsVisible())
                {
                    continue;
                }
                StringBuilder itemText = new StringBuilder();
                DescribeWidgets(item.CachedTransform, string.Empty, itemText);
                // An item's lines are joined into one. For lines "  A label \"x\"" and "  B sprite
                // y" under a selected item 0 with id 3, TrimEnd drops the last newline and
                // newline-plus-space becomes a comma. Doubled spaces are then halved, giving "#0
                // id=3 selected: A label \"x\", B sprite y".
                items.AppendFormat("\n    #{0}{1}{2}:{3}", i, 0 == item.id ? string.Empty : " id=" + item.id, i == list.GetSelectedIndex() ? " selected" : string.Empty,
                    itemText.ToString().TrimEnd().Replace(Environment.NewLine + " ", ",").Replace("  ", " "));
            }
            return items.ToString();
        }
        if (widget is IXUIInput input)
        {
            return "input \"" + input.GetText() + "\"";
        }
        if (widget is IXUILabel label)
        {
            return "label \"" + label.GetText() + "\"";
        }
        if (widget is IXUICheckBox check)
        {
            return "checkbox " + (check.bChecked ? "checked" : "unchecked");
        }
        if (widget is IXUIProgress progress)
        {
            return string.Format(CultureInfo.InvariantCulture, "progress {0:0.00}", progress.value);
        }
        if (widget is XUISprite sprite)
        {
            return "sprite " + sprite.spriteName;
        }
        if (widget is IXUIPicture picture)
        {
            return "picture " + (null == picture.MainTexture ? "none" : picture.MainTexture.name);
        }
        if (widget is IXUIButton)
        {
            return "button";
        }
        // Other widgets print no line, though their children are still described.
        return null;
    }
}
