/*
 * An obsolete Frame subclass that adds no behaviour to Frame.
 */
using System;
using Xamarin.Forms;

namespace Bill.Controls.Containers
{
    [Obsolete("Use ShadowContainer instead")]
    public class ShadowView : Frame
    {
        public ShadowView() : base()
        {

        }
    }
}
