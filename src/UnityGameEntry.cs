/*
 * Connects the Unity scene to the game: each lifecycle callback is passed on to the ClientMain
 * singleton and each UI input message to the InputManager singleton. Awake publishes the static
 * instance and keeps the parent hierarchy alive across level loads before ClientMain wakes. Start
 * looks up the Planes, Bullets, Items and Stars roots under the same parent and initializes
 * UIManager before starting ClientMain, so those roots and the UI are ready when ClientMain
 * starts. On quit it exits ClientMain, closes the log and, outside the editor, kills the process.
 */
using System;

using UnityEngine;

using Common;
using Utility.Export;
using Client.UI;
using Client.UI.UICommon;

///脚本类必须挂载到  SceneRoot的第一个子节点GameEntry上
public class UnityGameEntry : MonoBehaviour
{
    /// <summary>
    /// Null until Awake runs; the last component to wake replaces any earlier one.
    /// </summary>
    public static UnityGameEntry Instance
    {
        get { return s_instance; }
    }

    public Transform PlaneRoot
    {
        get { return m_transPlaneRoot; }
    }

    public Transform BulletsRoot
    {
        get { return m_transBulletRoot; }
    }

    public Transform ItemsRoot
    {
        get { return m_transItemRoot; }
    }

    public Transform StarsRoot
    {
        get { return m_transStarRoot; }
    }

    /// <summary>
    /// Assigned from outside; when left null, UIManager.Init is skipped while ClientMain still
    /// starts.
    /// </summary>
    public Transform m_objUIRoot = null;

    IXLog m_log = XLog.GetLog<UnityGameEntry>();

    static UnityGameEntry s_instance = null;

    Transform m_transPlaneRoot = null;

    Transform m_transBulletRoot = null;

    Transform m_transItemRoot = null;

    Transform m_transStarRoot = null;

    /// <summary>
    /// Awake is called when the script instance is being loaded.
    /// </summary>
    void Awake()
    {

        s_instance = this;

        // Only the parent is kept, which carries GameEntry and the sibling roots found in Start
        // through level loads; with no parent nothing is marked.
        if (null != transform.parent)
        {
            DontDestroyOnLoad(transform.parent.gameObject);
        }

        Singleton<ClientMain>.singleton.Awake();

    }


    // Use this for initialization
    void Start()
    {

        if (null != transform.parent)
        {
            m_transPlaneRoot = transform.parent.FindChild("Planes");

            m_transBulletRoot = transform.parent.FindChild("Bullets");

            m_transItemRoot = transform.parent.FindChild("Items");

            m_transStarRoot = transform.parent.FindChild("Stars");

        }

        // A missing root is logged as fatal but Start goes on, leaving that getter returning null.
        if (null == m_transPlaneRoot)
        {
            m_log.Fatal("null == m_transPlaneRoot");
        }

        if (null == m_transBulletRoot)
        {
            m_log.Fatal("null == m_transBulletRoot");
        }

        if (null == m_transItemRoot)
        {
            m_log.Fatal("null == m_transItemRoot");
        }

        if (null == m_transStarRoot)
        {
            m_log.Fatal("null == m_transStarRoot");
        }

        if (null != m_objUIRoot)
        {
            // The component is looked up by type name; if it is absent or not an IXUITool, null is
            // passed to UIManager.Init.
            IXUITool tool = m_objUIRoot.GetComponent("XUITool") as IXUITool;

            UIManager.singleton.Init(tool, m_objUIRoot);
        }

        Singleton<ClientMain>.singleton.Start();




    }


    // called at a fixed time step
    void FixedUpdate()
    {

        Singleton<ClientMain>.singleton.FixedUpdate();

    }

    // called before rendering
    void Update()
    {

        Singleton<ClientMain>.singleton.Update();



    }

    void LateUpdate()
    {
    }

    void OnLevelWasLoaded(int level)
    {
		Singleton<ClientMain>.singleton.OnLevelWasLoaded(level);
    }


    void OnPress(bool bPressed)
    {

        Singleton<InputManager>.singleton.OnPress(bPressed);

    }

    void OnClick()
    {

        Singleton<InputManager>.singleton.OnClick();

    }

    void OnDoubleClick()
    {

        bool bHandled = Singleton<InputManager>.singleton.OnDoubleClick();

        // Records whether InputManager handled the double click so UIManager can treat the event
        // as consumed.
        UIManager.singleton.IsEventProcessed = bHandled;

    }

    void OnDrag(Vector2 delta)
    {

        Singleton<InputManager>.singleton.OnDrag(delta);

    }

    void OnDrop(GameObject obj)
    {
        // Drops of objects without an XUIObjectBase are ignored.
        XUIObjectBase drag_object = obj.GetComponent<XUIObjectBase>();

        if (null != drag_object)
        {

            Singleton<InputManager>.singleton.OnDrop(drag_object);

        }

    }

    void OnTooltip(bool bShow)
    {

        Singleton<InputManager>.singleton.OnTooltip(bShow);

    }




    void OnApplicationQuit()
    {

        try
        {

            Singleton<ClientMain>.singleton.Exit();
            
            // The process is killed only outside the editor, after the log is closed; in the
            // editor this would close the editor itself.
            if (!Application.isEditor) { XLog.Close(); System.Diagnostics.Process.GetCurrentProcess().Kill(); }

        }
        catch (Exception e)
        {

            XLog.Log.Error(e.ToString());

        }

        // Runs even when exit throws, so the log is always closed.
        XLog.Close();
    }
}
