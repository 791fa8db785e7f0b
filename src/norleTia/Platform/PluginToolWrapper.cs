using Client.Plane;
using Client.UI;
using Common;
using Game.Data;
using GameAnalyticsSDK;
using UnityPlugin.Export;
using Utility.Export;

namespace norleTia.Platform
{
    /// <summary>
    /// Behaviour ids sent to analytics from the login page.
    /// </summary>
    public enum EnumBehaviourType
    {
        P_EnterLoginPage = 1,
        P_SetName = 2,
        P_SuccessLogin = 3,
    }

    /// <summary>
    /// Behaviour ids of the controls the player touches.
    /// </summary>
    public enum ExEyeTrackBehaviourIndex
    {
        BUTTON_JOYSTICK = 101,
    }

    /// <summary>
    /// The game's side of the native plugin bridge: ads, analytics, Facebook, store rating, share
    /// and file access go through it, and Update hands on what the bridge reports back.
    /// </summary>
    public class PluginToolWrapper : Singleton<PluginToolWrapper>
    {
        private IXLog m_log = XLog.GetLog<PluginToolWrapper>();

        public bool Init()
        {
            return PluginTool.Singleton.Init();
        }

        /// <summary>
        /// A rewarded ad watched to the end revives the player with its score; an invite unlocks
        /// the share planes and refreshes the plane picker that is showing.
        /// </summary>
        public void Update()
        {
            EnumPluginEventType eEvent;
            while (PluginTool.Singleton.PopEvent(out eEvent))
            {
                m_log.Debug("plugin event:" + eEvent);
                switch (eEvent)
                {
                    case EnumPluginEventType.EventRewardedAdWatched:
                        PlaneRole.singleton.Reborn(true);
                        break;
                    case EnumPluginEventType.EventFBInvited:
                        UserOptions.Singleton.HasInvitedByFB = true;
                        if (DlgLoginSecond.singleton.IsVisible())
                        {
                            DlgLoginSecond.singleton.Refresh();
                        }
                        if (DlgGameOver.singleton.IsVisible())
                        {
                            DlgGameOver.singleton.Refresh();
                        }
                        break;
                }
            }
        }

        public void LogBehaviour(int nBehaviourId)
        {
            PluginTool.Singleton.LogEvent(PlatformConfig.singleton.GameId, nBehaviourId.ToString());
        }

        public void LogBehaviour(GABehaviour eBehaviour)
        {
            PluginTool.Singleton.LogEvent(PlatformConfig.singleton.GameId, eBehaviour.ToString());
        }

        public bool FileExist(string strPath)
        {
            return PluginTool.Singleton.FileExist(strPath);
        }

        public byte[] OpenFile(string strPath)
        {
            return PluginTool.Singleton.OpenFile(strPath);
        }

        public void AppraiseInStore()
        {
            PluginTool.Singleton.OpenStoreRating(PlatformConfig.singleton.AppleAppId);
        }

        public void AppraiseFaceBook()
        {
            PluginTool.Singleton.OpenFacebookLike();
        }

        public void ShowFaceBookInvite()
        {
            PluginTool.Singleton.ShowFacebookInvite();
        }

        public void ShowSharePlatformList()
        {
            PluginTool.Singleton.ShowShareList();
        }

        public bool IsIncentInterstitialReady()
        {
            return PluginTool.Singleton.IsRewardedAdReady();
        }

        public void ShowRewardedInterstitial()
        {
            PluginTool.Singleton.ShowRewardedAd();
        }

        public bool HasPreloadedInterstitial()
        {
            return PluginTool.Singleton.HasInterstitial();
        }

        public void PreloadInterstitial()
        {
            PluginTool.Singleton.PreloadInterstitial();
        }

        public void ShowInterstitial()
        {
            PluginTool.Singleton.ShowInterstitial();
        }

        public bool IsCrossAdPageReady()
        {
            return PluginTool.Singleton.IsCrossAdReady();
        }

        public void ShowCrossAdPage()
        {
            PluginTool.Singleton.ShowCrossAd();
        }
    }
}
