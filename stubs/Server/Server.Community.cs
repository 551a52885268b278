// Server stand-in (not the game's real server): profile and community actions (MossActions
// PROFILE_UPDATE, LOGO_UPDATE, DELETE_ACCOUNT, GET_USER, USER_VS, FRIEND_*, MESSAGES_* but OUTBOX,
// SUGGEST_QUESTION, REPORT_BUG). Requests are the JSON of a VO; replies the JSON of the VO the
// client's callback reads ({code, data} with code 0 = success, -1 = not logged in or not found).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using Newtonsoft.Json.Linq;

namespace ServerStandIn
{
    public partial class Account
    {
        public int tournaments_played, tournaments_won;
        public List<int> friends = new List<int>();
    }

    // A message between two users, kept in the inbox of to_user.
    public class Mail
    {
        public int id, from_user, to_user;
        public string subject = "", message = "", date = "";
        public bool read;
    }

    public partial class State
    {
        public List<Mail> Mails;
        public readonly List<JObject> Submissions = new List<JObject>();   // bug reports, support messages, suggested questions
        public int FriendsLimit;

        void LoadCommunity(JObject seed)
        {
            Mails = seed["mails"]?.ToObject<List<Mail>>() ?? new List<Mail>();
            FriendsLimit = (int?)seed["friendsLimit"] ?? 50;
        }

        // Dates as the client's DateUtil reads them.
        public static string Now() { return DateTime.UtcNow.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture); }

        // Removes an account and everything that points at it, so a later account that gets its
        // id starts clean.
        public void Delete(Account a)
        {
            Accounts.Remove(a);
            Mails.RemoveAll(x => x.from_user == a.id || x.to_user == a.id);
            Results.RemoveAll(r => r.Has(a.id));
            News.RemoveAll(n => n.id_user == a.id);
            foreach (Account x in Accounts) x.friends.Remove(a.id);
        }
    }

    partial class Server
    {
        const int LOGIN_ERR_BIOGRAPHY_INVALID = 0x400, BIOGRAPHY_MAX = 250;
        const int FRIENDS_ERR_LIMIT_EXCEED = 1, FRIENDS_ERR_ALREADY_FRIEND = 2;
        const int LOGOS = 6;        // PopUpLogoSelector offers logos 1-6

        static readonly Regex CoachPat = new Regex("^[\\p{L}\\p{N} .'_-]{2,20}$");
        static readonly Regex Md5Pat = new Regex("^[0-9a-fA-F]{32}$");

        void AddCommunity()
        {
            _handlers["API_PROFILE_UPDATE"] = OnUser(ProfileUpdate);
            _handlers["API_LOGO_UPDATE"] = OnUser((s, a, vo) =>
            {
                int logo = IntOf(vo, "id_logo");
                if (logo < 1 || logo > LOGOS) return Code(1);
                a.id_logo = logo;
                return Code(0);
            });
            _handlers["API_DELETE_ACCOUNT"] = (s, m) =>
            {
                Account a = s.Account;
                Reply(s, m, Json(Code(a == null ? -1 : 0)));
                if (a == null) return;
                Log("deleted account " + a.id + " (" + a.username + ")");
                Unbind(s);
                _state.Delete(a);
            };
            _handlers["API_GET_USER"] = OnUser(GetUserRecord);
            _handlers["API_USER_VS"] = OnUser((s, a, vo) =>
            {
                Account other = _state.Find(IntOf(vo, "id_opponent"));
                if (other == null || other == a) return Code(-1);
                string season = Str(vo, "id_season");
                var games = _state.Results.Where(r => r.Has(a.id) && r.Has(other.id) && r.Winner != 0 && (season == "" || r.id_season.ToString() == season))
                    .OrderByDescending(r => r.date).Select(r => new { winner = r.Winner });
                return new { code = 0, data = new { games } };      // wins and losts are counted by the client
            });
            _handlers["API_FRIEND_LIST"] = OnUser((s, a, vo) =>
                new { code = 0, data = a.friends.Select(_state.Find).Where(x => x != null).Select(Opponent) });
            _handlers["API_FRIEND_ADD"] = OnUser((s, a, vo) =>
            {
                Account other = _state.Find(IntOf(vo, "id_user"));
                if (other == null || other == a) return Code(-1);
                if (a.friends.Contains(other.id)) return Code(FRIENDS_ERR_ALREADY_FRIEND);
                if (a.friends.Count >= _state.FriendsLimit) return Code(FRIENDS_ERR_LIMIT_EXCEED);
                a.friends.Add(other.id);
                return Code(0);
            });
            _handlers["API_FRIEND_REMOVE"] = OnUser((s, a, vo) => Code(a.friends.Remove(IntOf(vo, "id_user")) ? 0 : -1));
            _handlers["API_MESSAGES_INBOX"] = OnUser((s, a, vo) => Inbox(a));
            _handlers["API_MESSAGES_UNREAD"] = OnUser((s, a, vo) => Code(0, _state.Mails.Count(x => x.to_user == a.id && !x.read).ToString()));
            _handlers["API_MESSAGES_SEND"] = OnUser(SendMail);
            _handlers["API_MESSAGES_SET_READ"] = OnUser((s, a, vo) =>
            {
                Mail mail = _state.Mails.FirstOrDefault(x => x.to_user == a.id && x.id.ToString() == Str(vo, "id_message"));
                if (mail == null) return Code(-1);
                mail.read = IntOf(vo, "read") != 0;
                return Code(0);
            });
            _handlers["API_MESSAGES_REPORT"] = OnUser((s, a, vo) => Submit("support message", a, vo, "message"));
            _handlers["API_REPORT_BUG"] = OnUser((s, a, vo) => Submit("bug report", a, vo, "message"));
            _handlers["API_SUGGEST_QUESTION"] = OnUser((s, a, vo) =>
            {
                int level = IntOf(vo, "level");
                return level < 1 || level > 3 ? Code(1) : Submit("question", a, vo, "question", "answer", "opt1", "opt2", "opt3");
            });
        }

        // Runs f for the logged-in account; a socket that is not logged in gets code -1.
        Action<Session, Msg> OnUser(Func<Session, Account, JObject, object> f)
        {
            return (s, m) => Reply(s, m, Json(s.Account == null ? Code(-1) : f(s, s.Account, m.Vo())));
        }

        // GenericResponseVO.
        static object Code(int code, string data = "") { return new { code, data }; }

        static int IntOf(JObject vo, string key)
        {
            int v;
            return int.TryParse(Str(vo, key), out v) ? v : 0;
        }

        // OpponentVO: the friend list row, with the fields FriendsListItem and CommunityScreen read.
        static object Opponent(Account a)
        {
            return new { id_user = a.id, a.name, a.club_name, a.id_country, points = a.points.ToString() };
        }

        // UserProfileVO: name, password (MD5, or empty to keep), id_country, club_name, id_logo,
        // biography. Invalid values answer the MossErrors login bits ProfileScreen marks.
        object ProfileUpdate(Session s, Account a, JObject vo)
        {
            string name = Str(vo, "name").Trim(), club = Str(vo, "club_name").Trim(), bio = Str(vo, "biography"), pass = Str(vo, "password");
            int code = 0, country = IntOf(vo, "id_country"), logo = IntOf(vo, "id_logo");
            if (name == "") code |= ERR_LOGIN_NAME_REQUIRED;
            else if (!CoachPat.IsMatch(name)) code |= ERR_LOGIN_NAME_INVALID;
            if (club == "") code |= ERR_LOGIN_CLUB_NAME_REQUIRED;
            else if (!ClubPat.IsMatch(club)) code |= ERR_LOGIN_CLUB_NAME_INVALID;
            else if (_state.Accounts.Any(x => x != a && string.Equals(x.club_name, club, StringComparison.OrdinalIgnoreCase))) code |= ERR_LOGIN_CLUB_NAME_IN_USE;
            if (bio.Length > BIOGRAPHY_MAX) code |= LOGIN_ERR_BIOGRAPHY_INVALID;
            if (pass != "" && !Md5Pat.IsMatch(pass)) code |= ERR_LOGIN_PASSWORD_MD5_REQUIRED;
            if (code != 0) return Code(code);
            a.name = name;
            a.club_name = club;
            a.biography = bio;
            if (pass != "") State.SetPassword(a, pass);
            if (_state.Catalog["country"].Any(c => (int)c["id"] == country)) a.id_country = country;
            if (logo >= 1 && logo <= LOGOS) a.id_logo = logo;
            s.Data = Session.UserData(a);
            Log("profile updated " + a.id + " (" + a.username + ")");
            return Code(0);
        }

        // GetUserResponseVO: the LoginResponseVO of another user without its private fields.
        object GetUserRecord(Session s, Account me, JObject vo)
        {
            Account a = _state.Find(IntOf(vo, "id_user"));
            if (a == null) return Code(-1);
            JObject data = JObject.FromObject(_state.LoginVO(a));
            data.Remove("email");
            data.Remove("credits");
            data["isfriend"] = me.friends.Contains(a.id) ? 1 : 0;
            data["best_ranking"] = a.seasons.Select(x => x.ranking).Append((int)data["ranking"]).Min();
            data["tournaments_won"] = a.tournaments_won;
            return new { code = 0, data };
        }

        // MessageInboxResponseVO, newest first; club_name is the sender's.
        object Inbox(Account a)
        {
            return new
            {
                code = 0,
                data = _state.Mails.Where(x => x.to_user == a.id).OrderByDescending(x => x.id).Select(x => new
                {
                    id_message = x.id.ToString(), from_user = x.from_user.ToString(), x.subject, x.message,
                    read = x.read ? "1" : "0", x.date, club_name = _state.Find(x.from_user)?.club_name ?? ""
                })
            };
        }

        // MessageVO {to_user, message, subject}: kept in the recipient's inbox. The client has no
        // push for new mail (MessagesIndicator asks MESSAGES_UNREAD when shown), so none is sent.
        object SendMail(Session s, Account a, JObject vo)
        {
            Account to = _state.Find(IntOf(vo, "to_user"));
            if (to == null || to == a || Str(vo, "message").Trim() == "") return Code(1);
            Mail mail = new Mail
            {
                id = _state.Mails.Count == 0 ? 1 : _state.Mails.Max(x => x.id) + 1, from_user = a.id, to_user = to.id,
                subject = Str(vo, "subject"), message = Str(vo, "message"), date = State.Now()
            };
            _state.Mails.Add(mail);
            Log("message " + mail.id + " from " + a.id + " to " + to.id);
            return Code(0, mail.id.ToString());
        }

        // Bug reports, support messages and suggested questions are kept and logged; every
        // required field must be filled.
        object Submit(string kind, Account a, JObject vo, params string[] required)
        {
            if (required.Any(k => Str(vo, k).Trim() == "")) return Code(1);
            JObject entry = (JObject)vo.DeepClone();
            entry["kind"] = kind;
            entry["id_user"] = a.id;
            entry["date"] = State.Now();
            _state.Submissions.Add(entry);
            Log(kind + " from " + a.id + ": " + entry.ToString(Newtonsoft.Json.Formatting.None));
            return Code(0, _state.Submissions.Count.ToString());
        }
    }
}
