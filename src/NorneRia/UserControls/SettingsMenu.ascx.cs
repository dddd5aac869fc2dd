namespace NorneRia.UserControls
{
    public partial class SettingsMenu : System.Web.UI.UserControl
    {
    }
}
