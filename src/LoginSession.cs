/*
 * Keeps the logged-in user's ID and description in ASP.NET session state, and restores them from
 * an encrypted cookie when the session has no user. Current fetches or creates the session object
 * under a fixed key. If that object is new or has UserId 0 and a "UserCookie" exists, Current
 * replaces it with the result of LoginUsingCookie. That method decrypts the cookie, splits it into
 * a user ID and a password, and checks the password against the stored hash.
 */
using System;
using System.Linq;
using System.Web;
using NorneRia.Classes;

// Classe per guardar les variables de sessió.
internal partial class LoginSession
{
    private int _UserID;
    private string _Description;

    public int UserId
    {
        get { return _UserID; }
        set { _UserID = value; }
    }

    public string Description
    {
        get { return _Description; }
        set { _Description = value; }
    }

    public LoginSession()
    {
        Reset();
    }

    /// <summary>
    /// UserId 0 marks an unauthenticated session, and Current uses it to decide whether to try the
    /// cookie.
    /// </summary>
    public void Reset()
    {
        UserId = 0;
        Description = "<not valid>";
    }

    // A hook to retrieve the LoginSession object from the user's session state...
    public static LoginSession Current
    {
        get
        {
            LoginSession session = null;

            HttpContext ctxCurrent = HttpContext.Current;

            try
            {
                if (ctxCurrent != null)
                    session = (LoginSession)ctxCurrent.Session["LanviTroSession_012538126574"];

                if (session == null)
                {
                    session = new LoginSession();
                    // Stored before the cookie check, so a session object is kept even if the
                    // cookie step throws.
                    HttpContext.Current.Session["LanviTroSession_012538126574"] = session;

                    // Revisem la sessió per les cookies
                    if (ctxCurrent.Request.Cookies.AllKeys.Contains("UserCookie"))
                        session = LoginUsingCookie(ctxCurrent.Request.Cookies["UserCookie"]);
                }
                else if (session.UserId == 0)
                {
                    if (ctxCurrent.Request.Cookies.AllKeys.Contains("UserCookie"))
                        session = LoginUsingCookie(ctxCurrent.Request.Cookies["UserCookie"]);
                }
                // Writes back the cookie result too, so a successful cookie login persists for
                // later requests.
                ctxCurrent.Session["LanviTroSession_012538126574"] = session;
            }
            catch (Exception) // A cookie exception could be
            {
                // Any failure, including a missing HTTP context, returns a fresh session with
                // UserId 0 that is not stored.
                session = new LoginSession();
            }

            return session;
        }
    }

    private static LoginSession LoginUsingCookie(HttpCookie hc)
    {
        LoginSession session = new LoginSession();

        try
        {
            string sCookieText = AesCrypto.DecryptString(hc.Value);

            // Does its work at most once. The first pass that finds the separator parses the text
            // and breaks, and text without the separator leaves the default session.
            for (int i = sCookieText.Length; i > 0; i--)
            {
                if (sCookieText.Contains(keySeparatorSPL))
                {
                    // Matxaquem primer l'UserID
                    int userID = 0;
                    KCDataDataContext l2sContext = WebHelpers.CreateDataContext();

                    // Text before the first separator is the user ID, and everything after it is
                    // the password. A non-numeric ID leaves userID at 0 for the lookup.
                    string sUserID = sCookieText.Substring(0, sCookieText.IndexOf(keySeparatorSPL));

                    int.TryParse(sUserID, out userID);

                    // Busquem la resta de dades i la passwordHashada
                    string sPassword = sCookieText.Substring(sCookieText.IndexOf(keySeparatorSPL) + keySeparatorSPL.Length);

                    var oCurrentUser = l2sContext.Users.Where(u => u.ID == userID).FirstOrDefault();

                    if (oCurrentUser != null)
                    {
                        if (PasswordHasher.VerifyPassword(oCurrentUser.Password, sPassword))
                        {
                            session.UserId = oCurrentUser.ID;
                            session.Description = oCurrentUser.Description;
                        }
                    }
                    break;
                }
            }
        }
        catch (Exception)
        {
            // Hi ha qualsevol problema en passar l'user-cookie trenco la sessió que tenia i no fundiho res
            session = new LoginSession();
        }

        return session;
    }
}
