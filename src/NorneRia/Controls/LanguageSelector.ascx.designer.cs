namespace NorneRia.Controls
{
    public partial class LanguageSelector
    {
        protected global::System.Web.UI.WebControls.DropDownList ddlLang;
    }
}
