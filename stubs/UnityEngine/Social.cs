// Stand-in for Unity's Social API over Game Center, a sign-in service: the local user signs in at
// once and the stand-in holds no scores.
using System;
using UnityEngine.SocialPlatforms;

namespace UnityEngine.SocialPlatforms
{
    public interface IScore
    {
    }

    public interface ILocalUser
    {
        void Authenticate(Action<bool> callback);
    }
}

namespace UnityEngine
{
    public static class Social
    {
        class LocalUser : ILocalUser
        {
            public void Authenticate(Action<bool> callback)
            {
                callback(true);
            }
        }

        public static ILocalUser localUser
        {
            get { return new LocalUser(); }
        }

        public static void LoadScores(string leaderboardID, Action<IScore[]> callback)
        {
            callback(new IScore[0]);
        }

        public static void ShowLeaderboardUI()
        {
            Debug.Log("Game Center leaderboards shown");
        }
    }
}
