// Part of the stand-in for the Unity engine: Social, a stand-in for the platform sign-in service (Game Center), with one local user.
using System;
using UnityEngine.SocialPlatforms;

namespace UnityEngine.SocialPlatforms
{
    public interface IUserProfile
    {
        string userName { get; }
    }

    public interface ILocalUser : IUserProfile
    {
        void Authenticate(Action<bool> callback);
    }
}

namespace UnityEngine
{
    public static class Social
    {
        static LocalUser s_user = new LocalUser();

        public static ILocalUser localUser { get { return s_user; } }

        // There is no leaderboard screen here; the request shows up in the log.
        public static void ShowLeaderboardUI()
        {
            Debug.Log("Social: leaderboard UI requested for " + (s_user.m_authenticated ? s_user.userName : "a user who is not signed in"));
        }

        internal static void Reset()
        {
            s_user = new LocalUser();
        }

        // Signing in always succeeds, as the person logged in on this machine.
        sealed class LocalUser : ILocalUser
        {
            internal bool m_authenticated;

            public string userName { get { return m_authenticated ? Environment.UserName : ""; } }

            public void Authenticate(Action<bool> callback)
            {
                m_authenticated = true;
                if (callback != null) callback(true);
            }
        }
    }
}
