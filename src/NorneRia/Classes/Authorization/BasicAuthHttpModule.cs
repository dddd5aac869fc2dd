/*
 * Implements HTTP Basic authentication as an ASP.NET module and adds a role check on top of it.
 * For each request it parses the Authorization header, decodes the Base64 payload into a username
 * and password, and checks the pair against enabled users in the database. A match becomes a
 * principal whose roles come from the user's flags, and that principal is set on both the thread
 * and the HttpContext. Each rejection sets status 401, and at request end any 401 response gets a
 * Basic challenge header. UserAuthorizationAttribute reads that principal back and throws
 * AccessDeniedException when none of its roles match.
 */
using NLog;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http.Headers;
using System.Security.Principal;
using System.Text;
using System.Threading;
using System.Web;
using static NorneRia.Classes.KCEnums;

namespace NorneRia.Classes.Authorization
{
    /// <summary>
    /// Requests with no Authorization header, or with a scheme other than Basic, pass through
    /// untouched and stay anonymous; only a Basic header that fails to parse, decode or match a
    /// user is turned into 401.
    /// </summary>
    public class BasicAuthHttpModule : IHttpModule
    {
        private const string Realm = "SolviRio Web Manager";
        private static Logger log = LogManager.GetCurrentClassLogger();

        public void Init(HttpApplication context)
        {
            // AuthenticateRequest fills in the principal early in the pipeline, and EndRequest
            // runs after handlers have set their status, so a 401 from either place gets the
            // challenge.
            context.AuthenticateRequest += OnApplicationAuthenticateRequest;
            context.EndRequest += OnApplicationEndRequest;
        }

        private static void SetPrincipal(IKCUserPrincipal principal)
        {
            // Both are set so the user can be read either from Thread.CurrentPrincipal or from
            // HttpContext.User; HttpContext.Current is null outside a request, and then only the
            // thread is set.
            Thread.CurrentPrincipal = principal;
            if (HttpContext.Current != null)
            {
                HttpContext.Current.User = principal;
            }
        }
        /// <summary>
        /// Vérifie si le nuplet nom d'utilisateur - mot de passe existe dans la base de données.
        /// </summary>
        private static KCUserPrincipal AuthenticateUser(string Username, string Password)
        {
            KCUserPrincipal principal;

            try
            {
                // Only enabled users are looked up, by exact username; a missing user and a wrong
                // password both give null, so the caller cannot tell them apart, and any database
                // or hashing exception is logged and also gives null.
                User u = WebHelpers.CreateDataContext().Users
                    .Where(P => P.Enabled == true &&
                                P.Username == Username)
                    .FirstOrDefault();

                if (u == null || !PasswordHasher.VerifyPassword(u.Password, Password))
                {
                    principal = null;
                }
                else
                {
                    {
                        GenericIdentity identity = new GenericIdentity(u.Username);

                        // Every authenticated user gets the first role; the second is added only
                        // when the Flags bits include SuperVisor. A null Flags becomes 0, so that
                        // user holds just the first role.
                        List<string> keysRoles = new List<string>();
                        keysRoles.Add(RCriteria.ROLES.K1041_User_Super_Visor.ToString());
                        KCEnums.ActiveDays AutorisationsActives = (KCEnums.ActiveDays)u.Flags.GetValueOrDefault();
                        if (AutorisationsActives.HasFlag(KCEnums.ActiveDays.SuperVisor))
                        {
                            keysRoles.Add(RCriteria.ROLES.K2042_Action_Command_User.ToString());
                        }

                        principal = new KCUserPrincipal(identity, keysRoles, u.ID, u.Username);
                    }
                }
            }
            catch (Exception ex)
            {
                log.Error(ex, "AuthenticateUser");
                principal = null;
            }

            return principal;
        }

        private static void AuthenticateUser(string credentials)
        {
            try
            {
                // The credentials are Base64 text decoded as ISO-8859-1, which maps every byte to
                // a character; invalid Base64 throws FormatException, handled below.
                string encodedUsernamePassword = Encoding.GetEncoding("iso-8859-1").GetString(Convert.FromBase64String(credentials));

                // The first ':' character will separate the username from the password since a username cannot contain a ':'
                // however the password can contain a ':' character.
                int separatorIndex = encodedUsernamePassword.IndexOf(':');
                if (separatorIndex < 0)
                {
                    HttpContext.Current.Response.StatusCode = 401;
                    return;
                }

                string username = encodedUsernamePassword.Substring(0, separatorIndex);
                // For "bob:pa:ss" the index is 3, giving username "bob" and password "pa:ss";
                // "bob:" gives an empty password, which is still checked.
                string password = encodedUsernamePassword.Substring(separatorIndex + 1);

                KCUserPrincipal userPrincipal = AuthenticateUser(username, password);

                if (userPrincipal == null)
                {
                    // No user with the supplied username and password so reject.
                    HttpContext.Current.Response.StatusCode = 401;
                }
                else
                {
                    // Attach our new user principal with roles to the current thread for easy access further down the 
                    // pipeline or from UI components etc.
                    SetPrincipal(userPrincipal);
                }
            }
            catch (FormatException)
            {
                // The encoded string is not a valid Base64 string so reject it.
                HttpContext.Current.Response.StatusCode = 401;
            }
        }

        private static void OnApplicationAuthenticateRequest(object sender, EventArgs e)
        {
            string authHeader = HttpContext.Current.Request.Headers["Authorization"];
            // With no header, no status is set here and the request stays anonymous; endpoints
            // that need a user have to reject it themselves, for instance through
            // UserAuthorizationAttribute.
            if (authHeader != null)
            {
                AuthenticationHeaderValue authHeaderVal;
                if (!AuthenticationHeaderValue.TryParse(authHeader, out authHeaderVal))
                {
                    // A malformed header is rejected like a wrong password.
                    HttpContext.Current.Response.StatusCode = 401;
                }
                // RFC 2617 sec 1.2, "scheme" name is case-insensitive
                else if (authHeaderVal.Scheme.Equals("basic",
                        StringComparison.OrdinalIgnoreCase) &&
                        authHeaderVal.Parameter != null)
                {
                    // A Basic header with no parameter, or any other scheme, is ignored rather
                    // than rejected.
                    AuthenticateUser(authHeaderVal.Parameter);
                }
            }
        }

        private static void OnApplicationEndRequest(object sender, EventArgs e)
        {
            HttpResponse response = HttpContext.Current.Response;
            // Any 401, whether set by this module or by later code, gets the Basic challenge so
            // the client knows to send credentials.
            if (response.StatusCode == 401)
            {
                try
                {
                    response.Headers.Add("WWW-Authenticate",
                        $"Basic realm=\"{Realm}\"");
                }
                catch (PlatformNotSupportedException)
                {
                    // Mono's HttpResponse.Headers needs the integrated pipeline, which it doesn't have.
                    response.AddHeader("WWW-Authenticate", $"Basic realm=\"{Realm}\"");
                }
            }
        }

        public void Dispose()
        {
        }
    }

    public class AccessDeniedException : BaseHttpException
    {
        public AccessDeniedException() : base(401, MultiLang.Localizer.ml_string(356, "Accès refusé. Authentification requise."))
        {
        }
    }

    public class BaseHttpException : HttpException
    {
        public BaseHttpException(int httpCode, string message) : base(httpCode, message)
        {
        }
    }

    /// <summary>
    /// Built by AuthenticateUser; the roles list is kept as passed in, and IsInRole uses
    /// List.Contains, so role names must match exactly, including case.
    /// </summary>
    public class KCUserPrincipal : IKCUserPrincipal
    {
        private IIdentity m_identity;
        private List<string> m_roles;
        private int m_UserID;
        private string m_UserName;

        public KCUserPrincipal(IIdentity identity, List<string> roles, int userID, string userName)
        {
            m_identity = identity;
            m_roles = roles;
            m_UserID = userID;
            m_UserName = userName;
        }

        public int UserID
        {
            get
            {
                return m_UserID;
            }
        }

        public string UserName
        {
            get
            {
                return m_UserName;
            }
        }

        public IIdentity Identity
        {
            get
            {
                return m_identity;
            }
        }

        public bool IsInRole(string role)
        {
            return m_roles.Contains(role);
        }

        public override string ToString()
        {
            try
            {
                return $"Username : {UserName} [{UserID}]";
            }
            catch (Exception)
            {
                return base.ToString();
            }
        }
    }

    // Gestion des droits d'accès
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false)]
    public class UserAuthorizationAttribute : Attribute
    {
        /// <summary>
        /// The check runs when the attribute is constructed and reads the current request's user.
        /// Roles are split on commas without trimming, so "User,Admin" matches either role but
        /// "User, Admin" looks for " Admin". A missing context, a null user or a principal of
        /// another type throws inside the try, is swallowed, and ends in AccessDeniedException, the
        /// same as a role mismatch.
        /// </summary>
        public UserAuthorizationAttribute(string AllowedRoles = "User")
        {
            try
            {
                var principal = (KCUserPrincipal)HttpContext.Current.User;

                foreach (string AllowedRole in AllowedRoles.Split(','))
                {
                    if (principal.IsInRole(AllowedRole))
                    {
                        /// sortie OK
                        return;
                    }
                }
            }
            catch (Exception)
            {
            }
            throw new AccessDeniedException();
        }
    }
}
