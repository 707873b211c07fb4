/*
 * Builds a 250 by 300 window, attaches a FormMove to it before it is shown, then runs its message
 * loop.
 */
using System;
using System.Windows.Forms;
using System.Drawing;

namespace MoveForm
{
    static class Program
    {
        [STAThread]
        static void Main()
        {
            Form form = new Form();
            form.Text = "FormMove";
            form.Size = new Size(250, 300);

            FormMove formMove = new FormMove();
            formMove.Form = form;

            Application.Run(form);
        }
    }
}
