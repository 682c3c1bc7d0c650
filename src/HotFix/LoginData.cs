namespace HotFix
{
    /// <summary>The lab platform's login request.</summary>
    public class LoginData
    {
        public string userName;
        public string password;
    }
}
