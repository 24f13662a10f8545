using System;
using System.Threading;
using System.Windows.Forms;

/// <summary>
/// Answers the next message box as a person would: it waits for the box's window and clicks the button of the answer.
/// </summary>
static class DialogAnswer
{
    public static void ClickWhenShown(DialogResult answer)
    {
        Thread answering = new Thread(() =>
        {
            for (int attempt = 0; attempt < 100; attempt++)
            {
                Thread.Sleep(100);

                if (Application.OpenForms.Count > 0)
                {
                    Form form = Application.OpenForms[0];
                    form.BeginInvoke((Action)(() =>
                    {
                        foreach (Control control in form.Controls)
                        {
                            if (control is Button button && button.Text == answer.ToString())
                            {
                                button.PerformClick();
                            }
                        }
                    }));
                    return;
                }
            }
        });
        answering.IsBackground = true;
        answering.Start();
    }
}
