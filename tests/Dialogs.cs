using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace Tests
{
    /// <summary>
    /// Answers the windows a handler opens, as a person would: each answer clicks a button by its
    /// text in the next window that shows; "file:PATH" types PATH into a file dialog and opens it.
    /// </summary>
    public static class Dialogs
    {
        public static List<string> Answer(params string[] answers)
        {
            Queue<string> queue = new Queue<string>(answers);
            List<string> seen = new List<string>();
            HashSet<Form> answered = new HashSet<Form>();
            Timer timer = new Timer { Interval = 100 };
            timer.Tick += (s, e) =>
            {
                Form form = Application.OpenForms.Cast<Form>().LastOrDefault(f => f.Visible && !answered.Contains(f));
                if (form == null)
                    return;
                answered.Add(form);
                seen.Add(form.Text);
                string answer = queue.Dequeue();
                if (queue.Count == 0)
                    timer.Stop();
                if (answer.StartsWith("file:"))
                {
                    foreach (ComboBox name in Controls(form).OfType<ComboBox>().Where(c => c.DropDownStyle == ComboBoxStyle.DropDown))
                        name.Text = answer.Substring(5);
                    answer = "Open";
                }
                Controls(form).OfType<Button>().First(b => b.Text.Replace("&", "") == answer).PerformClick();
            };
            timer.Start();
            return seen;
        }

        private static IEnumerable<Control> Controls(Control parent)
        {
            foreach (Control child in parent.Controls)
            {
                yield return child;
                foreach (Control grandChild in Controls(child))
                    yield return grandChild;
            }
        }
    }
}
