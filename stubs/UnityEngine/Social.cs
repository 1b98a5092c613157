// Stand-in for UnityEngine.Social and the UnityEngine.SocialPlatforms interfaces: Social forwards to Social.Active, which the game (or the host) sets; until then an offline platform whose user is not signed in answers.
using System;
using UnityEngine.SocialPlatforms;

namespace UnityEngine.SocialPlatforms
{
    public enum UserState { Online, OnlineAndAway, OnlineAndBusy, Offline, Playing }

    public interface IUserProfile
    {
        string userName { get; }
        string id { get; }
        bool isFriend { get; }
        UserState state { get; }
        Texture2D image { get; }
    }

    public interface ILocalUser : IUserProfile
    {
        void Authenticate(Action<bool> callback);
        void LoadFriends(Action<bool> callback);
        IUserProfile[] friends { get; }
        bool authenticated { get; }
        bool underage { get; }
    }

    public interface IAchievement
    {
        void ReportProgress(Action<bool> callback);
        string id { get; set; }
        double percentCompleted { get; set; }
        bool completed { get; }
        bool hidden { get; }
        DateTime lastReportedDate { get; }
    }

    public interface IAchievementDescription
    {
        string id { get; set; }
        string title { get; }
        Texture2D image { get; }
        string achievedDescription { get; }
        string unachievedDescription { get; }
        bool hidden { get; }
        int points { get; }
    }

    /// <summary>
    /// Both are declared empty; Unity's IScore and ILeaderboard carry members such as the
    /// leaderboard id and the score value.
    /// </summary>
    public interface IScore { }
    public interface ILeaderboard { }

    public interface ISocialPlatform
    {
        ILocalUser localUser { get; }
        void LoadUsers(string[] userIDs, Action<IUserProfile[]> callback);
        void ReportProgress(string achievementID, double progress, Action<bool> callback);
        void LoadAchievementDescriptions(Action<IAchievementDescription[]> callback);
        void LoadAchievements(Action<IAchievement[]> callback);
        IAchievement CreateAchievement();
        void ReportScore(long score, string board, Action<bool> callback);
        void LoadScores(string leaderboardID, Action<IScore[]> callback);
        ILeaderboard CreateLeaderboard();
        void ShowAchievementsUI();
        void ShowLeaderboardUI();
        void Authenticate(ILocalUser user, Action<bool> callback);
        void LoadFriends(ILocalUser user, Action<bool> callback);
        void LoadScores(ILeaderboard board, Action<bool> callback);
        bool GetLoading(ILeaderboard board);
    }

    class OfflinePlatform : ISocialPlatform
    {
        class User : ILocalUser
        {
            public string userName => "Player";
            public string id => "0";
            public bool isFriend => false;
            public UserState state => UserState.Offline;
            public Texture2D image => null;
            public IUserProfile[] friends => new IUserProfile[0];
            public bool authenticated => false;
            public bool underage => false;
            public void Authenticate(Action<bool> callback) => callback?.Invoke(false);
            public void LoadFriends(Action<bool> callback) => callback?.Invoke(false);
        }

        public ILocalUser localUser { get; } = new User();
        public void LoadUsers(string[] userIDs, Action<IUserProfile[]> callback) => callback?.Invoke(new IUserProfile[0]);
        public void ReportProgress(string achievementID, double progress, Action<bool> callback) => callback?.Invoke(false);
        public void LoadAchievementDescriptions(Action<IAchievementDescription[]> callback) => callback?.Invoke(new IAchievementDescription[0]);
        public void LoadAchievements(Action<IAchievement[]> callback) => callback?.Invoke(new IAchievement[0]);
        /// <summary>
        /// Gives null, as CreateLeaderboard does below; Unity's built-in local platform returns new
        /// achievement and leaderboard objects.
        /// </summary>
        public IAchievement CreateAchievement() => null;
        public void ReportScore(long score, string board, Action<bool> callback) => callback?.Invoke(false);
        public void LoadScores(string leaderboardID, Action<IScore[]> callback) => callback?.Invoke(new IScore[0]);
        public ILeaderboard CreateLeaderboard() => null;
        public void ShowAchievementsUI() { }
        public void ShowLeaderboardUI() { }
        public void Authenticate(ILocalUser user, Action<bool> callback) => callback?.Invoke(false);
        public void LoadFriends(ILocalUser user, Action<bool> callback) => callback?.Invoke(false);
        public void LoadScores(ILeaderboard board, Action<bool> callback) => callback?.Invoke(false);
        public bool GetLoading(ILeaderboard board) => false;
    }
}

namespace UnityEngine
{
    public static class Social
    {
        static ISocialPlatform _active;
        public static ISocialPlatform Active { get => _active ??= new OfflinePlatform(); set => _active = value; }
        public static ILocalUser localUser => Active.localUser;
        public static void ReportProgress(string achievementID, double progress, Action<bool> callback) => Active.ReportProgress(achievementID, progress, callback);
        public static void LoadAchievements(Action<IAchievement[]> callback) => Active.LoadAchievements(callback);
        public static void ShowAchievementsUI() => Active.ShowAchievementsUI();
    }
}
