/*
 * Writes an image straight into the HTTP response as raw bytes. Page_Load decides which table to
 * read from whichever request parameter is present, checked in the order UserId, SourceID, KeyId,
 * and takes the stored binary image for that ID. Images under five bytes, or missing ones, are
 * replaced by a default file. GetImageType then picks the content type from the leading bytes, and
 * any exception is written out as plain text. InitializeCulture sets the page culture from session
 * values before loading.
 */
using System;
using System.IO;
using System.Data.Linq;
using System.Linq;
using NorneRia.Classes;

namespace NorneRia
{
    public class Image : System.Web.UI.Page
    {
        private static NLog.Logger logger = NLog.LogManager.GetCurrentClassLogger();

        protected void Page_Load(object sender, EventArgs e)
        {
            try
            {
                KCDataDataContext db = WebHelpers.CreateDataContext();

                string sourceParam = Request.Params["SourceID"];
                int ownerid = 0;
                // TryParse leaves 0 when the parameter is missing or not numeric, so for example
                // SourceID=abc looks up ID 0 instead of failing.
                int.TryParse(sourceParam, out ownerid);

                string userParam = Request.Params["UserId"];
                int id = 0;
                int.TryParse(userParam, out id);

                string keyParam = Request.Params["KeyId"];
                int keyId = 0;
                int.TryParse(keyParam, out keyId);

                byte[] b = new byte[] { };

                // This tests whether the raw parameter is present, not whether it parsed, so
                // UserId wins whenever it is sent, even alongside SourceID or KeyId.
                if (userParam != null)
                {
                    // FirstOrDefault gives null when no row matches, and the null check below
                    // leaves b empty in that case.
                    System.Data.Linq.Binary i = db.Users.Where(m => m.ID == id).Select(m => m.UserImage).FirstOrDefault();
                    if (i != null && i.Length > 0)
                    {
                        b = i.ToArray();
                    }
                }
                else if (sourceParam != null)
                {
                    System.Data.Linq.Binary i = db.KeyChains.Where(m => m.ID == ownerid).Select(m => m.Image).FirstOrDefault();
                    if (i != null && i.Length > 0)
                    {
                        b = i.ToArray();
                    }
                }
                else if (keyParam != null)
                {
                    System.Data.Linq.Binary i = db.Keys.Where(m => m.ID == keyId).Select(m => m.Image).FirstOrDefault();
                    if (i != null && i.Length > 0)
                    {
                        b = i.ToArray();
                    }
                }

                // Anything shorter than five bytes, including an empty result, falls back to the
                // default picture, but only if that file exists on disk.
                if (b.Length < 5)
                {
                    string seriefilepath = Server.MapPath("Images/defaultuser.png");

                    if (File.Exists(seriefilepath))
                    {
                        b = File.ReadAllBytes(seriefilepath);
                    }
                }

                // Checked again because the default file may be missing or also be too short.
                if (b.Length >= 5)
                {
                    Response.ContentType = GetImageType(b);

                    Response.BinaryWrite(b);
                }
                else
                {
                    Response.Write("No Image Found");
                }
            }
            catch (Exception ex)
            {
                Response.Write("Error Occurred:" + ex.Message);
            }

            // Reached on both the success path and the error path.
            Response.Flush();
        }

        /// <summary>
        /// Only the first two bytes are compared: 42 4D gives bmp, FF D8 gives jpg and 89 50 gives
        /// png. Anything else, or fewer than five bytes, gives image/jpg, so a GIF would be
        /// labelled jpg.
        /// </summary>
        private String GetImageType(byte[] imageByte)
        {

            String file = "image/jpg";
            if (imageByte.Length > 4)
            {
                Byte[] buffer = imageByte; // byte buffer 
                int length = imageByte.Length; //length  
                int countbytes = 5;

                if (length >= countbytes)
                {

                    if (buffer[0] == 0x42 && buffer[1] == 0x4D)
                    { // 1 and 2 nd values in hex 
                        file = "image/bmp";
                    }
                    else if (buffer[0] == 0xFF && buffer[1] == 0xD8) // 1 and 2 nd values for jpg 
                    {

                        file = "image/jpg";
                    }
                    else if (buffer[0] == 0x89 && buffer[1] == 0x50) // 1 and 2 nd values for png
                    {
                        file = "image/png";
                    }
                    else
                    {
                        file = "image/jpg";
                    }
                }
            }
            return file;
        }

        /// <summary>
        /// Session values that are missing or empty leave the page's default culture and UI culture
        /// unchanged.
        /// </summary>
        protected override void InitializeCulture()
        {
            string culture = (string)Session["thiskeychainCulture"];
            string uiCulture = (string)Session["thiskeychainUICulture"];

            if (culture != null && culture.Length > 0)
            {
                this.Page.Culture = culture;
            }

            if (uiCulture != null && uiCulture.Length > 0)
            {
                this.Page.UICulture = uiCulture;
            }
        }
    }
}
