/*
 * Shows an image and a line of text in a Popup, with bindable dependency properties forwarded into
 * plain CLR properties through static change callbacks. Setting ShowPoupUp opens or closes the
 * popup through Floating, which also copies the current Text and Img into the visuals at that
 * moment. While the popup is open, every mouse move and left-button press on the application's
 * main window closes and reopens it, and toggling UpdatePoupUp does the same. The constructor
 * subscribes to the main window's events, so Application.Current.MainWindow must already exist
 * when the control is created, and Dispose removes those subscriptions.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media.Imaging;

namespace SoltaTix
{
    /// <summary>
    /// Interaction logic for PopUpCtrl.xaml
    /// </summary>
    public partial class PopUpCtrl : UserControl, INotifyPropertyChanged, IDisposable
    {
        /// <summary>
        /// Defaults to false; each change is pushed into Floating, so binding this property to true
        /// opens the popup and false closes it.
        /// </summary>
        public static DependencyProperty ShowPoupUpProperty = DependencyProperty.Register("ShowPoupUp", typeof(bool), typeof(PopUpCtrl), new PropertyMetadata(false, CommandPropertyChanged));
        public bool Floating
        {
            get { return floatingTip.IsOpen; }
            // Opening or closing the popup also copies Text and Img into the visuals, so a later
            // change to PoupUpText or PoupUpImage only appears after Floating is set again.
            set
            {
                floatingTip.IsOpen = value;
                OnPropertyChanged("Floating");
                textblock.Text = Text;
                bild.Source = Img;
            }
        }

        private string text;
        public string Text
        {
            get { return text; }
            set
            {
                text = value;
                OnPropertyChanged("Text");
            }
        }

        private BitmapImage img;
        public BitmapImage Img
        {
            get { return img; }
            set
            {
                img = value;
                OnPropertyChanged("Img");
            }
        }

        private int subX;

        public int SubX
        {
            get { return subX; }
            set { subX = value; }
        }

        private int subY;

        public int SubY
        {
            get { return subY; }
            set { subY = value; }
        }


        /// <summary>
        /// The handlers attached here keep the main window holding a reference to this control
        /// until Dispose removes them.
        /// </summary>
        public PopUpCtrl()
        {
            InitializeComponent();
            Application.Current.MainWindow.MouseMove += PopUpCtrl_MouseMove;
            Application.Current.MainWindow.PreviewMouseLeftButtonDown += MainWindow_PreviewMouseLeftButtonDown;
        }


        private void MainWindow_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
	        // Only acts while the popup is open, so a closed popup stays closed on clicks.
	        if (Floating)
	        {
				// Clearing the local value drops IsOpen back to its default of false, so the next
				// line closes and reopens the popup rather than setting an unchanged value.
				floatingTip.ClearValue(Popup.IsOpenProperty);
				floatingTip.IsOpen = true;
			}
        }

        void PopUpCtrl_MouseMove(object sender, MouseEventArgs e)
        {
	        // Runs on every mouse move over the main window, giving the same close-and-reopen
	        // cycle as the click handler while the popup is open.
	        if (Floating)
	        {
				floatingTip.ClearValue(Popup.IsOpenProperty);
				floatingTip.IsOpen = true;
			}
        }

        public bool ShowPoupUp
        {
            get => (bool)GetValue(ShowPoupUpProperty);
            set => SetValue(ShowPoupUpProperty, value);
        }
        static void CommandPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            (d as PopUpCtrl).Floating = (bool)e.NewValue;
        }



        public static DependencyProperty PoupUpTextProperty = DependencyProperty.Register("PoupUpText", typeof(string), typeof(PopUpCtrl), new PropertyMetadata("", CommandPropertyChangedText));
        public string PoupUpText
        {
            get => (string)GetValue(PoupUpTextProperty);
            set => SetValue(PoupUpTextProperty, value);
        }
        /// <summary>
        /// Only stores the new string; the text block is refreshed the next time Floating is set.
        /// </summary>
        static void CommandPropertyChangedText(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            (d as PopUpCtrl).Text = (string)e.NewValue;
        }




        public static DependencyProperty PoupUpImageProperty = DependencyProperty.Register("PoupUpImage", typeof(BitmapImage), typeof(PopUpCtrl), new PropertyMetadata(null, CommandPropertyChangedImage));
        public BitmapImage PoupUpImage
        {
            get => (BitmapImage)GetValue(PoupUpImageProperty);
            set => SetValue(PoupUpImageProperty, value);
        }
        static void CommandPropertyChangedImage(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            (d as PopUpCtrl).Img = (BitmapImage)e.NewValue;
        }
        
        public static DependencyProperty PoupUpSubXProperty = DependencyProperty.Register("PoupUpSubX", typeof(int), typeof(PopUpCtrl), new PropertyMetadata(0, CommandPropertyChangedSubX));
        public int PoupUpSubX
        {
            get => (int)GetValue(PoupUpSubXProperty);
            set => SetValue(PoupUpSubXProperty, value);
        }
        /// <summary>
        /// Stores the value in SubX; this callback and SubY's below have the same shape.
        /// </summary>
        static void CommandPropertyChangedSubX(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            (d as PopUpCtrl).SubX = (int)e.NewValue;
        }
        
        public static DependencyProperty PoupUpSubYProperty = DependencyProperty.Register("PoupUpSubY", typeof(int), typeof(PopUpCtrl), new PropertyMetadata(0, CommandPropertyChangedSubY));
        public int PoupUpSubY
        {
            get => (int)GetValue(PoupUpSubYProperty);
            set => SetValue(PoupUpSubYProperty, value);
        }
        static void CommandPropertyChangedSubY(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            (d as PopUpCtrl).SubY = (int)e.NewValue;
        }


        public static DependencyProperty UpdatePoupUpProperty = DependencyProperty.Register("UpdatePoupUp", typeof(bool), typeof(PopUpCtrl), new PropertyMetadata(false, CommandPropertyChangedUpdate));
        public bool UpdatePoupUp
        {
            get => (bool)GetValue(UpdatePoupUpProperty);
            set => SetValue(UpdatePoupUpProperty, value);
        }
        /// <summary>
        /// Ignores the new value, so any change of UpdatePoupUp, true to false as well as false to
        /// true, reopens the popup, even when it was closed.
        /// </summary>
        static void CommandPropertyChangedUpdate(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var user = (d as PopUpCtrl);
            user.floatingTip.ClearValue(Popup.IsOpenProperty);
            user.floatingTip.IsOpen = true;
        }



        protected void OnPropertyChanged(string name)
        {
	        // Copying the delegate first means a handler removed between the null check and the
	        // call cannot cause a null invocation.
	        PropertyChangedEventHandler handler = PropertyChanged;
	        handler?.Invoke(this, new PropertyChangedEventArgs(name));
        }

        public event PropertyChangedEventHandler PropertyChanged;



        /// <summary>
        /// Must run against the same MainWindow instance the constructor used; otherwise the
        /// removals do not match the earlier subscriptions.
        /// </summary>
        public void Dispose()
        {
			Application.Current.MainWindow.MouseMove -= PopUpCtrl_MouseMove;
			Application.Current.MainWindow.PreviewMouseLeftButtonDown -= MainWindow_PreviewMouseLeftButtonDown;
        }
    }
}
