using NorneRia.Classes;
using static NorneRia.Classes.KCEnums;
using System;
using System.Linq;
using System.Net.Mail;

internal static partial class EventService
{
    /// <summary>
    /// Takes the first enabled alert filter, in Order, whose set conditions all fit the event,
    /// and gives its alert level to the event's record.
    /// </summary>
    internal static void LoadEventFilters(KCDataDataContext context, LogEntry entry)
    {
        entry.Filter = context.AlertFilters.Where(f => f.Enabled).OrderBy(f => f.Order).ToList().FirstOrDefault(f =>
            (f.KCEventType == null || f.KCEventType == (byte)entry.LogType)
            && (f.KeyConductorID == null || f.KeyConductorID == entry.KeyConductorID)
            && (f.UserID == null || f.UserID == entry.UserID)
            && (f.SolviRioID == null || f.SolviRioID == entry.SolviRioID)
            && (f.TimeFrom == null || f.TimeTo == null || IsHourInRange(f.TimeFrom.Value, f.TimeTo.Value, entry.Timestamp))
            && (f.ActiveFlag == null || IsActiveOn((ActiveDays)f.ActiveFlag.Value, entry.Timestamp)));

        if (entry.EventRecord != null)
            entry.EventRecord.AlertLevel = entry.AlertLevel;
        if (entry.RegistrationRecord != null)
            entry.RegistrationRecord.AlertLevel = entry.AlertLevel;
    }

    /// <summary>
    /// The alert mail of the event's filter: to the filter's addresses (or the default ones) and,
    /// if the filter says so, to the event's user. Null when it cannot be made.
    /// </summary>
    internal static MailMessage LoadMessage(KCDataDataContext context, LogEntry entry)
    {
        try
        {
            DBSettings settings = new DBSettings(context);
            MailMessage msg = new MailMessage();

            if (settings.MailServerFromAddress.Length > 0)
                msg.From = new MailAddress(settings.MailServerFromAddress);

            string to = string.IsNullOrWhiteSpace(entry.Filter.MailTo) ? settings.AlertDefaultMailTo : entry.Filter.MailTo;
            if (to.Trim().Length > 0)
                msg.To.Add(to.Replace(';', ','));

            if (entry.Filter.MailToUser == true)
            {
                User user = context.Users.FirstOrDefault(u => u.ID == entry.UserID);
                if (user != null && !string.IsNullOrWhiteSpace(user.EMail1))
                    msg.To.Add(new MailAddress(user.EMail1, user.Username));
            }

            msg.Subject = string.IsNullOrWhiteSpace(entry.Filter.MailSubject) ? GetLogDescription(entry.LogType) : entry.Filter.MailSubject;
            msg.Body = string.Format("{0:G}\r\n{1}\r\n{2}", entry.Timestamp, GetLogDescription(entry.LogType), entry.LogMessage);
            return msg;
        }
        catch (Exception ex)
        {
            Log.Warn(ex, "LoadMessage");
            return null;
        }
    }

    /// <summary>
    /// Logs a key picked (removed) or returned at a key conductor as a registration.
    /// </summary>
    internal static void InventorySessionStore(KCDataDataContext context, int userID, int keyConductorID, int keyChainID, bool picked, bool returned)
    {
        if (!picked && !returned)
            return;

        KCEventTypeLog type = picked ? KCEventTypeLog.EVENT_KEY_REMOVED : KCEventTypeLog.EVENT_KEY_RETURNED;
        SaveLogEntry(context, new LogEntry()
        {
            Timestamp = DateTime.Now,
            LogMessage = GetLogDescription(type),
            UserID = userID,
            LogType = type,
            SolviRioID = keyChainID,
            KeyConductorID = keyConductorID,
        });
    }
}
