/*
 * Starts the local player's sign-in through Unity's Social API when Init is called, logs the
 * outcome in a callback, and opens the leaderboard UI; GetInstance creates the one shared instance
 * on first use.
 */
using UnityEngine;
using Utility.Export;

namespace norleTia.Platform
{
    /// <summary>
    /// Signs the local player in to the platform's leaderboard service and shows its leaderboard.
    /// </summary>
    public class GameCenterManager
    {
        private static GameCenterManager s_instance = null;
        private IXLog m_log = XLog.GetLog<GameCenterManager>();

        public static GameCenterManager GetInstance()
        {
            if (null == s_instance)
            {
                s_instance = new GameCenterManager();
            }
            return s_instance;
        }

        public void Init()
        {
            // Init only starts sign-in; the result arrives later through OnAuthenticate.
            Social.localUser.Authenticate(OnAuthenticate);
        }

        public void ShowLeaderboard()
        {
            Social.ShowLeaderboardUI();
        }

        private void OnAuthenticate(bool bSuccess)
        {
            if (bSuccess)
            {
                m_log.Debug("Game Center signed in:" + Social.localUser.userName);
            }
            else
            {
                m_log.Error("Game Center sign-in failed");
            }
        }
    }
}
