/*
 * Converts MailMessage objects into MailQueue rows and saves them in one batch through a new data
 * context. Each row is marked as queued, with the current time.
 */
using NorneRia.Classes;
using NLog;
using System;
using System.Collections.Generic;
using System.Data.Linq;
using System.Net.Mail;

internal static class MailQueueWriter
{
    private static Logger Logger = LogManager.GetCurrentClassLogger();

    internal static void QueueMails(List<MailMessage> olm)
    {
        // Compte amb maniobrar amb la col·lecció sospitosa!
        if (olm == null || olm.Count == 0)
            return;

        try
        {
            KCDataDataContext l2cnn = WebHelpers.CreateDataContext();

            foreach (MailMessage mm in olm)
            {
                MailQueue mq = new MailQueue();

                // A message without a From address is stored with the placeholder sender shown.
                mq.MailFrom = mm.From?.Address ?? "<Desconegut>";

                // Recipient lists are joined with semicolons, so two To addresses become
                // "a@x;b@y". A column stays null when its collection is empty.
                foreach (var v in mm.To)
                {
                    if (mq.MailTo == null)
                        mq.MailTo = string.Empty;

                    if (mq.MailTo.Length > 0)
                        mq.MailTo += ";";

                    mq.MailTo += v.Address;
                }

                foreach (var v in mm.CC)
                {
                    if (mq.MailCC == null)
                        mq.MailCC = string.Empty;

                    if (mq.MailCC.Length > 0)
                        mq.MailCC += ";";

                    mq.MailCC += v.Address;
                }

                foreach (var v in mm.Bcc)
                {
                    if (mq.MailBCC == null)
                        mq.MailBCC = string.Empty;

                    if (mq.MailBCC.Length > 0)
                        mq.MailBCC += ";";

                    mq.MailBCC += v.Address;
                }

                mq.MailSubject = mm.Subject;
                mq.MailBody = mm.Body;
                mq.MailBodyIsHTML = mm.IsBodyHtml;

                mq.Queued = true;
                mq.QueuedOn = DateTime.Now;

                l2cnn.MailQueues.InsertOnSubmit(mq);
            }

            // ContinueOnConflict attempts every insert before reporting conflicts. Any exception
            // is logged and swallowed, so callers get no signal that mails were not queued.
            l2cnn.SubmitChanges(ConflictMode.ContinueOnConflict);
        }
        catch (Exception ex)
        {
            Logger.Error(ex, "MailFunctions.QueueMessages");
        }
    }
}
