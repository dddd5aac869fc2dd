/*
 * Holds stateless helpers for the web pages, covering data access, permission checks and request
 * inspection. The data helpers take a KCDataDataContext supplied by the caller, such as one from
 * CreateDataContext, and query it with LINQ. The request helpers read HttpContext.Current or the
 * given Page, so they only work while a request is being handled. HasPermission is the one helper
 * that changes how a request proceeds: it redirects to the manager control page when the role
 * lacks the permission.
 */
using System;
using System.Linq;
using System.Data.Linq;
using System.Collections.Generic;
using System.Linq.Expressions;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Configuration;

using NorneRia.Classes;
using NorneRia.Properties;

internal static class WebHelpers
{
	#region Extensões

	/// <summary>
	/// Encontra e retorna um controle dentro da página através de seu ID.
	/// </summary>
    internal static Control FindControlById(this Control Root, string Id, int level = 0) 
	{
        // Searches depth-first, checking a control before its children, and returns the first
        // control whose ID matches. Controls in different naming containers can share an ID, so
        // only the earliest one in tree order is found, and the result is null when none matches.
        Control Ctrl = null;
		
        // Compares the plain ID, not UniqueID or ClientID. A null Id therefore matches the first
        // control that has no ID set.
        if (Root.ID == Id) 
		{
            return Root;
        }
        else if (Root.HasControls()) 
		{
            foreach (Control ctl in Root.Controls) 
			{
                Ctrl = FindControlById(ctl, Id, level + 1);
                if (Ctrl != null) 
				{
					return Ctrl;
				} 
            }
        }
		return null;
    }
	#endregion


	/// <summary>
	/// Cria e Retorna o DataContext KCData.
	/// </summary>
	internal static KCDataDataContext CreateDataContext() 
	{
		// Returns a new context on each call, which the caller owns. If no connection string with
		// the configured name exists, the indexer returns null and reading ConnectionString
		// throws.
		return new KCDataDataContext(ConfigurationManager.ConnectionStrings[Settings.ConnectionStringName].ConnectionString);
	}

    /// <summary>
    /// Localiza o primeiro slot disponivel para sincronizacao de um KeyConductor.
    /// </summary>
    internal static int FindFreeSlot(KCDataDataContext _context, int keyConductor_ID) 
	{
        // A result of 0 means no free slot was found, because slots are numbered from 1.
        byte newSlot = 0;
        int availableFromSlot = 1;

        // Loads only the slots already bound to this conductor. Rows with a null slot are left
        // out, so they occupy no slot.
        List<int?> usedSlots = _context.Bound_KeyConductor_KeyChains.Where(c => c.KeyConductor_ID == keyConductor_ID && c.Slot.HasValue).Select(c => c.Slot).ToList();

        KeyConductor keyConductor = _context.KeyConductors.Where(k => k.ID == keyConductor_ID).FirstOrDefault();
        // When the conductor has no Slots value the range defaults to 12. Any larger value is
        // capped at 180. For example, Slots = 200 searches 1 through 180, and Slots = 0 skips the
        // loop and returns 0.
        int availableToSlot = 12;
        if (keyConductor.Slots != null)	availableToSlot = keyConductor.Slots.Value;
        if (availableToSlot > 180) availableToSlot = 180;

        //localiza o primeiro slot disponivel.
        for (int i = availableFromSlot; i <= availableToSlot; i++)
        {
            // Returns the lowest free number. With Slots null and used slots {1, 2, 4}, the loop
            // stops at i = 3 and returns 3. With slots 1 through 12 all used, it returns 0.
            if (!usedSlots.Contains(i)) 
			{
                newSlot = (byte)i;
                break;
            }
        }

        return newSlot;
    }

    /// <summary>
    /// Verifica se existe permissão sobre o recurso solicitado identificado na classe enum Permission.
    /// </summary>
    [System.Diagnostics.DebuggerStepThrough]
    internal static bool HasPermission(KCDataDataContext _context, Role role, RolePermission permission) 
	{
		// Starts as false, so a null role or a permission with no case below counts as denied.
		bool result = false;
        try
        {
            if (role != null)
                switch (permission)
                {
                    case RolePermission.CanViewStatus:
                        result = role.CanViewStatus;
                        break;

                    case RolePermission.CanRemoteRelease:
                        result = role.CanRemoteRelease;
                        break;

                    case RolePermission.CanViewUsers:
                        result = role.CanViewUsers;
                        break;

                    case RolePermission.CanEditUsers:
                        result = role.CanEditUsers;
                        break;

                    case RolePermission.CanViewGroups:
                        result = role.CanViewGroups;
                        break;

                    case RolePermission.CanEditGroups:
                        result = role.CanEditGroups;
                        break;

                    case RolePermission.CanViewKeyCops:
                        result = role.CanViewKeyCops;
                        break;

                    case RolePermission.CanEditKeyCops:
                        result = role.CanEditKeyCops;
                        break;

                    case RolePermission.CanViewKeyConductors:
                        result = role.CanViewKeyConductors;
                        break;

                    case RolePermission.CanEditKeyConductors:
                        result = role.CanEditKeyConductors;
                        break;

                    case RolePermission.CanSyncKeyConductors:
                        result = role.CanSyncKeyConductors;
                        break;

                    case RolePermission.CanExecuteInventory:
                        result = role.CanExecuteInventory;
                        break;

                    case RolePermission.CanViewSites:
                        result = role.CanViewSites;
                        break;

                    case RolePermission.CanEditSites:
                        result = role.CanEditSites;
                        break;

                    case RolePermission.CanEditSettings:
                        result = role.CanEditSettings;
                        break;

                    case RolePermission.CanEditAlerts:
                        result = role.CanEditAlerts;
                        break;

                    case RolePermission.CanEditReports:
                        result = role.CanEditReports;
                        break;

                    case RolePermission.CanEditRoles:
                        result = role.CanEditRoles;
                        break;

                    case RolePermission.CanViewReservations:
                        // The general reservation view is granted when any of the four specific
                        // reservation rights is present.
                        result = role.CanViewAllReservations || role.CanEditAllReservations || role.CanViewOwnReservations || role.CanEditOwnReservations;
                        break;

                    case RolePermission.CanViewAllReservations:
                        result = role.CanViewAllReservations;
                        break;

                    case RolePermission.CanEditAllReservations:
                        result = role.CanEditAllReservations;
                        break;

                    case RolePermission.CanViewOwnReservations:
                        result = role.CanViewOwnReservations;
                        break;

                    case RolePermission.CanEditOwnReservations:
                        result = role.CanEditOwnReservations;
                        break;

                    case RolePermission.CanDelete:
                        result = role.CanDelete;
                        break;

                    case RolePermission.CanViewOwnProfile:
                        result = role.CanViewOwnProfile;
                        break;

                    case RolePermission.CanEditOwnCredentials:
                        result = role.CanEditOwnCredentials;
                        break;

                    case RolePermission.CanEditOwnProfile:
                        result = role.CanEditOwnProfile;
                        break;

                    case RolePermission.CanViewReports:
                        result = role.CanViewReports;
                        break;

                    case RolePermission.CanEditConfig:
                        // Any one of the five configuration edit rights grants CanEditConfig. The
                        // non-short-circuit | gives the same result here because every operand is
                        // a plain bool property.
                        result = role.CanEditSites | role.CanEditSettings | role.CanEditAlerts | role.CanEditReports | role.CanEditRoles;
                        break;
                }

            if (!result)
            {
				string redirectPage = "~/ManagerControl.aspx";
                // With endResponse set to true, Redirect ends the request by throwing, so End and
                // the return normally do not run when access is denied. The empty catch also
                // absorbs other failures, such as a missing HttpContext, and the method then
                // returns the current result.
                HttpContext.Current.Response.Redirect(redirectPage, true);
                HttpContext.Current.Response.End();
            }
        }
        catch (Exception) { }
		return result;
    }

	/// <summary>
	/// Verifica o digito verificador de um codigo de 12 posicoes.
	/// </summary>
	internal static bool IsValidCheckDigit(string code) 
	{
		int peso;
		int soma;
		int digito;

		// A null code throws on Length before this test. Any length other than 12 is rejected.
		if (code.Length != 12) 
			return false;

		if (code.StartsWith(EncodedStringTable.GetEntry(8243)))
		{
			// Weights run from 12 down to 2 across the first eleven characters. Each character
			// must be a decimal digit, or Int32.Parse throws FormatException, which is not caught
			// here.
			peso = 12;
			soma = 0;

			for (int i = 0; i < 11; i++)
			{
				soma += Int32.Parse(code[i].ToString()) * peso;
				peso--;
			}

			digito = Int32.Parse(code[11].ToString());

			// The weighted sum modulo 11 must equal the twelfth digit. For example, a sum of 80
			// gives 80 % 11 = 3, so the last digit must be 3. A remainder of 10 can never match a
			// single digit, so such codes fail.
			return soma % 11 == digito;
		}

		// Codes with this other prefix are accepted with only the length test, and no digit check.
		if (code.StartsWith(EncodedStringTable.GetEntry(8241)))
			return true;

		return false;
	}


    /// <summary>
    /// Retorna o evento que disparou o postBack.
    /// </summary>
    internal static string FindPostBackButtonId(Page page) 
	{
		Control postBackControlInstance = null;
        // __EVENTTARGET is filled by the __doPostBack script used by controls such as LinkButton.
        // It is empty when a submit button or image button caused the postback.
        string postBackControlName = page.Request.Params["__EVENTTARGET"];
        if (postBackControlName != null && postBackControlName != String.Empty)
        {
            postBackControlInstance = page.FindControl(postBackControlName);
        }
        else
        {
            Control formControlInstance = null;
            // handle the Button control postbacks
            for (int i = 0; i < page.Request.Form.Count; i++)
            {
                // An ImageButton posts its click coordinates as name.x and name.y. Dropping the
                // last two characters recovers the control name that FindControl needs.
                if ((page.Request.Form.Keys[i].EndsWith(".x")) || (page.Request.Form.Keys[i].EndsWith(".y")))
                {
                    postBackControlName = page.Request.Form.Keys[i].Substring(0, page.Request.Form.Keys[i].Length - 2);
                    formControlInstance = page.FindControl(postBackControlName);
                }
                else
                {
                    formControlInstance = page.FindControl(page.Request.Form.Keys[i]);
                }
                // The first Button or ImageButton found in form key order wins. A regular submit
                // button posts only its own name, so at most one button key is normally present.
                if (formControlInstance is Button || formControlInstance is ImageButton)
                {
                    postBackControlInstance = formControlInstance;
                    break;
                }
            }
        }
		// Returns null when no control was found, and also when the control found has no ID.
		return postBackControlInstance?.ID;
    }

    /// <summary>
    /// Retorna o IP real do request mesmo passando por proxy.
    /// </summary>
    internal static String GetClientIpAddress()
    {
        try
        {
            HttpContext context = HttpContext.Current;
           
            // X-Forwarded-For holds a comma-separated list that starts with the client address and
            // adds each proxy's address after it.
            string ipList = context.Request.ServerVariables["HTTP_X_FORWARDED_FOR"];
            if (!string.IsNullOrEmpty(ipList))
            {
                string[] ipArray = ipList.Split(',');
                // Split always returns at least one element for a non-empty string, so this test
                // always passes. The first entry is returned without trimming.
                if (ipArray.Length > 0)
                {                    
                    return ipArray[0];
                }                
            }
            // Without the forwarded header, this is the address of the peer that connected
            // directly, which is a proxy when one is in the path.
            return context.Request.ServerVariables["REMOTE_ADDR"];
        }
        catch (Exception)
        {
            // On any failure, such as running outside a request, a fixed text is returned instead
            // of an address, so callers always receive a non-null string.
            return "IP Indisponivel";
        }
    }
}
