/*
 * Shows a top-layer revive dialog with a three-second countdown bar. SetVisible(true) records the
 * unscaled start time, and each Update compares the elapsed time with it. When the time runs out
 * or Close is pressed, GameOver hides this dialog and shows DlgGameOver. Pressing Play starts a
 * rewarded interstitial and simply hides the dialog.
 */
using UnityEngine;

using Client.UI;
using Client.UI.UICommon;
using Common;
using norleTia;
using norleTia.Audio;
using norleTia.Platform;
using Config;

namespace Client.UI
{
    public class DlgRevive : DlgBase<DlgRevive, DlgReviveBehaviour>
    {
        public override string fileName { get { return "DlgRevive"; } }
        public override int layer { get { return (int)EnumDlgLayer.Toplayer; } }

        /// <summary>
        /// Unscaled start time of the current countdown, reset each time the dialog becomes
        /// visible.
        /// </summary>
        private float m_fTimeStart = 0f;

        public override void Init()
        {
        }

        public override void Reset()
        {
        }

        public override void RegisterEvent()
        {
            uiBehaviour.m_Sprite_Play.RegisterClickEventHandler(OnSpritePlayClick);
            uiBehaviour.m_Button_Close.RegisterClickEventHandler(OnButtonCloseClick);
        }

        public override void SetVisible(bool bIsVisible)
        {
            base.SetVisible(bIsVisible);

            if (bIsVisible)
            {
                // Unscaled time ignores Time.timeScale, so the countdown runs even while game time
                // is slowed or paused.
                m_fTimeStart = Time.unscaledTime;
            }
        }

        private bool OnSpritePlayClick(IXUIObject uiObject)
        {
            AudioManager.singleton.Play(ConfigManager.singleton.MyConfigData.Music_Btn);

            PluginToolWrapper.singleton.ShowRewardedInterstitial();
            // Hiding here stops the countdown from reaching GameOver while the interstitial is up.
            SetVisible(false);

            return true;
        }
        private bool OnButtonCloseClick(IXUIObject uiObject)
        {
            // 游戏结束
            GameOver();

            return true;
        }

        public override void Update()
        {
            base.Update();
            float fTimeCount = 3f;
            float fTimeCur = Time.unscaledTime - m_fTimeStart;
            if (fTimeCur > fTimeCount)
            {
                GameOver();
            }
            else
            {
                // The bar shows the fraction left. Example: 0.75 s elapsed gives (3 - 0.75) / 3 =
                // 0.75.
                float fPercent = (fTimeCount - fTimeCur) / fTimeCount;
                uiBehaviour.m_ProgressBar_Time.value = fPercent;
            }
        }

        private void GameOver()
        {
            SetVisible(false);

            DlgGameOver.singleton.SetVisible(true);
        }
    }
}
