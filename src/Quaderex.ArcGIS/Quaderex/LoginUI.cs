using System.Windows.Forms;

namespace Quaderex
{
    /// <summary>
    /// Login window of the add-in; the login itself is the viewer's own login panel.
    /// </summary>
    internal class LoginUI : Form
    {
    }
}
