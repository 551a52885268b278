// Server stand-in (not the game's real server): account actions (MossActions LOGIN, REGIST,
// RESET_PASSWORD, CREDITS, LAST_SEASON_SUMMARY). Requests are the JSON of a VO; replies the JSON
// of the VO the client's callback reads ({code, data} with code 0 = success).
using System;
using System.Linq;
using System.Text.RegularExpressions;
using Newtonsoft.Json.Linq;

namespace ServerStandIn
{
    partial class Server
    {
        // Error bits of MossErrors (src/AldeTra/MossMessages.cs), combined in one code.
        const int ERR_LOGIN_EMAIL_INVALID = 0x1, ERR_LOGIN_EMAIL_IN_USE = 0x2, ERR_LOGIN_EMAIL_REQUIRED = 0x4;
        const int ERR_LOGIN_CLUB_NAME_INVALID = 0x8, ERR_LOGIN_CLUB_NAME_IN_USE = 0x10, ERR_LOGIN_CLUB_NAME_REQUIRED = 0x20;
        const int ERR_LOGIN_PASSWORD_MD5_REQUIRED = 0x40, ERR_LOGIN_NAME_INVALID = 0x80, ERR_LOGIN_NAME_REQUIRED = 0x100;

        static readonly Regex EmailPat = new Regex("^[^@\\s&|]+@[^@\\s&|]+\\.[^@\\s&|]+$");
        static readonly Regex NamePat = new Regex("^[\\p{L}\\p{N}._-]{3,20}$");
        static readonly Regex ClubPat = new Regex("^[\\p{L}\\p{N} .'_-]{3,30}$");

        void AddAccount()
        {
            _handlers["API_LOGIN"] = Login;
            _handlers["API_REGIST"] = Register;
            _handlers["API_RESET_PASSWORD"] = ResetPassword;
            _handlers["API_CREDITS"] = (s, m) =>
                Reply(s, m, s.Account == null ? Json(new { code = -1 }) : Json(new { code = 0, data = new { s.Account.credits } }));
            _handlers["API_LAST_SEASON_SUMMARY"] = LastSeasonSummary;
        }

        static string Str(JObject vo, string key)
        {
            JValue v = vo[key] as JValue;
            return v == null || v.Value == null ? "" : v.ToString();
        }

        // The _connect credentials: method "normal" (username or e-mail + MD5 of the password),
        // "facebook" (id + token of the sign-in stand-in) or "guest" (a new guest account).
        Account Authenticate(Session s, string method, string login, string pass)
        {
            if (method == "guest")
                return s.Account != null && s.Account.guest_user == 1 ? s.Account : _state.Create(null, null, null, null, 0, true);
            if (method == "facebook")
                return _state.Accounts.FirstOrDefault(a => a.facebook_id != null && a.facebook_id == login && a.facebook_token == pass);
            Account found = _state.Find(login);
            return found != null && State.PasswordMatches(found, pass) ? found : null;
        }

        // The LoginResponseVO of the account the socket's _connect logged in; with none, the only
        // refusal the client listens to (loginAuthError), pushed so no callback gets a null payload.
        void Login(Session s, Msg m)
        {
            Account a = s.Account;
            if (a == null)
            {
                Push(s, "_connect", s.UserString(), "auth_error");
                return;
            }
            a.nlogins++;
            Log("login " + a.id + " (" + a.username + ")");
            Reply(s, m, Json(_state.LoginVO(a)));
        }

        void Register(Session s, Msg m)
        {
            JObject vo = m.Vo();
            string user = Str(vo, "name"), email = Str(vo, "email"), club = Str(vo, "club_name"), pass = Str(vo, "password");
            int code = 0, country;
            if (email == "") code |= ERR_LOGIN_EMAIL_REQUIRED;
            else if (!EmailPat.IsMatch(email)) code |= ERR_LOGIN_EMAIL_INVALID;
            else if (_state.Find(email) != null) code |= ERR_LOGIN_EMAIL_IN_USE;
            if (club == "") code |= ERR_LOGIN_CLUB_NAME_REQUIRED;
            else if (!ClubPat.IsMatch(club)) code |= ERR_LOGIN_CLUB_NAME_INVALID;
            else if (_state.Accounts.Any(a => string.Equals(a.club_name, club.Trim(), StringComparison.OrdinalIgnoreCase))) code |= ERR_LOGIN_CLUB_NAME_IN_USE;
            if (user == "") code |= ERR_LOGIN_NAME_REQUIRED;
            else if (!NamePat.IsMatch(user) || _state.Find(user) != null) code |= ERR_LOGIN_NAME_INVALID;
            if (pass == "") code |= ERR_LOGIN_PASSWORD_MD5_REQUIRED;
            string id = "";
            if (code == 0)
            {
                int.TryParse(Str(vo, "id_country"), out country);
                id = _state.Create(user, email, pass, club.Trim(), country, false).id.ToString();
                Log("registered " + id + " (" + user + ")");
            }
            Reply(s, m, Json(new { code, data = id }));
        }

        // Known e-mail: code 0 (the stand-in sends no mail, it logs the request); unknown: bit 1.
        void ResetPassword(Session s, Msg m)
        {
            string email = Str(m.Vo(), "id");
            Account a = _state.Accounts.FirstOrDefault(x => string.Equals(x.email, email, StringComparison.OrdinalIgnoreCase));
            if (a != null) Log("password reset requested for " + a.email);
            Reply(s, m, Json(new { code = email == "" ? ERR_LOGIN_EMAIL_REQUIRED : a == null ? ERR_LOGIN_EMAIL_INVALID : 0, data = "" }));
        }

        // The last finished season of the user (SeasonSummaryVO), named as Server.Info names seasons;
        // reading it clears new_season_info.
        void LastSeasonSummary(Session s, Msg m)
        {
            Account a = s.Account;
            Season last = a == null ? null : a.seasons.LastOrDefault();
            if (last == null)
            {
                Reply(s, m, Json(new { code = a == null ? -1 : 1 }));
                return;
            }
            a.new_season_info = 0;
            Reply(s, m, Json(new
            {
                code = 0,
                data = new
                {
                    id_user = a.id.ToString(), id_season = SeasonId(last.id_season), id_division = last.id_division.ToString(),
                    id_country = a.id_country.ToString(), last.ranking, points = last.points.ToString(), a.club_name,
                    played = last.played.ToString(), matches_win = last.matches_win.ToString(), matches_lost = last.matches_lost.ToString(),
                    goals_scored = last.goals_scored.ToString(), goals_conceded = last.goals_conceded.ToString(),
                    last.penalty_points, last.quotas
                }
            }));
        }
    }
}
