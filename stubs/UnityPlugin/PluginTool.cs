// Stand-in for the native plugin bridge and the ad, analytics, Facebook, store and share services
// behind it. It logs each request; a rewarded ad is always ready and, when shown, reports back that
// it was watched; an interstitial is ready once preloaded; an invite reports back that it was sent;
// file access reads the file.
using System.Collections.Generic;
using System.IO;
using UnityEngine;

namespace UnityPlugin.Export
{
    public enum EnumPluginEventType
    {
        EventFBInvited,
        EventRewardedAdWatched,
    }

    public class PluginTool
    {
        private static PluginTool s_instance = new PluginTool();
        private Queue<EnumPluginEventType> m_queueEvent = new Queue<EnumPluginEventType>();
        private bool m_bInterstitialLoaded = false;

        public static PluginTool Singleton
        {
            get { return s_instance; }
        }

        public bool Init()
        {
            m_queueEvent.Clear();
            m_bInterstitialLoaded = false;
            Log("Init");
            return true;
        }

        public void PushEvent(EnumPluginEventType eEvent)
        {
            m_queueEvent.Enqueue(eEvent);
        }

        public bool PopEvent(out EnumPluginEventType eEvent)
        {
            eEvent = default(EnumPluginEventType);
            if (0 == m_queueEvent.Count)
            {
                return false;
            }
            eEvent = m_queueEvent.Dequeue();
            return true;
        }

        public void LogEvent(string strGameId, string strEvent)
        {
            Log(string.Format("analytics game={0} event={1}", strGameId, strEvent));
        }

        public bool FileExist(string strPath)
        {
            return File.Exists(strPath);
        }

        public byte[] OpenFile(string strPath)
        {
            return File.Exists(strPath) ? File.ReadAllBytes(strPath) : null;
        }

        public void OpenStoreRating(string strAppId)
        {
            Log("store rating app=" + strAppId);
        }

        public void OpenFacebookLike()
        {
            Log("facebook like");
        }

        public void ShowFacebookInvite()
        {
            Log("facebook invite");
            PushEvent(EnumPluginEventType.EventFBInvited);
        }

        public void ShowShareList()
        {
            Log("share list");
        }

        public bool IsRewardedAdReady()
        {
            return true;
        }

        public void ShowRewardedAd()
        {
            Log("rewarded ad shown");
            PushEvent(EnumPluginEventType.EventRewardedAdWatched);
        }

        public bool HasInterstitial()
        {
            return m_bInterstitialLoaded;
        }

        public void PreloadInterstitial()
        {
            Log("interstitial preloaded");
            m_bInterstitialLoaded = true;
        }

        public void ShowInterstitial()
        {
            Log("interstitial shown");
            m_bInterstitialLoaded = false;
        }

        public bool IsCrossAdReady()
        {
            return true;
        }

        public void ShowCrossAd()
        {
            Log("cross ad page shown");
        }

        private void Log(string strMsg)
        {
            Debug.Log("[PluginTool] " + strMsg);
        }
    }
}
