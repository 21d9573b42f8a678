// Stand-in for the game's web server: the handler of every path of SERVER-API.md.
namespace GameServer
{
    public sealed class Api
    {
        private const string NotSignedIn = "登录已失效，请重新登录";
        private static readonly DateTime Epoch8 = new(1970, 1, 1, 8, 0, 0);

        private sealed record TaskRule(int Id, string Prompt, int RewardGold, int Type, int Number, Func<User, int> Progress);

        /// <summary>The daily tasks; type 4 is the watch-a-video task.</summary>
        private static readonly TaskRule[] Tasks =
        {
            new(1001, "关卡3星1次 (限新关卡)", 20, 1, 1, u => u.ThreeStarWins),
            new(1003, "关卡3星3次 (限新关卡)", 50, 1, 3, u => u.ThreeStarWins),
            new(1005, "关卡3星5次 (限新关卡)", 100, 1, 5, u => u.ThreeStarWins),
            new(2001, "观看视频5次", 50, 4, 5, u => u.VideosWatched),
        };

        /// <summary>The fill-in-an-invite-code task, paid through BeFriendCodeReward.</summary>
        private static readonly TaskRule InviteTask = new(3001, "填写好友邀请码", 100, 3, 1, u => u.InviteCodeFriend == "" ? 0 : 1);

        private sealed record Tier(int Id, int MoneyFen, int MinCheckPoint, bool NeedsCertified);

        /// <summary>Withdrawal tiers; every tier needs a bound phone.</summary>
        private static readonly Tier[] Tiers =
        {
            new(1, 30, 0, false),
            new(2, 100, 0, true),
            new(3, 500, 10, true),
            new(4, 1000, 20, true),
            new(5, 2000, 30, true),
        };

        private readonly GameState s;
        private readonly Dictionary<int, byte[]> heads = new();

        public Api(GameState state) => s = state;

        public (string, Func<Req, Reply>)[] Routes() => new (string, Func<Req, Reply>)[]
        {
            ("/User/Registered", Registered),
            ("/User/Login", Login),
            ("/User/GetVerificationCode", GetVerificationCode),
            ("/User/WxLogin", WxLogin),
            ("/User/RefreshToken", RefreshToken),
            ("/User/GetUserInfo", GetUserInfo),
            ("/User/LoginOut", LoginOut),
            ("/User/SignBillDayWeekDays", SignBillDayWeekDays),
            ("/User/SignBill", SignBill),
            ("/User/GetDailyTaskRuleList", GetDailyTaskRuleList),
            ("/User/CustomsDailyTaskReward", CustomsDailyTaskReward),
            ("/User/SeeAds", SeeAds),
            ("/User/UpdInviteCodeFriend", UpdInviteCodeFriend),
            ("/User/BeFriendCodeReward", BeFriendCodeReward),
            ("/User/CustomsClearanceReward", CustomsClearanceReward),
            ("/User/ViewAdsClearance", ViewAdsClearance),
            ("/User/UpdPhone", UpdPhone),
            ("/User/UpdPassword", UpdPassword),
            ("/User/UpdUserAttes", UpdUserAttes),
            ("/User/UpdOpenid", UpdOpenid),
            ("/User/GetWithdrawalRules", GetWithdrawalRules),
            ("/User/UserWithdrawCheck", UserWithdrawCheck),
            ("/User/UserWithdraw", UserWithdraw),
            ("/User/GetUserWithdraw", GetUserWithdraw),
            ("/h5/Advisit/add", AdvisitAdd),
        };

        private User Me(Req r) => s.UserOfToken(r.Token);

        private object SignedIn(User u) => new { id = u.Id, token = s.NewToken(u) };

        // ---- accounts ----

        private Reply Registered(Req r)
        {
            string phone = r.Body("phone") ?? "", password = r.Body("password") ?? "";
            string code = r.Body("verificationCode") ?? "", invite = r.Body("inviteCodeFriend") ?? "";
            if (phone == "" || password == "") return Reply.Fail("手机号和密码不能为空");
            if (s.UserOfPhone(phone) != null) return Reply.Fail("该手机号已注册");
            if (!s.CodeMatches(phone, code)) return Reply.Fail("验证码错误");
            User friend = invite == "" ? null : s.UserOfInviteCode(invite);
            if (invite != "" && friend == null) return Reply.Fail("邀请码不存在");
            s.UseCode(phone);
            var u = s.NewUser();
            u.Phone = phone;
            u.Password = password;
            if (friend != null)
            {
                u.InviteCodeFriend = friend.InviteCode;
                friend.InviteCount++;
            }
            return Reply.Ok(SignedIn(u));
        }

        private Reply Login(Req r)
        {
            string phone = r.Body("phone") ?? "";
            var u = s.UserOfPhone(phone);
            if (u == null) return Reply.Fail("该手机号未注册");
            string password = r.Body("password");
            if (password != null)
            {
                if (u.Password == null || u.Password != password) return Reply.Fail("密码错误");
            }
            else
            {
                if (!s.CodeMatches(phone, r.Body("verificationCode") ?? "")) return Reply.Fail("验证码错误");
                s.UseCode(phone);
            }
            return Reply.Ok(SignedIn(u));
        }

        private Reply GetVerificationCode(Req r)
        {
            string phone = r.Query("phone");
            if (phone == "") return Reply.Fail("手机号不能为空");
            s.IssueCode(phone);
            return Reply.Ok();
        }

        /// <summary>A WeChat auth code is `wx.&lt;account&gt;.&lt;nonce&gt;`; the openid depends on the account only.</summary>
        private static string OpenidOf(string code)
        {
            // WeChat's real login exchanges the code with WeChat's servers for an openid. This
            // stub contacts no one and builds the openid from the code's text alone.
            if (code == null || !code.StartsWith("wx.")) return null;
            int last = code.LastIndexOf('.');
            string account = last > 3 ? code[3..last] : "";
            return account == "" ? null : "openid-" + account;
        }

        private Reply WxLogin(Req r)
        {
            string code = r.Query("code");
            string openid = OpenidOf(code == "" ? r.Body("code") : code);
            if (openid == null) return Reply.Fail("微信授权失败");
            var u = s.UserOfOpenid(openid);
            if (u == null)
            {
                u = s.NewUser();
                u.UserName = "微信用户" + u.Id;
                u.Openid = openid;
                s.GiveHead(u);
            }
            return Reply.Ok(SignedIn(u));
        }

        private Reply UpdOpenid(Req r)
        {
            var u = Me(r);
            if (u == null) return Reply.Fail(NotSignedIn);
            string openid = OpenidOf(r.Query("code"));
            if (openid == null) return Reply.Fail("微信授权失败");
            var owner = s.UserOfOpenid(openid);
            if (owner != null && owner != u) return Reply.Fail("该微信已绑定其他账号");
            u.Openid = openid;
            s.GiveHead(u);
            return Reply.Ok();
        }

        private Reply RefreshToken(Req r)
        {
            var u = Me(r);
            if (u == null) return Reply.Fail(NotSignedIn);
            s.Tokens.Remove(r.Token);
            return Reply.Ok(new { token = s.NewToken(u) });
        }

        private Reply LoginOut(Req r)
        {
            s.Tokens.Remove(r.Token);
            return Reply.Ok();
        }

        private Reply GetUserInfo(Req r)
        {
            var me = Me(r);
            if (me == null) return Reply.Fail(NotSignedIn);
            int id = r.QueryInt("id") ?? 0;
            var u = id == 0 ? me : s.Users.GetValueOrDefault(id);
            if (u == null) return Reply.Ok();
            return Reply.Ok(new
            {
                id = u.Id,
                userName = u.UserName,
                phone = u.Phone,
                headUrl = u.HeadUrl,
                gold = u.Gold,
                money = u.MoneyFen / 100.0,
                checkPoint = u.CheckPoint,
                openid = u.Openid,
                inviteCode = u.InviteCode,
                inviteCodeFriend = u.InviteCodeFriend,
                inviteCount = u.InviteCount,
                certification = u.Certified,
                isOpenShare = true,
                isOpenWithdraw = true,
            });
        }

        private Reply UpdPhone(Req r)
        {
            var u = Me(r);
            if (u == null) return Reply.Fail(NotSignedIn);
            string phone = r.Query("phone");
            if (phone == "") return Reply.Fail("手机号不能为空");
            var owner = s.UserOfPhone(phone);
            if (owner != null && owner != u) return Reply.Fail("该手机号已被绑定");
            if (!s.CodeMatches(phone, r.Query("code"))) return Reply.Fail("验证码错误");
            s.UseCode(phone);
            u.Phone = phone;
            return Reply.Ok();
        }

        private Reply UpdPassword(Req r)
        {
            var u = Me(r);
            if (u == null) return Reply.Fail(NotSignedIn);
            string password = r.Body("password") ?? "";
            if (password == "") return Reply.Fail("新密码不能为空");
            if (u.Phone == "") return Reply.Fail("请先绑定手机号");
            if (!s.CodeMatches(u.Phone, r.Body("code") ?? "")) return Reply.Fail("验证码错误");
            s.UseCode(u.Phone);
            u.Password = password;
            s.DropTokens(u);
            return Reply.Ok();
        }

        private Reply UpdUserAttes(Req r)
        {
            var u = Me(r);
            if (u == null) return Reply.Fail(NotSignedIn);
            string name = r.Body("name") ?? "", idCard = r.Body("idCard") ?? "";
            if (name == "" || idCard == "") return Reply.Fail("请填写真实姓名和身份证号");
            u.RealName = name;
            u.IdCard = idCard;
            u.Certified = true;
            return Reply.Ok();
        }

        // ---- sign-in ----

        private static DateTime Monday(DateTime day) => day.AddDays(-(((int)day.DayOfWeek + 6) % 7));

        private static int DayGold(DateTime day) => 10 * (((int)day.DayOfWeek + 6) % 7 + 1);

        private Reply SignBillDayWeekDays(Req r)
        {
            var u = Me(r);
            if (u == null) return Reply.Fail(NotSignedIn);
            var monday = Monday(DateTime.Today);
            var week = Enumerable.Range(0, 7).Select(i => monday.AddDays(i)).Select(day => new
            {
                gold = DayGold(day),
                // Seconds from 1970-01-01 08:00 to the day's local noon: GameUtility.CheckIsToDay's base.
                timeSpann = (int)((day.AddHours(12) - Epoch8).Ticks / TimeSpan.TicksPerSecond),
                hasSign = u.SignedDays.Contains(day) ? 1 : 0,
            });
            return Reply.Ok(week.ToArray());
        }

        /// <summary>Data is always an integer: the gold added, 0 when nothing was added.</summary>
        private Reply SignBill(Req r)
        {
            var u = Me(r);
            if (u == null) return Reply.Fail(NotSignedIn, 0);
            var today = DateTime.Today;
            if (u.SignedDays.Contains(today)) return Reply.Fail("今天已签到", 0);
            u.SignedDays.Add(today);
            int gold = DayGold(today);
            GameState.Pay(u, gold);
            return Reply.Ok(gold);
        }

        // ---- daily tasks ----

        private static object TaskItem(User u, TaskRule t)
        {
            int progress = Math.Min(t.Progress(u), t.Number);
            bool invite = t == InviteTask;
            bool taken = invite ? u.InviteRewardTaken : u.TakenTasks.Contains(t.Id);
            return new
            {
                id = t.Id,
                prompt = t.Prompt,
                rewardGold = t.RewardGold,
                hasReward = taken ? 1 : 2,
                type = t.Type,
                finishNum = progress,
                number = t.Number,
                canViewAds = t.Type == 4 ? (progress < t.Number ? 1 : 0) : (int?)null,
                isInvite = invite ? 1 : (int?)null,
                // 1 no code filled in, 2 filled in and reward not taken, 3 reward taken.
                hasNoInviteFriend = invite ? (progress == 0 ? 1 : taken ? 3 : 2) : (int?)null,
            };
        }

        private Reply GetDailyTaskRuleList(Req r)
        {
            var u = Me(r);
            if (u == null) return Reply.Fail(NotSignedIn);
            GameState.SyncTaskDay(u);
            return Reply.Ok(Tasks.Append(InviteTask).Select(t => TaskItem(u, t)).ToArray());
        }

        private Reply CustomsDailyTaskReward(Req r)
        {
            var u = Me(r);
            if (u == null) return Reply.Fail(NotSignedIn);
            GameState.SyncTaskDay(u);
            var t = Tasks.FirstOrDefault(x => x.Id == r.QueryInt("dailyTaskId"));
            if (t == null) return Reply.Fail("任务不存在");
            if (u.TakenTasks.Contains(t.Id)) return Reply.Fail("奖励已领取");
            if (t.Progress(u) < t.Number) return Reply.Fail("任务未完成");
            u.TakenTasks.Add(t.Id);
            GameState.Pay(u, t.RewardGold);
            return Reply.Ok(t.RewardGold);
        }

        private Reply SeeAds(Req r)
        {
            var u = Me(r);
            if (u == null) return Reply.Fail(NotSignedIn);
            GameState.SyncTaskDay(u);
            u.VideosWatched++;
            return Reply.Ok(u.VideosWatched);
        }

        private Reply UpdInviteCodeFriend(Req r)
        {
            var u = Me(r);
            if (u == null) return Reply.Fail(NotSignedIn);
            string code = r.Query("code").Trim();
            if (code == "") return Reply.Fail("邀请码不能为空");
            if (u.InviteCodeFriend != "") return Reply.Fail("已填写过邀请码");
            var friend = s.UserOfInviteCode(code);
            if (friend == null) return Reply.Fail("邀请码不存在");
            if (friend == u) return Reply.Fail("不能填写自己的邀请码");
            u.InviteCodeFriend = friend.InviteCode;
            friend.InviteCount++;
            return Reply.Ok();
        }

        private Reply BeFriendCodeReward(Req r)
        {
            var u = Me(r);
            if (u == null) return Reply.Fail(NotSignedIn);
            if (u.InviteCodeFriend == "") return Reply.Fail("请先填写邀请码");
            if (u.InviteRewardTaken) return Reply.Fail("奖励已领取");
            u.InviteRewardTaken = true;
            GameState.Pay(u, InviteTask.RewardGold);
            return Reply.Ok(InviteTask.RewardGold);
        }

        // ---- levels ----

        /// <summary>A won level pays 10 gold a star plus the level number.</summary>
        private Reply CustomsClearanceReward(Req r)
        {
            var u = Me(r);
            if (u == null) return Reply.Fail(NotSignedIn);
            int checkPoint = r.BodyInt("checkPoint") ?? 0, stars = r.BodyInt("cpLevel") ?? 0;
            if (checkPoint < 1 || stars < 1 || stars > 3) return Reply.Fail("关卡数据错误");
            int gold;
            switch (r.BodyInt("isSeeVideo"))
            {
                case 2:
                    gold = 10 * stars + checkPoint;
                    u.CheckPoint = checkPoint;
                    GameState.SyncTaskDay(u);
                    if (stars == 3) u.ThreeStarWins++;
                    u.PendingDoubleGold = gold;
                    break;
                case 1:
                    if (u.PendingDoubleGold == 0) return Reply.Fail("没有可领取的双倍奖励");
                    gold = u.PendingDoubleGold;
                    u.PendingDoubleGold = 0;
                    break;
                default:
                    return Reply.Fail("关卡数据错误");
            }
            GameState.Pay(u, gold);
            return Reply.Ok(gold);
        }

        private Reply ViewAdsClearance(Req r)
        {
            var u = Me(r);
            if (u == null) return Reply.Fail(NotSignedIn);
            u.ExtraTimeVideos++;
            return Reply.Ok(u.ExtraTimeVideos);
        }

        // ---- withdrawal ----

        private static List<(string desc, bool hasDone)> Conditions(User u, Tier t)
        {
            var list = new List<(string, bool)> { ("绑定手机号", u.Phone != "") };
            if (t.NeedsCertified) list.Add(("完成实名认证", u.Certified));
            if (t.MinCheckPoint > 0) list.Add(($"达到第{t.MinCheckPoint}关", u.CheckPoint >= t.MinCheckPoint));
            return list;
        }

        private Reply GetWithdrawalRules(Req r) =>
            Reply.Ok(Tiers.Select(t => new { id = t.Id, money = t.MoneyFen / 100.0 }).ToArray());

        private Reply UserWithdrawCheck(Req r)
        {
            var u = Me(r);
            if (u == null) return Reply.Fail(NotSignedIn);
            var t = Tiers.FirstOrDefault(x => x.Id == r.QueryInt("wid"));
            if (t == null) return Reply.Fail("提现档位不存在");
            return Reply.Ok(new
            {
                id = t.Id,
                money = t.MoneyFen / 100.0,
                taskPrompt = Conditions(u, t).Select(c => new { c.desc, c.hasDone }).ToArray(),
            });
        }

        private Reply UserWithdraw(Req r)
        {
            var u = Me(r);
            if (u == null) return Reply.Fail(NotSignedIn);
            var t = Tiers.FirstOrDefault(x => x.Id == r.QueryInt("wid"));
            if (t == null) return Reply.Fail("提现档位不存在");
            var undone = Conditions(u, t).Where(c => !c.hasDone).Select(c => c.desc).ToList();
            if (undone.Count > 0) return Reply.Fail("提现条件未完成: " + string.Join("、", undone));
            if (u.MoneyFen < t.MoneyFen) return Reply.Fail("余额不足");
            u.MoneyFen -= t.MoneyFen;
            var w = new Withdrawal { Date = DateTime.Now, State = "1", MoneyFen = t.MoneyFen };
            u.Withdrawals.Add(w);
            return Reply.Ok(Record(w));
        }

        private static object Record(Withdrawal w) =>
            new { date = w.Date.ToString("yyyy-MM-dd HH:mm:ss"), state = w.State, money = w.MoneyFen / 100.0 };

        /// <summary>The user's records, newest first.</summary>
        private Reply GetUserWithdraw(Req r)
        {
            var u = Me(r);
            if (u == null) return Reply.Fail(NotSignedIn);
            return Reply.Ok(Enumerable.Reverse(u.Withdrawals).Select(Record).ToArray());
        }

        // ---- the test address and the head pictures ----

        private Reply AdvisitAdd(Req r)
        {
            s.AdVisits.Add(new AdVisit(r.Body("userId"), r.Body("appId"), r.Body("skdId"),
                r.Body("advertiseId"), r.Body("advisitType"), DateTime.Now));
            return Reply.Ok(s.AdVisits.Count);
        }

        /// <summary>The PNG of a user's head, null when the user has none on this server.</summary>
        public byte[] HeadPng(int id)
        {
            if (!s.Users.TryGetValue(id, out var u) || u.HeadUrl != GameState.HeadBase + id + ".png") return null;
            if (!heads.TryGetValue(id, out var png)) heads[id] = png = HeadImage.Make(id);
            return png;
        }
    }
}
