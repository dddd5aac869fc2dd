/*
 * Records login, logoff and device events as database rows and queues alert mails for them.
 * SaveLogEntry drives the flow. First, TryAddRecord truncates the message and inserts it, into
 * Registrations for key returned or removed events and into Events for everything else, then
 * submits. Next, alert filters are loaded onto the entry, and when it has both a record and a
 * filter, a mail is built and handed to MailQueueWriter. LogEntry carries the data between these
 * steps, including the inserted record and the filter. The remaining helpers test hours and
 * weekdays against a window and map event types to localized descriptions.
 */
using NorneRia.Classes;
using static NorneRia.Classes.KCEnums;
using NLog;
using MultiLang;
using System;
using System.Collections.Generic;
using System.Net.Mail;

internal class LogEntry
{
    /// <summary>
    /// Copied into the DateTime column of whichever record TryAddRecord creates.
    /// </summary>
    public DateTime Timestamp { get; set; } // Ok, és la que agafarem com la dt per tot

    public KCEventTypeLog LogType { get; set; }

    public int SolviRioID { get; set; }

    public int KeyConductorID { get; set; }
    public int UserID { get; set; }

    /// <summary>
    /// Created empty by the constructor, so callers can add IDs without a null check.
    /// </summary>
    public List<int> ExtraIds { get; set; }

    public string LogMessage { get; set; }

    public int InternalIndex { get; set; }

    /// <summary>
    /// Null until alert filters are loaded. AlertLevel and the mail step in SaveLogEntry both
    /// depend on it.
    /// </summary>
    public AlertFilter Filter { get; set; }

    public Event EventRecord { get; set; }

    public Registration RegistrationRecord { get; set; }

    /// <summary>
    /// Falls back to 0 when no filter is attached. A level of 0 skips the extra SubmitChanges in
    /// SaveLogEntry.
    /// </summary>
    public byte AlertLevel => (Filter == null ? (byte)0 : Filter.AlertLevel);

    /// <summary>
    /// True once TryAddRecord has attached a row. It sets either an Event or a Registration, never
    /// both.
    /// </summary>
    public bool HasRecord => EventRecord != null || RegistrationRecord != null;


    public LogEntry()
    {
        ExtraIds = new List<int>();
    }
}

internal static partial class EventService
{
    /// <summary>
    /// Static NLog logger named after the class, used for the warnings and info lines below.
    /// </summary>
    internal static Logger Log = LogManager.GetCurrentClassLogger();

    internal static void LogLogin(KCDataDataContext l2sContext, string sUser, int userID, int keyConductorID, bool valid)
    {
        // A failed login is still stored, as EVENT_LOGIN_ERROR with the suffix "no reconegut!", so
        // rejected attempts leave a row. SolviRioID and InternalIndex are set to 0.
        LogEntry evt = new LogEntry()
        {
            Timestamp = DateTime.Now,
            LogMessage = string.Format("Usuari \"{0}\" {1}", sUser, valid ? "OK" : "no reconegut!"),
            InternalIndex  = 0,
            UserID = userID,
            LogType = valid ? KCEventTypeLog.EVENT_USER_LOGON : KCEventTypeLog.EVENT_LOGIN_ERROR,
            SolviRioID = 0,
            KeyConductorID = keyConductorID,
        };
        SaveLogEntry(l2sContext, evt);
    }

    internal static void LogLogoff(KCDataDataContext l2sContext, string sUser, int userID, int keyConductorID)
    {
        LogEntry evt = new LogEntry()
        {
            Timestamp = DateTime.Now,
            LogMessage = string.Format("Tancament de la sessió de \"{0}\"", sUser),
            InternalIndex = 0,
            UserID = userID,
            LogType = KCEventTypeLog.EVENT_USER_LOGOFF,
            SolviRioID = 0,
            KeyConductorID = keyConductorID,
        };
        SaveLogEntry(l2sContext, evt);
    }

    internal static void SaveLogEntry(KCDataDataContext l2sContext, LogEntry evt)
    {
        // The row is inserted and submitted first, so the filter lookup and mail below run against
        // an entry whose record is already attached. The boolean result is not used.
        bool bNewEvent = TryAddRecord(l2sContext, evt, true);

        #region Tractem els mail que calguin

        // Capturem el filtre d'alertes que ens cal considerar
        LoadEventFilters(l2sContext, evt);

        // Passed on even when empty, because QueueMails returns at once for an empty list.
        List<MailMessage> mails = new List<MailMessage>();

        // Mail is considered only when a row was created and a filter was found. Otherwise the
        // empty list goes through unchanged.
        if (evt.HasRecord && evt.Filter != null)
        {
            // Potser cal actualitzar el DB abans de generar cap segona cosa
            if (evt.AlertLevel > 0)
                l2sContext.SubmitChanges();

            Log.Info("Page.new_kcevent partint d'un esdeveniment OK per carregar els filtres d'alertes. ID_Event=" + evt.UserID);

            // Ara podem ja comprovar si gestionem mail
            MailMessage msg = LoadMessage(l2sContext, evt);

            // A null message, or one with no To recipient, is not queued.
            if (msg != null && msg.To.Count > 0)
                mails.Add(msg);
        }

        MailQueueWriter.QueueMails(mails);
        #endregion
    }

    internal static bool TryAddRecord(KCDataDataContext l2sContext, LogEntry evt, bool bSubmitChanges)
    {
        bool bGeneratedAnything = false;

        try
        {
            // Messages longer than 150 characters are cut to their first 150; for example, a
            // 200-character message keeps characters 0 to 149. A null message throws here, ends in
            // the catch and returns false.
            if (evt.LogMessage.Length > 150) // Compte !! El la BD
                evt.LogMessage = evt.LogMessage.Substring(0, 150);

            // Generem els registres que ens calen
            if (evt.LogType == KCEventTypeLog.EVENT_KEY_RETURNED || evt.LogType == KCEventTypeLog.EVENT_KEY_REMOVED)
            {

                // AlertLevel is read from the entry at creation time, so it is 0 unless Filter was
                // set before this call. SaveLogEntry loads filters only afterwards.
                Registration evtR = new Registration()
                {
                    DateTime = evt.Timestamp,
                    UserID = evt.UserID,
                    KeyConductorID = evt.KeyConductorID,
                    SolviRioID = evt.SolviRioID,
                    KCEventType = (byte)evt.LogType,
                    LogMessage = evt.LogMessage,
                    InternalIndex = evt.InternalIndex,
                    AlertLevel = evt.AlertLevel
                };
                // Stored back on the entry so HasRecord becomes true and later steps can reach the
                // row.
                evt.RegistrationRecord = evtR;

                // Only queued here. Nothing reaches the database until SubmitChanges runs, either
                // below or by the caller when bSubmitChanges is false.
                l2sContext.Registrations.InsertOnSubmit(evtR);

                bGeneratedAnything = true;
            }
            else
            {
                
                Event evtE = new Event()
                {

                    DateTime = evt.Timestamp,
                    UserID = evt.UserID,
                    KeyConductorID = evt.KeyConductorID,
                    SolviRioID = evt.SolviRioID,
                    KCEventType = (byte)evt.LogType,
                    LogMessage = evt.LogMessage,
                    InternalIndex = evt.InternalIndex,
                    AlertLevel = evt.AlertLevel

                };
                evt.EventRecord = evtE;
                l2sContext.Events.InsertOnSubmit(evtE);

                bGeneratedAnything = true;
            }

            // Callers passing false must submit the context themselves.
            if (bSubmitChanges)
                l2sContext.SubmitChanges();
        }
        catch (Exception ex)
        {
            // Errors are logged as warnings and not rethrown. If the failure comes from
            // SubmitChanges, the method still returns true, because the flag was set when the row
            // was queued.
            Log.Warn(ex, "new_kcevent_scoped");
        }

        return bGeneratedAnything;
    }

    /// <summary>
    /// Inclusive hour window that may wrap past midnight. With start 8 and end 17, hours 8 through
    /// 17 match. With start 22 and end 6, hours 23 and 3 match but 12 does not. Equal bounds match
    /// that single hour only.
    /// </summary>
    internal static bool IsHourInRange(byte start, byte end, DateTime dt)
    {
        bool bRetVal = false;

        if (start <= end)
        {
            // Cas senzill
            if (start <= dt.Hour)
            {
                if (dt.Hour <= end)
                {
                    bRetVal = true;
                }
            }
        }
        else
        {
            // Cas complicat
            bRetVal = start <= dt.Hour || dt.Hour <= end;
        }

        return bRetVal;
    }

    /// <summary>
    /// Maps the date's DayOfWeek to the matching ActiveDays flag and tests it with HasFlag.
    /// </summary>
    internal static bool IsActiveOn(ActiveDays f, DateTime dt)
    {
        bool bRetVal = false;

        switch (dt.DayOfWeek)
        {
            case DayOfWeek.Sunday: bRetVal = f.HasFlag(ActiveDays.Sunday); break;
            case DayOfWeek.Monday: bRetVal = f.HasFlag(ActiveDays.Monday); break;
            case DayOfWeek.Tuesday: bRetVal = f.HasFlag(ActiveDays.Tuesday); break;
            case DayOfWeek.Wednesday: bRetVal = f.HasFlag(ActiveDays.Wednesday); break;
            case DayOfWeek.Thursday: bRetVal = f.HasFlag(ActiveDays.Thursday); break;
            case DayOfWeek.Friday: bRetVal = f.HasFlag(ActiveDays.Friday); break;
            case DayOfWeek.Saturday: bRetVal = f.HasFlag(ActiveDays.Saturday); break;
        }

        return bRetVal;
    }

    /// <summary>
    /// Each known type maps to a localized string looked up by numeric ID, with Catalan fallback
    /// text. Unknown values fall to the default branch, which formats the enum value into the
    /// localized "Event {0}" pattern.
    /// </summary>
    internal static string GetLogDescription(KCEventTypeLog ke)
    {
        string sRetVal = string.Empty;

        switch (ke)
        {
            case KCEventTypeLog.EVENT_OK_ACK: sRetVal = Localizer.ml_string(193, "OK"); break;
            case KCEventTypeLog.EVENT_ERROR_NAK: sRetVal = Localizer.ml_string(321, "Error"); break;
            case KCEventTypeLog.EVENT_USER_LOGON: sRetVal = Localizer.ml_string(322, "Entrada a l'aplicació"); break;
            case KCEventTypeLog.EVENT_USER_LOGOFF: sRetVal = Localizer.ml_string(323, "Sortida de l'aplicació"); break;
            case KCEventTypeLog.EVENT_DOOR_OPENED: sRetVal = Localizer.ml_string(324, "S'ha obert la porta"); break;
            case KCEventTypeLog.EVENT_DOOR_CLOSED: sRetVal = Localizer.ml_string(325, "S'ha tancat la porta"); break;
            case KCEventTypeLog.EVENT_KEY_RELEASED: sRetVal = Localizer.ml_string(326, "Clau alliberada"); break;
            case KCEventTypeLog.EVENT_KEY_RETURNED: sRetVal = Localizer.ml_string(327, "Clau retornada"); break;
            case KCEventTypeLog.EVENT_KEY_UNKNOWN: sRetVal = Localizer.ml_string(328, "Clau desconeguda"); break;
            case KCEventTypeLog.EVENT_KEY_REQ_DENIED: sRetVal = Localizer.ml_string(329, "Sol·licitud de clau denegada"); break;
            case KCEventTypeLog.EVENT_KEY_NOT_PICKED: sRetVal = Localizer.ml_string(330, "Clau no retirada"); break;
            case KCEventTypeLog.EVENT_KEY_REMOVED: sRetVal = Localizer.ml_string(331, "Clau desenganxada del dispositiu"); break;
            case KCEventTypeLog.EVENT_LOGIN_ERROR: sRetVal = Localizer.ml_string(332, "Error a l'hora d'entrar a l'aplicació"); break;
            case KCEventTypeLog.EVENT_AUTO_LOGOFF: sRetVal = Localizer.ml_string(333, "Tancament automàtic de sessió"); break;
            case KCEventTypeLog.EVENT_DOOR_OPEN_NO_VALID_USER: sRetVal = Localizer.ml_string(334, "La porta s'ha obert sense autorització de cap usuari"); break;
            case KCEventTypeLog.EVENT_SETTINGS_APPLIED: sRetVal = Localizer.ml_string(335, "S'ha fet un canvi en la configuració de la central"); break;
            case KCEventTypeLog.EVENT_NETWORK_NO_CONNECTION: sRetVal = Localizer.ml_string(336, "Connexió amb el servidor perduda"); break;
            case KCEventTypeLog.EVENT_NETWORK_SERVER_UNREACHABLE: sRetVal = Localizer.ml_string(337, "El servidor ha estat desconnectat de la xarxa"); break;
            case KCEventTypeLog.EVENT_NETWORK_OTHER_ERROR: sRetVal = Localizer.ml_string(338, "Error desconegut a la xarxa"); break;
            case KCEventTypeLog.EVENT_USB_READ_ERROR: sRetVal = Localizer.ml_string(339, "Error en la lectura de la clau"); break;
            case KCEventTypeLog.EVENT_USB_WRITE_ERROR: sRetVal = Localizer.ml_string(340, "Error en la escriptura de la clau"); break;
            case KCEventTypeLog.EVENT_BARCODE_READER_ERROR: sRetVal = Localizer.ml_string(341, "Error al lector de codi de barres"); break;
            case KCEventTypeLog.EVENT_uCONTROLLER_ERROR: sRetVal = Localizer.ml_string(342, "Error al microcontrolador"); break;
            case KCEventTypeLog.EVENT_INTERNAL_BOARD_ERROR: sRetVal = Localizer.ml_string(343, "Error a la placa interna"); break;

            case KCEventTypeLog.EVENT_GET_EVENTS: sRetVal = Localizer.ml_string(344, "Descarregament d'esdeveniments"); break;
            case KCEventTypeLog.EVENT_GET_REGISTER: sRetVal = Localizer.ml_string(345, "Descarregament de registres"); break;
            case KCEventTypeLog.EVENT_PUT_USERS: sRetVal = Localizer.ml_string(346, "Pujada d'usuaris"); break;
            case KCEventTypeLog.EVENT_PUT_KEYS: sRetVal = Localizer.ml_string(347, "Pujada de claus"); break;
            case KCEventTypeLog.EVENT_PUT_CONFIG: sRetVal = Localizer.ml_string(348, "Pujada de la configuració"); break;

            case KCEventTypeLog.EVENT_REQUEST_DATE_TIME: sRetVal = Localizer.ml_string(349, "Demanada data i hora"); break;
            case KCEventTypeLog.EVENT_SET_DATE_TIME: sRetVal = Localizer.ml_string(350, "Establerta la data i hora"); break;
            case KCEventTypeLog.EVENT_DO_LOGON: sRetVal = Localizer.ml_string(351, "Entrada al teclat"); break;
            case KCEventTypeLog.EVENT_DO_DOOR_OPEN: sRetVal = Localizer.ml_string(352, "Porta oberta"); break;
            case KCEventTypeLog.EVENT_DO_GET_KEY: sRetVal = Localizer.ml_string(353, "Sol·licitud de clau"); break;
            case KCEventTypeLog.EVENT_19_INCH_BOARD_ERROR: sRetVal = Localizer.ml_string(354, "Error a la placeta 19/Inch"); break;
            case KCEventTypeLog.EVENT_REMOTE_RELEASE: sRetVal = Localizer.ml_string(283, "Alliberament remot"); break;
            case KCEventTypeLog.NOT_ALL_KEYS_RETURNED: sRetVal = Localizer.ml_string(1963, "Claus pendents de devolució!"); break;

            default: sRetVal = string.Format(Localizer.ml_string(355, "Event {0}"), ke); break;
        }

        return sRetVal;
    }

    /// <summary>
    /// Scans today and the next six days, each at midnight, and returns the first date whose
    /// weekday flag is not set in f. With Monday to Friday set and today a Wednesday, Wednesday
    /// through Friday are skipped and Saturday 00:00 is returned. If today is Saturday, today's
    /// midnight is returned.
    /// </summary>
    internal static DateTime NextActiveDay(ActiveDays f)
    {
        DateTime dtRetVal = DateTime.MaxValue;

        // With every weekday set there is no such day, so DateTime.MaxValue is returned as the
        // no-result value.
        if (f != (ActiveDays.Sunday | ActiveDays.Monday | ActiveDays.Tuesday | ActiveDays.Wednesday | ActiveDays.Thursday | ActiveDays.Friday | ActiveDays.Saturday))
        {
            ActiveDays f2 = ActiveDays.Sunday;
            var now = DateTime.Now;
            DateTime dtToday = new DateTime(now.Year, now.Month, now.Day, 0, 0, 0);

            // Busquem, des d'avui i en els 7 dies següents, el primer dia que no estigui marcat
            for (int i = 0; i < 7; i++)
            {
                // Avui als tants 0
                DateTime dtCCDay = new DateTime(dtToday.Year, dtToday.Month, dtToday.Day, 0, 0, 0).AddDays(i);

                switch (dtCCDay.DayOfWeek)
                {
                    case DayOfWeek.Sunday: f2 = ActiveDays.Sunday; break;
                    case DayOfWeek.Monday: f2 = ActiveDays.Monday; break;
                    case DayOfWeek.Tuesday: f2 = ActiveDays.Tuesday; break;
                    case DayOfWeek.Wednesday: f2 = ActiveDays.Wednesday; break;
                    case DayOfWeek.Thursday: f2 = ActiveDays.Thursday; break;
                    case DayOfWeek.Friday: f2 = ActiveDays.Friday; break;
                    case DayOfWeek.Saturday: f2 = ActiveDays.Saturday; break;
                }


                // The loop stops at the first unset day, so later unset days are never considered.
                if (!f.HasFlag(f2))
                {
                    dtRetVal = dtCCDay;
                    break;
                }
            }
        }

        return dtRetVal;
    }
}
