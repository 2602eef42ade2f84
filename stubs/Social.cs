// Stand-in for Unity's Social API (the Google Play Games / Game Center sign-in and leaderboards):
// no player is signed in here, so a leaderboard loads no scores and answers false.
using System;
using UnityEngine.SocialPlatforms;

namespace UnityEngine
{
    public static class Social
    {
        public static ILeaderboard CreateLeaderboard()
        {
            return new Leaderboard();
        }
    }
}

namespace UnityEngine.SocialPlatforms
{
    public enum TimeScope
    {
        Today
    }

    public interface IScore
    {
        string formattedValue { get; }
    }

    public interface ILeaderboard
    {
        string id { get; set; }
        TimeScope timeScope { get; set; }
        IScore[] scores { get; }
        void LoadScores(Action<bool> callback);
    }

    class Leaderboard : ILeaderboard
    {
        public string id { get; set; }
        public TimeScope timeScope { get; set; }
        public IScore[] scores { get; } = new IScore[0];

        public void LoadScores(Action<bool> callback)
        {
            Console.WriteLine("Social: no player signed in; leaderboard " + id + " (" + timeScope + ") loads no scores");
            callback(false);
        }
    }
}
