// FreeTextBox stand-in: not the FreeTextBox rich-text editor. A multi-line text box under the real control's name,
// with the one member the pages use, Text, which posts back and round-trips. Built into src/bin/FreeTextBox.dll.
using System.Web.UI.WebControls;

namespace FreeTextBoxControls
{
    public class FreeTextBox : TextBox
    {
        public FreeTextBox()
        {
            TextMode = TextBoxMode.MultiLine;
            Rows = 12;
            Columns = 80;
        }
    }
}
