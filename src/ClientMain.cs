/*
 * Drives client startup, the per-frame loop and shutdown for the game's manager singletons. Awake
 * sets up logging, the platform plugin and the platform config; Start initializes the resource,
 * config, data, camera, audio and other managers in order and then switches to the login state.
 * Update pumps the managers each frame, EnterScene loads a Unity scene, and Exit saves user
 * options, clears UI and resources, and unhooks the log callback.
 */
#region 命名空间
using System;
using Common;
using Config;
using Client.Data;
using Client.GameMain;
using norleTia.Audio;
using norleTia.Platform;
using UnityAssetEx.Export;
using UnityEngine;
using Utility.Export;
using Game.Data;
using Client.Act;
using Effect;
using Client.UI;
using Client.Plane;
#endregion 命名空间



/// <summary>
/// 客户端主逻辑入口
/// </summary>
public class ClientMain : Common.Singleton<ClientMain>
{
	IXLog m_log = XLog.GetLog<ClientMain>();
//------------------------------------属性部分--------------------------------mono部分

    public Client.Common.EnumGameState EGameState
    {
        get
        {
            return GameStateManager.singleton.EGameState;
        }
    }
    //--------------给外部提供的方法-----------------------//

    public void ChangeGameState(Client.Common.EnumGameState eGameState)
    {
        try
        {
            // Exceptions from the state change are logged instead of reaching the caller.
            GameStateManager.singleton.ChangeGameState(eGameState);
        }
        catch (System.Exception exp)
        {
            m_log.Fatal(exp.ToString());
        }
    }

    void OnChangeStateLoadFinish(bool bSuccess)
    {
       GameStateManager.singleton.OnChangeStateLoadFinish();
    }

	public void Awake()
	{
        //初始化XLog
        XLog.Init();
        // Routes Unity's own log messages into XLog through LogCallback; Exit removes this hook.
        Application.logMessageReceived += this.LogCallback;

        if (false == PluginToolWrapper.singleton.Init())
        {
           m_log.Error("false == PluginToolWrapper.singleton.Init()");
        }
        else
        {
            m_log.Debug("PluginToolWrapper Init Success!");
        }

        //读取平台配置文件
        PlatformConfig.singleton.Init();
    }

    public void Start()
    {
        Init();
    }

    protected void Init()
    {
        // ResourceManager is initialized first, using the LocalResourceManager component looked up
        // by name on UnityGameEntry.
        ResourceManager.singleton.Init(UnityGameEntry.Instance.GetComponent("LocalResourceManager") as IResourceManager);
        NameConfigMgr.singleton.Init();
        EffectManager.singleton.Init();
        ConfigManager.singleton.Init();
        DataManager.singleton.Init();
        CameraManager.singleton.Init();
        AudioManager.singleton.Init();
        GameCenterManager.GetInstance().Init();
        // Loading completes synchronously here, so the login state is entered during Start.
        OnLoadAllResFinished(true);
        

    }
    void OnLoadAllResFinished(bool bSuccess)
    {
        if (bSuccess)
        {
            //进入主菜单
            GameStateManager.singleton.ChangeGameState(Client.Common.EnumGameState.EGS_LOGIN);

        }
        else
        {
            m_log.Error("OnLoadAllResFinished() Error!");
        }
    }

    public void Update()
    {
        try
        {
            // All the managers share one try block, so an exception in one skips the managers
            // after it for the rest of the frame. Input is read before ActEventManager and the
            // game state are updated.
            PluginToolWrapper.singleton.Update();

            ResourceManager.singleton.Update();

            UIManager.singleton.Update();

            EffectManager.singleton.Update();

            InputManager.singleton.Update();

            ActEventManager.singleton.Update();

            GameStateManager.singleton.Update();
        }
        catch (System.Exception exp)
        {
            m_log.Fatal(exp.ToString());

        }
    }

    public void FixedUpdate()
    {
        // Only the UI manager runs on the fixed timestep.
        UIManager.singleton.FixedUpdate();
    }

    public void EnterScene(string strSceneName)
    {
        m_log.Debug("EnterScene:"+ strSceneName);
        loadScene(strSceneName);
    }
    void loadScene(string strSceneName)
    {
        Application.LoadLevel(strSceneName);
    }
    public void OnLevelWasLoaded(int level)
    {
        //清理内存
        Resources.UnloadUnusedAssets();
        System.GC.Collect();

        m_log.Debug("OnLevelWasLoaded:" + Application.loadedLevelName);
        if ("Login" == Application.loadedLevelName)
        {

        }
        else if ("Demo_1" == Application.loadedLevelName)
        {
        
        }
    }
    
    public void OnLoginOut()
    {
      

    }
    //--------------给外部提供的方法-----------------------//
    public void Exit()
    {
        //保存配置
        norleTia.UserOptions.Singleton.SaveUserConfig();

        //清除UI资源
        UIManager.singleton.Clear();

        //清除游戏资源
        ResourceManager.singleton.Clear();

        // Unhooked last, so messages logged while clearing still reach XLog.
        Application.logMessageReceived -= this.LogCallback;
    }

    private void LogCallback(string condition, string stackTrace, LogType type)
    {
        // Asserts, warnings and errors go to Error, plain logs go to Debug and exceptions go to
        // Fatal; each message carries the type, the text and the stack trace.
        switch(type)
        {
            case LogType.Assert:
                {
                    m_log.Error("[" + type.ToString() + "]" + condition + " " + stackTrace);
                }
                break;
            case LogType.Log:
                {
                    m_log.Debug("[" + type.ToString() + "]" + condition + " " + stackTrace);                           
                }
                break;
                case LogType.Warning:
                {
                    m_log.Error("[" + type.ToString() + "]" + condition + " " + stackTrace);
                }
                break;
                case LogType.Exception :
                {
                    m_log.Fatal("[" + type.ToString() + "]" + condition + " " + stackTrace);
                }
                break;
               case LogType.Error:
               {
                    m_log.Error("[" + type.ToString() + "]" + condition + " " + stackTrace);
                }
                break;
        }
    }
  
    void OnApplicationIsNotInEnginshDirCallBack(bool Result)
    {
        // Quits whatever Result holds.
        Application.Quit();//程序退出
    }
}
