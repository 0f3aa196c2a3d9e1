using System.Windows.Forms;
using System.Windows.Forms.Integration;
using GalaSoft.MvvmLight.Messaging;
using SubVersionOne.Message;

namespace SubVersionOne
{
    /// <summary>
    /// The commit dialog: a WinForms form around WorkItemsView. It closes with OK and the
    /// message when MainStatic raises OnClose, and with Cancel on a CloseDialogMessage.
    /// </summary>
    public class FormHost : Form
    {
        public string Message { get; private set; }

        public FormHost()
        {
            Text = Constants.AppName;
            Width = 600;
            Height = 450;
            Controls.Add(new ElementHost { Dock = DockStyle.Fill, Child = new WorkItemsView() });
            ViewModelLocator.MainStatic.OnClose += Main_OnClose;
            Messenger.Default.Register<CloseDialogMessage>(this, m => DialogResult = DialogResult.Cancel);
            // MainStatic outlives the dialog, so the form stops listening when it closes.
            FormClosed += (s, e) =>
            {
                ViewModelLocator.MainStatic.OnClose -= Main_OnClose;
                Messenger.Default.Unregister(this);
            };
        }

        void Main_OnClose(object sender, string message)
        {
            Message = message;
            DialogResult = DialogResult.OK;
        }
    }
}
