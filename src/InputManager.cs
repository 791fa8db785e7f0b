using System;
using Common;
using Client.GameMain;
using Client.Data;
using Client.UI;
using norleTia.Platform;
using UnityEngine;
using Client.Plane;
using Effect;

/// <summary>
/// 输入管理器
/// </summary>
public class InputManager : Singleton<InputManager>
{
    /// <summary>
    /// Each mask sets one bit per layer name. An unknown name gives layer -1, and 1 &lt;&lt; -1
    /// becomes int.MinValue, a bogus bit.
    /// </summary>
    int m_LayerMaskForPlayer = (1 << LayerMask.NameToLayer("Player")) | (1 << LayerMask.NameToLayer("Highlight"));
    int m_LayerMaskForMap = 1 << LayerMask.NameToLayer("HexagonMap");
    int m_LayerMaskForMapNodeBuilding = 1 << LayerMask.NameToLayer("MapNodeBuilding");
    Utility.Export.IXLog m_log = XLog.GetLog<InputManager>();
    public InputManager()
    {
        
    }

    // Use this for initialization
    public void Update()
    {
        try
        {
            OnUpdate();
        }
        catch (Exception exp)
        {
            m_log.Fatal(exp.ToString());
        }
    }

    void OnUpdate()
    {
        // GetKey stays true on every frame Space is held, so Shot is called every frame.
        // GetKeyDown below fires only on the press frame.
        if(Input.GetKey(KeyCode.Space))
        {
            Client.Plane.PlaneRole.singleton.Shot();
        }
        // Else-if chain: at most one of F1, F2, F3 and J is handled per frame, checked in that
        // order.
        if (Input.GetKeyDown(KeyCode.F1))
        {
        }
        else if (Input.GetKeyDown(KeyCode.F2))
        {
        }
        else if (Input.GetKeyDown(KeyCode.F3))
        {
            
        }
        else if (Input.GetKeyDown(KeyCode.J))
        {
            // The player's plane is passed as both source and target of the double-kill effect.
            EffectManager.singleton.PlayEffect((int)EKillShowType.eKillShowType_DoubleKill, PlaneRole.singleton.PlaneBase, PlaneRole.singleton.PlaneBase);
        }
        // Mouse handling runs only on Windows platforms.
        if (UnityEngine.Application.platform == UnityEngine.RuntimePlatform.WindowsEditor ||
            UnityEngine.Application.platform == UnityEngine.RuntimePlatform.WindowsPlayer ||
            UnityEngine.Application.platform == UnityEngine.RuntimePlatform.WindowsWebPlayer)
        {
            OnUpdateMouse();
        }
    }

    /// <summary>
    /// 在U3D官方插件里，模拟触点跟随鼠标的具体处理入口在这里(模拟状态)
    /// </summary>
    void OnUpdateMouse()
    {
        // Requires a main camera and the EGS_GAMEMAIN state; otherwise mouse input is ignored.
        if (null == Camera.main || ClientMain.singleton.EGameState!= Client.Common.EnumGameState.EGS_GAMEMAIN) return;
        if (!UIManager.singleton.IsAnyTouchInUI)
        {
        }
    }

    /// <summary>
    /// Called when a touch happens, passing 'true' when the touch begin and 'false' when the touch ends.
    /// Single-touch only.
    /// </summary>
    /// <param name="bPressed"></param>
    public void OnPress(bool bPressed)
    {
        // A missing current touch is only logged; nothing else happens.
        Client.UI.UICommon.IMouseOrTouch mouseOrTouch = UIManager.singleton.CurrentTouch;
        if (null == mouseOrTouch)
        {
            m_log.Error("null == mouseOrTouch");
        }
       
    }

    /// <summary>
    /// Called when the touch is dropped on top of some collider.
    /// Single-touch only. Triggered BEFORE the drop event.
    /// </summary>
    public void OnClick()
    {
        Client.UI.UICommon.IMouseOrTouch mouseOrTouch = UIManager.singleton.CurrentTouch;
        if (null == mouseOrTouch)
        {
            m_log.Error("null == mouseOrTouch");
        }                      
    }

    /// <summary>
    /// Called on double-click.
    /// </summary>
    public bool OnDoubleClick()
    {
        return false;
    }

    /// <summary>
    /// Called on mouse hover (even when the mouse is not pressed).
    /// Single-touch only.
    /// </summary>
    void OnHover()
    {
       
    }

    /// <summary>
    /// Called on each drag event, always with the drag delta.
    /// Single-touch only.
    /// </summary>
    public bool OnDrag(Vector2 delta)
    {   
        return true;
    }

    /// <summary>
    /// Called when drag / drop operation completes.
    /// Single-touch only. The game object must contain a collider for the events to be received.
    /// </summary>
    public void OnDrop(XUIObjectBase uiObject)
    {
        if (UIManager.singleton.CurrentTouchID == -2)
        {
            
        }
    }

    /// <summary>
    /// Mousewheel and trackpad scroll events.
    /// </summary>
    public void OnScroll(float fScroll)
    {        
        
    }

    /// <summary>
    /// Inserts a character into the input's text at the last known mouse position.
    /// </summary>
    void OnInput(string input)
    {
       
    }
    /// <summary>
    /// Called when the mouse hovers over the game object.
    /// </summary>
    public void OnTooltip(bool bShow)
    {
        // Only hiding is handled, with a null target. A show request does nothing here.
        if (!bShow)
        {
            UIManager.singleton.ShowTooltip(null, false);
        }
    }
}
