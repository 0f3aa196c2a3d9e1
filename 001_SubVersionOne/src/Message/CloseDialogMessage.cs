/*
 * Carries a string through the MvvmLight messenger to close a dialog.
 */
using GalaSoft.MvvmLight.Messaging;

namespace SubVersionOne.Message
{
    public class CloseDialogMessage : GenericMessage<string>
    {
        public CloseDialogMessage(string content) : base(content)
        {
        }
    }
}
