// Stand-in for the game's web server: the in-memory state (users, tokens, SMS codes, ad visits).
using System.Security.Cryptography;

namespace GameServer
{
    /// <summary>One account.</summary>
    public sealed class User
    {
        public int Id;
        public string UserName = "";
        public string Phone = "";
        public string Password;
        public string HeadUrl = "";
        public string Openid = "";
        public int Gold;
        /// <summary>The withdrawable balance in fen (1/100 yuan).</summary>
        public int MoneyFen;
        public int CheckPoint = 1;
        public string InviteCode = "";
        public string InviteCodeFriend = "";
        public int InviteCount;
        public bool Certified;
        public string RealName;
        public string IdCard;

        public HashSet<DateTime> SignedDays = new();

        // Daily task progress, reset when the day changes.
        public DateTime TaskDay;
        public int ThreeStarWins;
        public int VideosWatched;
        public HashSet<int> TakenTasks = new();
        public bool InviteRewardTaken;

        /// <summary>Gold of the last first claim of a won level, payable once more after a video.</summary>
        public int PendingDoubleGold;
        public int ExtraTimeVideos;

        public List<Withdrawal> Withdrawals = new();
    }

    public sealed record AdVisit(string UserId, string AppId, string SkdId, string AdvertiseId, string AdvisitType, DateTime At);

    public sealed class Withdrawal
    {
        public DateTime Date;
        public string State;
        public int MoneyFen;
    }

    public sealed class GameState
    {
        public const string HeadBase = "http://api.game.example:81/llk/head/";
        private const string CodeChars = "ABCDEFGHJKLMNPQRSTUVWXYZ23456789";

        public readonly Dictionary<int, User> Users = new();
        public readonly Dictionary<string, int> Tokens = new();
        /// <summary>Phone -> the last code sent to it.</summary>
        public readonly Dictionary<string, string> SmsCodes = new();
        public readonly List<AdVisit> AdVisits = new();
        private int nextUserId = 1;

        public User NewUser()
        {
            var u = new User { Id = nextUserId++ };
            u.UserName = "玩家" + u.Id;
            do
            {
                u.InviteCode = new string(Enumerable.Range(0, 6).Select(_ => CodeChars[RandomNumberGenerator.GetInt32(CodeChars.Length)]).ToArray());
            } while (UserOfInviteCode(u.InviteCode) != null);
            Users[u.Id] = u;
            return u;
        }

        public void GiveHead(User u)
        {
            if (u.HeadUrl == "") u.HeadUrl = HeadBase + u.Id + ".png";
        }

        public string NewToken(User u)
        {
            string token = Convert.ToHexString(RandomNumberGenerator.GetBytes(16)).ToLowerInvariant();
            Tokens[token] = u.Id;
            return token;
        }

        public void DropTokens(User u)
        {
            foreach (var t in Tokens.Where(p => p.Value == u.Id).Select(p => p.Key).ToList()) Tokens.Remove(t);
        }

        public User UserOfToken(string token) =>
            !string.IsNullOrEmpty(token) && Tokens.TryGetValue(token, out int id) ? Users[id] : null;

        public User UserOfPhone(string phone) => Users.Values.FirstOrDefault(u => phone != "" && u.Phone == phone);

        public User UserOfOpenid(string openid) => Users.Values.FirstOrDefault(u => openid != "" && u.Openid == openid);

        public User UserOfInviteCode(string code) =>
            Users.Values.FirstOrDefault(u => code != "" && string.Equals(u.InviteCode, code, StringComparison.OrdinalIgnoreCase));

        /// <summary>Issues a 6-digit code for the phone and "sends" it: prints it on stdout.</summary>
        public string IssueCode(string phone)
        {
            string code = RandomNumberGenerator.GetInt32(100000, 1000000).ToString();
            SmsCodes[phone] = code;
            Console.WriteLine($"SMS {phone} {code}");
            return code;
        }

        public bool CodeMatches(string phone, string code) =>
            !string.IsNullOrEmpty(phone) && SmsCodes.TryGetValue(phone, out var c) && c == code;

        /// <summary>A code is used up once it has served.</summary>
        public void UseCode(string phone) => SmsCodes.Remove(phone);

        /// <summary>Pays gold; the balance grows by 1 fen (0.01 yuan) per gold.</summary>
        public static void Pay(User u, int gold)
        {
            u.Gold += gold;
            u.MoneyFen += gold;
        }

        /// <summary>Starts a new day of task progress when the date has changed.</summary>
        public static void SyncTaskDay(User u)
        {
            if (u.TaskDay == DateTime.Today) return;
            u.TaskDay = DateTime.Today;
            u.ThreeStarWins = 0;
            u.VideosWatched = 0;
            u.TakenTasks.Clear();
        }
    }
}
