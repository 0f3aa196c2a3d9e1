/*
 * Carries a string through the MvvmLight messenger after login is submitted.
 */
using GalaSoft.MvvmLight.Messaging;

namespace SubVersionOne.Message
{
    public class LoginMessage : GenericMessage<string>
    {
        public LoginMessage(string content) : base(content)
        {
        }
    }
}
