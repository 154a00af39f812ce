/*
 * Shows an animated waiting indicator: ten ellipses of decreasing size, centred vertically on
 * MainCanvas, swing left and right along a sine curve, each trailing the one before, while their
 * fills fade between random colours. Two storyboards animate the window's own dependency
 * properties. One loops AnimationPosition from 0 to 1 forever, and its tick handler places every
 * ellipse. The other animates Color01 to Color10; its tick handler copies them into new brushes,
 * and on completion it picks new random targets and restarts. Loading builds the animations and
 * then the geometry, resizing rebuilds the geometry, and ThreadSafeClose lets another thread close
 * the window through its dispatcher.
 */
using System;
using System.Linq;
using System.Runtime.CompilerServices;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Interop;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Shapes;

namespace EvroRix.Localization
{
    /// <summary>
    /// Логика взаимодействия для WaitWindow.xaml
    /// </summary>
    public partial class WaitWindow : Window
    {
        /// <summary>
        /// Fraction of the canvas's smaller side used as the base diameter. Only InitGeometry reads
        /// it, so a change takes effect at the next load or resize.
        /// </summary>
        public double MaxSize { get; set; } = 1;
        /// <summary>
        /// Total fraction removed across the trail: ellipse i loses MaxScale * i / child count, so
        /// with 10 children Ellipse10 is 1 - 0.4 = 0.6 of the canvas size.
        /// </summary>
        public double MaxScale { get; set; } = 0.4;
        /// <summary>
        /// Phase spread of the trail: ellipse idx lags by TailSize * idx / 10 of a cycle, so
        /// Ellipse10 runs 0.27 of a cycle behind Ellipse01. It is read on every tick, so a change
        /// applies at once.
        /// </summary>
        public double TailSize { get; set; } = 0.3;
        /// <summary>
        /// Time for one full left-right-left swing. It is read only when InitAnimation builds the
        /// position animation.
        /// </summary>
        public Duration PositionAnimationDuration { get; set; } = new Duration(TimeSpan.FromSeconds(5));
        /// <summary>
        /// Time for each fade to a new colour. It is copied into the ColorAnimation objects when
        /// they are created, and restarts reuse those objects, so a later change does not reach
        /// them.
        /// </summary>
        public Duration ColorAnimationDuration { get; set; } = new Duration(TimeSpan.FromSeconds(2));

        private Random Random { get; set; } = new Random(DateTime.Now.Millisecond);



        /// <summary>
        /// Phase of the swing from 0 to 1, not a pixel offset. It is a dependency property because
        /// a storyboard can only animate those.
        /// </summary>
        public double AnimationPosition
        {
            get { return (double)GetValue(AnimationPositionProperty); }
            set { SetValue(AnimationPositionProperty, value); }
        }

        /// <summary>
        /// Color01 to Color10 only hold the animated values. The ellipse fills are not animated
        /// directly; the colour tick handler wraps these values in new brushes.
        /// </summary>
        public Color Color01
        {
            get { return (Color)GetValue(Color01Property); }
            set { SetValue(Color01Property, value); }
        }
        public Color Color02
        {
            get { return (Color)GetValue(Color02Property); }
            set { SetValue(Color02Property, value); }
        }
        public Color Color03
        {
            get { return (Color)GetValue(Color03Property); }
            set { SetValue(Color03Property, value); }
        }
        public Color Color04
        {
            get { return (Color)GetValue(Color04Property); }
            set { SetValue(Color04Property, value); }
        }
        public Color Color05
        {
            get { return (Color)GetValue(Color05Property); }
            set { SetValue(Color05Property, value); }
        }
        public Color Color06
        {
            get { return (Color)GetValue(Color06Property); }
            set { SetValue(Color06Property, value); }
        }
        public Color Color07
        {
            get { return (Color)GetValue(Color07Property); }
            set { SetValue(Color07Property, value); }
        }
        public Color Color08
        {
            get { return (Color)GetValue(Color08Property); }
            set { SetValue(Color08Property, value); }
        }
        public Color Color09
        {
            get { return (Color)GetValue(Color09Property); }
            set { SetValue(Color09Property, value); }
        }
        public Color Color10
        {
            get { return (Color)GetValue(Color10Property); }
            set { SetValue(Color10Property, value); }
        }

        public static readonly DependencyProperty AnimationPositionProperty = DependencyProperty.Register("AnimationPosition", typeof(double), typeof(WaitWindow));

        public static readonly DependencyProperty Color01Property = DependencyProperty.Register("Color01", typeof(Color), typeof(WaitWindow));
        public static readonly DependencyProperty Color02Property = DependencyProperty.Register("Color02", typeof(Color), typeof(WaitWindow));
        public static readonly DependencyProperty Color03Property = DependencyProperty.Register("Color03", typeof(Color), typeof(WaitWindow));
        public static readonly DependencyProperty Color04Property = DependencyProperty.Register("Color04", typeof(Color), typeof(WaitWindow));
        public static readonly DependencyProperty Color05Property = DependencyProperty.Register("Color05", typeof(Color), typeof(WaitWindow));
        public static readonly DependencyProperty Color06Property = DependencyProperty.Register("Color06", typeof(Color), typeof(WaitWindow));
        public static readonly DependencyProperty Color07Property = DependencyProperty.Register("Color07", typeof(Color), typeof(WaitWindow));
        public static readonly DependencyProperty Color08Property = DependencyProperty.Register("Color08", typeof(Color), typeof(WaitWindow));
        public static readonly DependencyProperty Color09Property = DependencyProperty.Register("Color09", typeof(Color), typeof(WaitWindow));
        public static readonly DependencyProperty Color10Property = DependencyProperty.Register("Color10", typeof(Color), typeof(WaitWindow));

        public WaitWindow()
        {
            InitializeComponent();
        }


        /// <summary>
        /// Switches this window's composition target to software rendering once its window handle
        /// exists. The null check skips the switch when the visual is not hosted in an HwndSource.
        /// </summary>
        protected override void OnSourceInitialized(EventArgs e)
        {
            var presentationSource = PresentationSource.FromVisual(this) as HwndSource;
            if (presentationSource != null)
            {
                presentationSource.CompositionTarget.RenderMode = RenderMode.SoftwareOnly;
            }
            base.OnSourceInitialized(e);
        }

        /// <summary>
        /// Dispatcher.Invoke runs Close synchronously on the window's own thread, so a worker
        /// thread can close it. The caller blocks until Close returns, and a call from the window
        /// thread runs directly.
        /// </summary>
        public void ThreadSafeClose()
        {
            Dispatcher.Invoke(() => { Close(); });
        }

        /// <summary>
        /// InitAnimation runs first because the colour animations take their start colours from the
        /// current Fill brushes. Those fills must already be SolidColorBrush instances at load, or
        /// the casts throw.
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            InitAnimation();
            InitGeometry();
        }

        /// <summary>
        /// Sizes and vertical offsets depend on the canvas size, so they are recomputed. The random
        /// fills this also assigns are replaced by the colour tick handler on its next tick.
        /// </summary>
        private void ThisWindow_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            InitGeometry();
        }

        private Storyboard AnimationStoryboard { get; set; }
        private DoubleAnimation Animation { get; set; }

        private Storyboard ColorStoryboard { get; set; }
        private ColorAnimation Color01Animation { get; set; }
        private ColorAnimation Color02Animation { get; set; }
        private ColorAnimation Color03Animation { get; set; }
        private ColorAnimation Color04Animation { get; set; }
        private ColorAnimation Color05Animation { get; set; }
        private ColorAnimation Color06Animation { get; set; }
        private ColorAnimation Color07Animation { get; set; }
        private ColorAnimation Color08Animation { get; set; }
        private ColorAnimation Color09Animation { get; set; }
        private ColorAnimation Color10Animation { get; set; }

        private void InitGeometry()
        {
            // The smaller side is used so each circle fits both ways. For example, a 400×200
            // canvas gives size = 200.
            var size = Math.Min(MainCanvas.ActualWidth, MainCanvas.ActualHeight);
            // Ellipse i gets (MaxSize - MaxScale * i / N) * size, where N is the canvas child
            // count. With the defaults, N = 10 and size = 200, Ellipse01 is 192 and Ellipse10 is
            // 120, so diameters shrink along the trail.
            Ellipse01.Width = Ellipse01.Height = (MaxSize - MaxScale * 1 / MainCanvas.Children.Count) * size;
            Ellipse02.Width = Ellipse02.Height = (MaxSize - MaxScale * 2 / MainCanvas.Children.Count) * size;
            Ellipse03.Width = Ellipse03.Height = (MaxSize - MaxScale * 3 / MainCanvas.Children.Count) * size;
            Ellipse04.Width = Ellipse04.Height = (MaxSize - MaxScale * 4 / MainCanvas.Children.Count) * size;
            Ellipse05.Width = Ellipse05.Height = (MaxSize - MaxScale * 5 / MainCanvas.Children.Count) * size;
            Ellipse06.Width = Ellipse06.Height = (MaxSize - MaxScale * 6 / MainCanvas.Children.Count) * size;
            Ellipse07.Width = Ellipse07.Height = (MaxSize - MaxScale * 7 / MainCanvas.Children.Count) * size;
            Ellipse08.Width = Ellipse08.Height = (MaxSize - MaxScale * 8 / MainCanvas.Children.Count) * size;
            Ellipse09.Width = Ellipse09.Height = (MaxSize - MaxScale * 9 / MainCanvas.Children.Count) * size;
            Ellipse10.Width = Ellipse10.Height = (MaxSize - MaxScale * 10 / MainCanvas.Children.Count) * size;

            // Centres each circle vertically. For a 200-high canvas and a 120 diameter, top = 40.
            // Horizontal placement is left to LocateEllipse on every tick.
            Canvas.SetTop(Ellipse01, (MainCanvas.ActualHeight - Ellipse01.Height) / 2);
            Canvas.SetTop(Ellipse02, (MainCanvas.ActualHeight - Ellipse02.Height) / 2);
            Canvas.SetTop(Ellipse03, (MainCanvas.ActualHeight - Ellipse03.Height) / 2);
            Canvas.SetTop(Ellipse04, (MainCanvas.ActualHeight - Ellipse04.Height) / 2);
            Canvas.SetTop(Ellipse05, (MainCanvas.ActualHeight - Ellipse05.Height) / 2);
            Canvas.SetTop(Ellipse06, (MainCanvas.ActualHeight - Ellipse06.Height) / 2);
            Canvas.SetTop(Ellipse07, (MainCanvas.ActualHeight - Ellipse07.Height) / 2);
            Canvas.SetTop(Ellipse08, (MainCanvas.ActualHeight - Ellipse08.Height) / 2);
            Canvas.SetTop(Ellipse09, (MainCanvas.ActualHeight - Ellipse09.Height) / 2);
            Canvas.SetTop(Ellipse10, (MainCanvas.ActualHeight - Ellipse10.Height) / 2);

            // Each ellipse gets its own random opaque colour.
            Ellipse01.Fill = new SolidColorBrush(GetRandomColor());
            Ellipse02.Fill = new SolidColorBrush(GetRandomColor());
            Ellipse03.Fill = new SolidColorBrush(GetRandomColor());
            Ellipse04.Fill = new SolidColorBrush(GetRandomColor());
            Ellipse05.Fill = new SolidColorBrush(GetRandomColor());
            Ellipse06.Fill = new SolidColorBrush(GetRandomColor());
            Ellipse07.Fill = new SolidColorBrush(GetRandomColor());
            Ellipse08.Fill = new SolidColorBrush(GetRandomColor());
            Ellipse09.Fill = new SolidColorBrush(GetRandomColor());
            Ellipse10.Fill = new SolidColorBrush(GetRandomColor());
        }


        private Color GetRandomColor()
        {
            // Three random bytes become red, green and blue. Color.FromRgb fixes alpha at 255, so
            // every colour is fully opaque.
            var bytes = new byte[3];
            Random.NextBytes(bytes);
            return Color.FromRgb(bytes[0], bytes[1], bytes[2]);
        }
        private void InitAnimation()
        {
            // Animates the phase from 0 to 1 over one swing period. The actual movement is
            // computed from this phase in LocateEllipse.
            Animation = new DoubleAnimation(0, 1, PositionAnimationDuration);
            // The target name is looked up in the name scope of the object passed to Begin, so it
            // has to name this window for AnimationPosition to resolve.
            Storyboard.SetTargetName(Animation, "ThisWindow");
            Storyboard.SetTargetProperty(Animation, new PropertyPath(AnimationPositionProperty));

            AnimationStoryboard = new Storyboard();
            // Repeating restarts the phase at 0 after 1. Phases 0 and 1 map to the same point on
            // the sine curve, so the restart causes no jump.
            AnimationStoryboard.RepeatBehavior = RepeatBehavior.Forever;
            // Each clock tick raises this event, and the handler repositions the ellipses. Without
            // it the phase would change but nothing would move.
            AnimationStoryboard.CurrentTimeInvalidated += AnimationStoryboard_CurrentTimeInvalidated;
            AnimationStoryboard.Children.Add(Animation);
            // isControllable true keeps the clock controllable through this window after it
            // starts.
            AnimationStoryboard.Begin(this, true);

            // Each fade starts at the ellipse's current fill and ends at a fresh random colour.
            Color01Animation = new ColorAnimation(((SolidColorBrush)Ellipse01.Fill).Color, GetRandomColor(), ColorAnimationDuration);
            Color02Animation = new ColorAnimation(((SolidColorBrush)Ellipse02.Fill).Color, GetRandomColor(), ColorAnimationDuration);
            Color03Animation = new ColorAnimation(((SolidColorBrush)Ellipse03.Fill).Color, GetRandomColor(), ColorAnimationDuration);
            Color04Animation = new ColorAnimation(((SolidColorBrush)Ellipse04.Fill).Color, GetRandomColor(), ColorAnimationDuration);
            Color05Animation = new ColorAnimation(((SolidColorBrush)Ellipse05.Fill).Color, GetRandomColor(), ColorAnimationDuration);
            Color06Animation = new ColorAnimation(((SolidColorBrush)Ellipse06.Fill).Color, GetRandomColor(), ColorAnimationDuration);
            Color07Animation = new ColorAnimation(((SolidColorBrush)Ellipse07.Fill).Color, GetRandomColor(), ColorAnimationDuration);
            Color08Animation = new ColorAnimation(((SolidColorBrush)Ellipse08.Fill).Color, GetRandomColor(), ColorAnimationDuration);
            Color09Animation = new ColorAnimation(((SolidColorBrush)Ellipse09.Fill).Color, GetRandomColor(), ColorAnimationDuration);
            Color10Animation = new ColorAnimation(((SolidColorBrush)Ellipse10.Fill).Color, GetRandomColor(), ColorAnimationDuration);

            Storyboard.SetTargetName(Color01Animation, "ThisWindow");
            Storyboard.SetTargetName(Color02Animation, "ThisWindow");
            Storyboard.SetTargetName(Color03Animation, "ThisWindow");
            Storyboard.SetTargetName(Color04Animation, "ThisWindow");
            Storyboard.SetTargetName(Color05Animation, "ThisWindow");
            Storyboard.SetTargetName(Color06Animation, "ThisWindow");
            Storyboard.SetTargetName(Color07Animation, "ThisWindow");
            Storyboard.SetTargetName(Color08Animation, "ThisWindow");
            Storyboard.SetTargetName(Color09Animation, "ThisWindow");
            Storyboard.SetTargetName(Color10Animation, "ThisWindow");

            Storyboard.SetTargetProperty(Color01Animation, new PropertyPath(Color01Property));
            Storyboard.SetTargetProperty(Color02Animation, new PropertyPath(Color02Property));
            Storyboard.SetTargetProperty(Color03Animation, new PropertyPath(Color03Property));
            Storyboard.SetTargetProperty(Color04Animation, new PropertyPath(Color04Property));
            Storyboard.SetTargetProperty(Color05Animation, new PropertyPath(Color05Property));
            Storyboard.SetTargetProperty(Color06Animation, new PropertyPath(Color06Property));
            Storyboard.SetTargetProperty(Color07Animation, new PropertyPath(Color07Property));
            Storyboard.SetTargetProperty(Color08Animation, new PropertyPath(Color08Property));
            Storyboard.SetTargetProperty(Color09Animation, new PropertyPath(Color09Property));
            Storyboard.SetTargetProperty(Color10Animation, new PropertyPath(Color10Property));

            // The colour storyboard does not repeat. ColorStoryboard_Completed chains the next
            // fade, so each fade starts where the last one ended.
            ColorStoryboard = new Storyboard();
            ColorStoryboard.CurrentTimeInvalidated += ColorStoryboard_CurrentTimeInvalidated;
            ColorStoryboard.Completed += ColorStoryboard_Completed;
            ColorStoryboard.Children.Add(Color01Animation);
            ColorStoryboard.Children.Add(Color02Animation);
            ColorStoryboard.Children.Add(Color03Animation);
            ColorStoryboard.Children.Add(Color04Animation);
            ColorStoryboard.Children.Add(Color05Animation);
            ColorStoryboard.Children.Add(Color06Animation);
            ColorStoryboard.Children.Add(Color07Animation);
            ColorStoryboard.Children.Add(Color08Animation);
            ColorStoryboard.Children.Add(Color09Animation);
            ColorStoryboard.Children.Add(Color10Animation);
            ColorStoryboard.Begin(this, true);
        }




        /// <summary>
        /// Runs on every colour tick and copies the ten animated colours into new brushes. This is
        /// the only step that makes the colour animation visible.
        /// </summary>
        private void ColorStoryboard_CurrentTimeInvalidated(object sender, EventArgs e)
        {
            Ellipse01.Fill = new SolidColorBrush(Color01);
            Ellipse02.Fill = new SolidColorBrush(Color02);
            Ellipse03.Fill = new SolidColorBrush(Color03);
            Ellipse04.Fill = new SolidColorBrush(Color04);
            Ellipse05.Fill = new SolidColorBrush(Color05);
            Ellipse06.Fill = new SolidColorBrush(Color06);
            Ellipse07.Fill = new SolidColorBrush(Color07);
            Ellipse08.Fill = new SolidColorBrush(Color08);
            Ellipse09.Fill = new SolidColorBrush(Color09);
            Ellipse10.Fill = new SolidColorBrush(Color10);
        }

        /// <summary>
        /// Moves each animation's old target into From and picks a new random To, so the next fade
        /// continues without a jump in colour.
        /// </summary>
        private void ColorStoryboard_Completed(object sender, EventArgs e)
        {
            Color01Animation.From = Color01Animation.To;
            Color02Animation.From = Color02Animation.To;
            Color03Animation.From = Color03Animation.To;
            Color04Animation.From = Color04Animation.To;
            Color05Animation.From = Color05Animation.To;
            Color06Animation.From = Color06Animation.To;
            Color07Animation.From = Color07Animation.To;
            Color08Animation.From = Color08Animation.To;
            Color09Animation.From = Color09Animation.To;
            Color10Animation.From = Color10Animation.To;
            Color01Animation.To = GetRandomColor();
            Color02Animation.To = GetRandomColor();
            Color03Animation.To = GetRandomColor();
            Color04Animation.To = GetRandomColor();
            Color05Animation.To = GetRandomColor();
            Color06Animation.To = GetRandomColor();
            Color07Animation.To = GetRandomColor();
            Color08Animation.To = GetRandomColor();
            Color09Animation.To = GetRandomColor();
            Color10Animation.To = GetRandomColor();
            // Begin starts the same storyboard from its beginning with the updated From and To
            // values.
            ColorStoryboard.Begin(this, true);
        }

        private void AnimationStoryboard_CurrentTimeInvalidated(object sender, EventArgs e)
        {
            // Ellipse01 is the largest circle because it loses the smallest share, so its width
            // limits how far the centres travel. For example, a 400-wide canvas and a 192 diameter
            // give width 208 and lWall 96, so centres range over 96 to 304 and the largest circle
            // stays inside the canvas.
            var width = MainCanvas.ActualWidth - Ellipse01.Width;
            var lWall = Ellipse01.Width / 2;
            var rWall = width + Ellipse01.Width / 2;
            LocateEllipse(Ellipse01, 0, width, lWall, rWall);
            LocateEllipse(Ellipse02, 1, width, lWall, rWall);
            LocateEllipse(Ellipse03, 2, width, lWall, rWall);
            LocateEllipse(Ellipse04, 3, width, lWall, rWall);
            LocateEllipse(Ellipse05, 4, width, lWall, rWall);
            LocateEllipse(Ellipse06, 5, width, lWall, rWall);
            LocateEllipse(Ellipse07, 6, width, lWall, rWall);
            LocateEllipse(Ellipse08, 7, width, lWall, rWall);
            LocateEllipse(Ellipse09, 8, width, lWall, rWall);
            LocateEllipse(Ellipse10, 9, width, lWall, rWall);
        }

        /// <summary>
        /// Sets one ellipse's left edge from the shared phase. Ellipses with a higher idx lag
        /// behind and so form the trail.
        /// </summary>
        private void LocateEllipse(Ellipse ellipse, int idx, double width, double lWall, double rWall)
        {
            // Subtracts this ellipse's lag from the shared phase. For example, AnimationPosition
            // 0.1 with idx 5 gives 0.1 - 0.15 = -0.05.
            var position = AnimationPosition - TailSize * idx / 10;
            // Wraps the phase back into 0 to 1, so -0.05 becomes 0.95.
            if (position > 1) position--;
            if (position < 0) position++;
            // Starting at 270 degrees puts phase 0 at sin = -1, the left end. Phase 0.25 reaches
            // 360 degrees (middle), and 0.5 reaches 450 degrees (right end), so one phase cycle is
            // one full swing out and back.
            var angle = 270 + 360 * position;
            var sin = Math.Sin(angle * Math.PI / 180);
            // Maps sin from the range -1 to 1 onto 0 to 1 of the travel. For phase 0.95 the angle
            // is 612 degrees, sin is about -0.951, and travelFraction is about 0.024, near the
            // left end.
            var travelFraction = 0.5 + 0.5 * sin;
            // Converts the centre position to a left edge by subtracting this ellipse's own
            // half-width, so circles of every size share the same centre path.
            Canvas.SetLeft(ellipse, lWall + width * travelFraction - ellipse.Width / 2);
        }
    }
}
