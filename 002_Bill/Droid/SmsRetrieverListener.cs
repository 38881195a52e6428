using System.Text.RegularExpressions;
using Android.Content;
using Bill.Services.PaiementMobile;
using GalaSoft.MvvmLight.Messaging;
using static Bill.Tools.Messages.Msg;

namespace Bill.Droid
{
    /// <summary>
    /// Waits for the next SMS that Play services' SMS retriever hands the app, and passes the code
    /// it carries to the screen waiting for it (AutoOTPForAndroid). The retriever hands one SMS per
    /// request.
    /// </summary>
    public class SmsRetrieverListener : IListenToSmsRetriever
    {
        public const string SmsRetrievedAction = "com.google.android.gms.auth.api.phone.SMS_RETRIEVED";
        public const string ExtraSmsMessage = "com.google.android.gms.auth.api.phone.EXTRA_SMS_MESSAGE";

        SmsReceiver _receiver;

        public void ListenToSmsRetriever()
        {
            if (_receiver != null)
                return;
            _receiver = new SmsReceiver(this);
            Android.App.Application.Context.RegisterReceiver(_receiver, new IntentFilter(SmsRetrievedAction));
        }

        class SmsReceiver : BroadcastReceiver
        {
            readonly SmsRetrieverListener _owner;

            public SmsReceiver(SmsRetrieverListener owner) => _owner = owner;

            public override void OnReceive(Context context, Intent intent)
            {
                context.UnregisterReceiver(this);
                _owner._receiver = null;
                Match code = Regex.Match(intent.GetStringExtra(ExtraSmsMessage) ?? "", @"\d{4,8}");
                if (code.Success)
                    Messenger.Default.Send(new AutoOTPForAndroid { Code = code.Value });
            }
        }
    }
}
