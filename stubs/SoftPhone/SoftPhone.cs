// Stand-in for the soft phone (a SIP client on the manager's machine, which is not rebuilt here):
// it holds the account and whether the phone is registered with it.
namespace SoftPhone
{
    public class SoftPhone
    {
        public string Server { get; set; }

        public string Login { get; set; }

        public string Password { get; set; }

        public bool IsRegistered { get; private set; }

        public bool Register()
        {
            IsRegistered = !string.IsNullOrWhiteSpace(Server) && !string.IsNullOrWhiteSpace(Login) &&
                           !string.IsNullOrEmpty(Password);
            return IsRegistered;
        }
    }
}
