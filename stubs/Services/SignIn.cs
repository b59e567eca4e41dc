// Stand-in for the platform sign-in service: the signed-in user is the OS user.
using System;

namespace Services
{
    public static class SignIn
    {
        public static string UserName => Environment.UserName;
    }
}
