// Stand-in for the host program's configuration wizard: a plain form with Finish and Cancel.
using System;
using System.Windows.Forms;
using DRAVEVIO.PCM.PCMInterfaces;

namespace DRAVEVIO.PCM.PCMConfigurationWizard
{
    public enum Status { Default }

    public interface IPCMConfigurationWizardBroker { }

    public class PCMConfigurationWizard : Form
    {
        public event EventHandler FinishClick;
        public event EventHandler CancelClick;

        public PCMConfigurationWizard(IPCMNavigatorStructureObject nso)
        {
            Text = "Configuration Wizard - " + nso.Caption;
            Button finish = new Button { Text = "Finish", DialogResult = DialogResult.OK, Left = 10, Top = 10 };
            Button cancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel, Left = 100, Top = 10 };
            finish.Click += (s, e) => FinishClick?.Invoke(this, e);
            cancel.Click += (s, e) => CancelClick?.Invoke(this, e);
            Controls.Add(finish);
            Controls.Add(cancel);
        }

        public Status EnableNextButton { get; set; }
    }
}
