/*
 * Binds the guide dialog's widgets by name and drives its timed switch from the first tutorial
 * step to the second. Init resolves each sprite and the click button, substituting a factory-made
 * widget when a name is not found, so DlgGuide can call methods on every field without null
 * checks. AddIndexBySeconds starts a coroutine that hides the joystick prompt, waits, then pauses
 * the game and shows the control prompt before advancing m_index. DlgGuide reads m_index to pick
 * its layout and its click action.
 */
using System.Collections;
using UnityEngine;
using Client.UI.UICommon;

public class DlgGuideBehaviour :  Client.UI.UICommon.DlgBehaviourBase
{
     public override void Init()
     {
        base.Init();
        // Each lookup follows the same pattern: a missing widget is logged and replaced by a
        // factory widget, so the dialog keeps working with a placeholder.
        m_Sprite_LeftCircle = GetUIObject("Circle_Left") as Client.UI.UICommon.IXUISprite;
        if (null == m_Sprite_LeftCircle)
        {
            Debug.LogError("Circle_Left is null!");
            m_Sprite_LeftCircle = UILib.Export.WidgetFactory.CreateWidget<Client.UI.UICommon.IXUISprite>();
        }
        m_Sprite_Joy = GetUIObject("Sprite_Joy") as Client.UI.UICommon.IXUISprite;
        if (null == m_Sprite_Joy)
        {
            Debug.LogError("SpriteJoy is null!");
            m_Sprite_Joy = UILib.Export.WidgetFactory.CreateWidget<Client.UI.UICommon.IXUISprite>();
        }
        m_Sprite_RightCircle = GetUIObject("Circle_Right") as Client.UI.UICommon.IXUISprite;
        if (null == m_Sprite_RightCircle)
        {
            Debug.LogError("Circle_Right is null!");
            m_Sprite_RightCircle = UILib.Export.WidgetFactory.CreateWidget<Client.UI.UICommon.IXUISprite>();
        }
        m_Sprite_LeftWords = GetUIObject("Words_Left") as Client.UI.UICommon.IXUISprite;
        if (null == m_Sprite_LeftWords)
        {
            Debug.LogError("Words_Left is null!");
            m_Sprite_LeftWords = UILib.Export.WidgetFactory.CreateWidget<Client.UI.UICommon.IXUISprite>();
        }
        m_Sprite_RightWords = GetUIObject("Words_Right") as Client.UI.UICommon.IXUISprite;
        if (null == m_Sprite_RightWords)
        {
            Debug.LogError("Words_Right is null!");
            m_Sprite_RightWords = UILib.Export.WidgetFactory.CreateWidget<Client.UI.UICommon.IXUISprite>();
        }
        m_Sprite_Arrow = GetUIObject("Arrow") as Client.UI.UICommon.IXUISprite;
        if (null == m_Sprite_Arrow)
        {
            Debug.LogError("Arrow is null!");
            m_Sprite_Arrow = UILib.Export.WidgetFactory.CreateWidget<Client.UI.UICommon.IXUISprite>();
        }
        m_Sprite_BackGround = GetUIObject("BackGround") as Client.UI.UICommon.IXUISprite;
        if (null == m_Sprite_BackGround)
        {
            Debug.LogError("BackGround is null!");
            m_Sprite_BackGround = UILib.Export.WidgetFactory.CreateWidget<Client.UI.UICommon.IXUISprite>();
        }
        m_Button_Click = GetUIObject("Click") as Client.UI.UICommon.IXUIButton;
        if (null == m_Button_Click)
        {
            Debug.Log("Button_Click is null!");
            m_Button_Click = UILib.Export.WidgetFactory.CreateWidget<Client.UI.UICommon.IXUIButton>();
        }
     }
     public Client.UI.UICommon.IXUISprite m_Sprite_LeftCircle = null;
     public Client.UI.UICommon.IXUISprite m_Sprite_RightCircle = null;
     public Client.UI.UICommon.IXUISprite m_Sprite_LeftWords = null;
     public Client.UI.UICommon.IXUISprite m_Sprite_RightWords = null;
     public Client.UI.UICommon.IXUISprite m_Sprite_Arrow = null;
     public Client.UI.UICommon.IXUISprite m_Sprite_Joy = null;
     public Client.UI.UICommon.IXUISprite m_Sprite_BackGround = null;
     public Client.UI.UICommon.IXUIButton m_Button_Click = null;

     /// <summary>
     /// The current tutorial step is 0 for the joystick prompt and 1 for the control prompt, and
     /// only WaitTimes advances it.
     /// </summary>
     public int m_index = 0;
     public void AddIndexBySeconds(float seconds)
     {
         StartCoroutine(WaitTimes(seconds));
     }

     IEnumerator WaitTimes(float seconds)
     {
         m_Sprite_LeftCircle.SetVisible(false);
         m_Sprite_Joy.SetVisible(false);
         m_Sprite_LeftWords.SetVisible(false);
         m_Sprite_Arrow.SetVisible(false);
         // The button stays disabled for the whole wait, so another click cannot start a second
         // coroutine and advance the step twice.
         m_Button_Click.SetEnable(false);
         m_Sprite_BackGround.SetVisible(false);
         // The wait counts scaled time, which DlgGuide sets back to 1 before starting it.
         yield return new WaitForSeconds(seconds);
         Time.timeScale = 0;
         m_Sprite_BackGround.SetVisible(true);
         m_Sprite_RightCircle.SetVisible(true);
         m_Button_Click.SetEnable(true);
         m_Sprite_RightWords.SetVisible(true);
         m_Sprite_Arrow.SetVisible(true);
         // The step changes only after the control prompt is set up, so DlgGuide's Update switches
         // to the right-hand layout together with the new sprites.
         m_index++;
     }
}
