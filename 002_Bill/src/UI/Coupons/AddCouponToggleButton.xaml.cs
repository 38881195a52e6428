/*
 * A tappable Xamarin.Forms control that carries a coupon command and its parameter as bindable
 * properties. When a tap reaches Handle_Tapped, it first raises CommandAsked and then runs Command
 * with CommandParameter. IsChecked and CanAdd are only stored here, so any use of them lies
 * outside this code-behind.
 */
#region 

using System;
using Bill.Models.Coupons;
using Bill.Services;
using Bill.Data;
using Xamarin.Forms.Xaml;
using Bill.Core;
using static Bill.Services.NorlavexService;
using static Bill.Tools.Messages.Msg;
using GalaSoft.MvvmLight.Messaging;
using Bill.Services.Statistics;
using Bill.Tools;
using Xamarin.Forms;
using Bill.Helpers;
using System.IO;
using Xamarin.Essentials;
using System.Runtime.InteropServices.ComTypes;

#endregion

namespace Bill.UI.Coupons
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AddCouponToggleButton
    {
        public AddCouponToggleButton()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The property is typed Command&lt;Coupon&gt;, so a bound command must be of that exact
        /// type. With the null default, a tap only raises CommandAsked.
        /// </summary>
        public static readonly BindableProperty CommandProperty = BindableProperty.Create(nameof(Command), typeof (Command<Coupon>),
           typeof (AddCouponToggleButton), null, BindingMode.TwoWay);

        /// <summary>
        /// Declared as object rather than Coupon, so whatever is bound here is passed to
        /// Command&lt;Coupon&gt;.Execute as it is.
        /// </summary>
        public static readonly BindableProperty CommandParameterProperty = BindableProperty.Create(nameof(CommandParameter), typeof(object),
            typeof(AddCouponToggleButton), null, BindingMode.TwoWay);

        public static readonly BindableProperty IsCheckedProperty = BindableProperty.Create(nameof(IsChecked), typeof(bool), typeof(AddCouponToggleButton),
            false, BindingMode.TwoWay);

        /// <summary>
        /// Defaults to true, unlike IsChecked, which defaults to false.
        /// </summary>
        public static BindableProperty CanAddProperty = BindableProperty.Create(nameof(CanAdd), typeof(bool), typeof(AddCouponToggleButton),
            true, BindingMode.TwoWay);

        public event EventHandler CommandAsked;

        /// <summary>
        /// Subscribers to CommandAsked run before the command executes. Both calls are
        /// null-conditional, so either one may be absent. Neither CanAdd nor IsChecked is checked,
        /// so a tap always goes through.
        /// </summary>
        void Handle_Tapped(object sender, System.EventArgs e)
        {
            CommandAsked?.Invoke(this, EventArgs.Empty);

            Command?.Execute(CommandParameter);
        }

        public Command<Coupon> Command
        {
            get { return (Command<Coupon>)GetValue(CommandProperty); }
            set { SetValue(CommandProperty, value); }
        }

        public object CommandParameter
        {
            get { return GetValue(CommandParameterProperty); }
            set { SetValue(CommandParameterProperty, value); }
        }

        public bool IsChecked
        {
            get { return (bool)GetValue(IsCheckedProperty); }
            set {SetValue(IsCheckedProperty, value); }
        }

        public bool CanAdd
        {
            get { return (bool)GetValue(CanAddProperty); }
            set { SetValue(CanAddProperty, value); }
        }
    }
}
