/*
 * Image that sizes itself to its source's aspect ratio and lets the user zoom it. OnMeasure fits
 * the source's natural size into whatever constraints are finite. A pinch scales around the pinch
 * origin, with a small counter that drops steps against the current pinch direction; on release
 * the scale springs back into the 1 to 4 range. A double tap toggles between scale 1 and 4 about
 * the centre, resetting translation on the way out.
 */
using System;
using Xamarin.Forms;

namespace Lanvitec.VMS.Mobile
{
    public class SSImageFitImage : SSImage
    {
        const double MIN_SCALE = 1;
        const double MAX_SCALE = 4;
        const double OVERSHOOT = 0.15;
        double StartScale, LastX, LastY;
        /// <summary>
        /// Counter kept within -3 to 3 that moves toward +3 on growing pinch steps and toward -3 on
        /// shrinking ones; a step whose direction disagrees with the counter's sign is dropped.
        /// </summary>
        int m_IntPlusMinus = 0; // To prevent zoom glitch
        /// <summary>
        /// Last e.Scale applied, so repeated identical Running updates are skipped.
        /// </summary>
        double m_DblPreviousScale;
        public SSImageFitImage() : base()
        {
            var pinch = new PinchGestureRecognizer();
            pinch.PinchUpdated += OnPinchUpdated;
            GestureRecognizers.Add(pinch);
            var pan = new PanGestureRecognizer();
            pan.PanUpdated += OnPanUpdated;
            GestureRecognizers.Add(pan);
            var tap = new TapGestureRecognizer { NumberOfTapsRequired = 2 };
            tap.Tapped += OnTapped;
            GestureRecognizers.Add(tap);
            Scale = MIN_SCALE;
            TranslationX = TranslationY = 0;
            // Anchors start at the top-left corner; pinches and the double tap move them later.
            AnchorX = AnchorY = 0;
        }
        protected override SizeRequest OnMeasure(double widthConstraint, double heightConstraint)
        {
            SizeRequest result = base.OnMeasure(widthConstraint, heightConstraint);
            // Natural size of the source, measured with no constraints, used as the aspect
            // reference for every branch below.
            var newParam = base.OnMeasure(double.PositiveInfinity, double.PositiveInfinity);
            double aspect = newParam.Request.Width / newParam.Request.Height;
            if (double.IsInfinity(heightConstraint))
            {
                if (double.IsInfinity(widthConstraint))
                {
                    widthConstraint = newParam.Request.Width;
                    heightConstraint = newParam.Request.Height;
                }
                else
                {
                    // Example: a 200x100 source given width 300 and unbounded height requests
                    // height 300*100/200 = 150.
                    heightConstraint = widthConstraint * newParam.Request.Height / newParam.Request.Width;
                }
            }
            else if (double.IsInfinity(widthConstraint))
            {
                // Example: a 200x100 source given height 50 and unbounded width requests width
                // 50*200/100 = 100.
                widthConstraint = heightConstraint * newParam.Request.Width / newParam.Request.Height;
            }
            else
            {
                double value1 = widthConstraint / heightConstraint;
                // Example: a 200x100 source (aspect 2) in a 300x300 box gives value1 = 1, so
                // aspect >= value1, actual = 300/200 = 1.5 and the request becomes 300x150.
                double actual = aspect >= value1 ? widthConstraint / newParam.Request.Width : heightConstraint / newParam.Request.Height;
                widthConstraint = newParam.Request.Width * actual;
                heightConstraint = newParam.Request.Height * actual;
            }
            try
            {
                newParam = new SizeRequest(new Size(widthConstraint, heightConstraint));
            }
            catch
            {
                newParam = result;
            }
            return newParam;
        }

        private void OnTapped(object sender, EventArgs e)
        {
            // Any zoom above 1 animates back to 1 and recentres over 250 ms; otherwise the image
            // zooms to 4 about its centre.
            if (this.Scale > MIN_SCALE)
            {
                this.ScaleTo(MIN_SCALE, 250, Easing.CubicInOut);
                this.TranslateTo(0, 0, 250, Easing.CubicInOut);
            }
            else
            {
                this.AnchorX = 0.5;
                this.AnchorY = 0.5;
                this.ScaleTo(MAX_SCALE, 250, Easing.CubicInOut);
            }
        }

        private void OnPanUpdated(object sender, PanUpdatedEventArgs e)
        {

        }

        private void OnPinchUpdated(object sender, PinchGestureUpdatedEventArgs e)
        {
            switch (e.Status)
            {
                case GestureStatus.Started:
                    // Records the starting scale and moves the anchor to the pinch origin, which
                    // is given as a 0 to 1 proportion of the view.
                    this.StartScale = this.Scale;
                    this.AnchorX = e.ScaleOrigin.X;
                    this.AnchorY = e.ScaleOrigin.Y;
                    break;
                case GestureStatus.Running:
                    if (this.m_DblPreviousScale == e.Scale) { return; }
                    this.m_DblPreviousScale = e.Scale;
                    // To prevent zoom glitch
                    if (e.Scale > 1) { this.m_IntPlusMinus += (this.m_IntPlusMinus < 3 ? 1 : 0); }
                    else { this.m_IntPlusMinus -= (this.m_IntPlusMinus > -3 ? 1 : 0); }
                    // Example: with the counter at 3, two shrinking steps take it to 2 and 1 and
                    // are dropped; the third reaches 0 and is applied.
                    if (e.Scale < 1 && this.m_IntPlusMinus > 0) { return; }
                    if (e.Scale > 1 && this.m_IntPlusMinus < 0) { return; }
                    // e.Scale is relative to the previous update, so steps multiply together;
                    // nothing limits the result until Completed.
                    this.Scale *= e.Scale;
                    break;
                case GestureStatus.Completed:
                    // The counter resets so the next pinch starts unbiased, and a scale past
                    // either bound springs back, e.g. 5.2 animates to 4.
                    this.m_IntPlusMinus = 0; // To prevent zoom glitch
                    if (this.Scale > MAX_SCALE)
                    {
                        this.ScaleTo(MAX_SCALE, 250, Easing.SpringOut);
                    }
                    else if (this.Scale < MIN_SCALE)
                    {
                        this.ScaleTo(MIN_SCALE, 250, Easing.SpringOut);
                    }
                    break;
                default:
                    break;
            }
        }
        //Ensures a value falls between a given minimum and maximum, clamping the value to those bounds
        T Clamp<T>(T value, T minimum, T maximum) where T : IComparable
        {
            // Example: Clamp(5.0, 1.0, 4.0) yields 4.0 and Clamp(0.5, 1.0, 4.0) yields 1.0.
            if (value.CompareTo(minimum) < 0)
                return minimum;
            return value.CompareTo(maximum) > 0 ? maximum : value;
        }
    }
}
