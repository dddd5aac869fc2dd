using System.Web.UI;

namespace NorneRia {

    public partial class AddEditRole : Page {
    }
}
