// Stand-in for SimpleImpersonation: running code as another Windows user. There is no Windows logon here: the returned
// context does not change the user, so the code inside runs as the current user, and disposing it ends nothing.
using System;

namespace SimpleImpersonation
{
    public enum LogonType { Interactive = 2, Network = 3, Batch = 4, Service = 5, NetworkCleartext = 8, NewCredentials = 9 }

    public sealed class Impersonation : IDisposable
    {
        public readonly string Domain;
        public readonly string Username;
        public readonly LogonType LogonType;

        Impersonation(string domain, string username, LogonType logonType)
        {
            Domain = domain;
            Username = username;
            LogonType = logonType;
        }

        public static Impersonation LogonUser(string domain, string username, string password, LogonType logonType)
        {
            return new Impersonation(domain, username, logonType);
        }

        public void Dispose() { }
    }
}
