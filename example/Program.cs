using System;
using System.Drawing;
using System.Windows.Forms;


namespace dwmGlassBar.Example
{
    /// <summary>
    /// A form with a glassBar: two items with icons, a separator, a Main item with an overlay and
    /// a disabled item. A click puts the item's text in the title.
    /// </summary>
    static class Program {
        [STAThread]
        static void Main() {
            Form form = new Form();
            form.Text = "dwmGlassBar example";
            form.ClientSize = new Size(300, 70);
            form.BackColor = Color.FromArgb(40, 70, 110);

            glassBar bar = new glassBar();
            bar.Dock = DockStyle.Fill;
            Add(form, bar, new glassBarItem(), "Information", SystemIcons.Information);
            Add(form, bar, new glassBarItem(), "Warning", SystemIcons.Warning);
            Add(form, bar, new glassBarItem(), "-", null);
            Add(form, bar, new glassBarItem(GlassBarItemType.Main, SystemIcons.Asterisk.ToBitmap()), "Main", SystemIcons.Application);
            Add(form, bar, new glassBarItem(), "Question", SystemIcons.Question).Enabled = false;

            form.Controls.Add(bar);
            Application.Run(form);
        }

        static glassBarItem Add(Form form, glassBar bar, glassBarItem item, string text, Icon icon) {
            item.Text = text;
            item.Icon = (icon != null) ? icon.ToBitmap() : null;
            item.Click += delegate { form.Text = item.Text; };
            bar.Items.Add(item);
            return item;
        }
    }
}
