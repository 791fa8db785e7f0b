/*
 * Shows the first login screen, where the player names themselves and starts a match. Init fills
 * the name box with a random name, copies the saved mute option into the sound checkbox and logs
 * that the page was entered. Pressing Play copies the typed name into the plane role and the user
 * options, saves them and switches the game to its main state.
 */
using UnityEngine;

using Client.Common;
using Client.Data;
using Client.Plane;
using Client.UI.UICommon;
using Config;
using Common;
using Dynamic;
using norleTia;
using norleTia.Audio;
using norleTia.Platform;

namespace Client.UI
{
    public class DlgLogin : DlgBase<DlgLogin, DlgLoginBehaviour>
    {
        public override string fileName { get { return "DlgLogin"; } }
        public override uint Type { get { return (uint)EnumDlgType.Hide; } }

        public override void Init()
        {
            // The name box starts with a random name from NameConfigMgr, so Play works even if the
            // player never types.
            uiBehaviour.m_Input_Name.SetText(NameConfigMgr.singleton.GetRandomName());
            // The checkbox is set from the stored MuteSound option.
            uiBehaviour.m_Checkbox_Sound.bChecked = UserOptions.Singleton.MuteSound;
            PluginToolWrapper.singleton.LogBehaviour((int)EnumBehaviourType.P_EnterLoginPage);
        }

        public override void Reset()
        {
        }

        public override void RegisterEvent()
        {
            uiBehaviour.m_Button_Play.RegisterClickEventHandler(OnButtonPlayClick);
            uiBehaviour.m_Button_Appraise.RegisterClickEventHandler(OnButtonAppraiseClick);
            // The click handler only logs a behaviour event; the name is read from the box when
            // Play is pressed, not here.
            uiBehaviour.m_Checkbox_Sound.RegisterOnCheckEventHandler(OnCheckboxSoundCheck);
            uiBehaviour.m_Input_Name.RegisterClickEventHandler(OnInputClick);
        }

        private bool OnButtonPlayClick(IXUIObject uiObject)
        {
            AudioManager.singleton.Play(ConfigManager.singleton.MyConfigData.Music_Btn);
            // The text is used exactly as typed, with no trimming or length check in this method.
            string name = uiBehaviour.m_Input_Name.GetText();
            PlaneRole.singleton.Name = name;
            // The plane choice is reset to the default plane on every login from this screen.
            UserOptions.Singleton.PlaneId = (int)FixedValue.DefaultPlaneIDCanUsed;
            UserOptions.Singleton.UserId = name;
            // SaveUserConfig runs after PlaneId and UserId are both assigned, so it sees the new
            // values.
            UserOptions.Singleton.SaveUserConfig();
            ClientMain.singleton.ChangeGameState(EnumGameState.EGS_GAMEMAIN);

            PluginToolWrapper.singleton.LogBehaviour((int)EnumBehaviourType.P_SuccessLogin);
            return true;
        }
        private bool OnButtonAppraiseClick(IXUIObject uiObject)
        {
            PluginToolWrapper.singleton.AppraiseInStore();
            return true;
        }

        private bool OnCheckboxSoundCheck(IXUICheckBox uiCheckbox)
        {
            // The checked state goes straight to AudioManager.IsMuted; this handler does not write
            // UserOptions.
            AudioManager.singleton.IsMuted = uiCheckbox.bChecked;
            return true;
        }

        private bool OnInputClick(IXUIObject uiObject)
        {
            PluginToolWrapper.singleton.LogBehaviour((int)EnumBehaviourType.P_SetName);
            return true;
        }
    }
}
