// Stand-in for Android.Accounts.AccountAuthenticatorActivity: an activity of an account authenticator (a plain activity here).
using System;
using Android.Runtime;

namespace Android.Accounts
{
    public partial class AccountAuthenticatorActivity : Android.App.Activity
    {
        public AccountAuthenticatorActivity()
        {
        }

        protected AccountAuthenticatorActivity(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }
    }
}
