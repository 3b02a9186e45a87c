/*
 * A Button whose content is built once in the constructor as a horizontal StackPanel that holds an
 * Image and a TextBlock, each with a 5-unit right margin. The Text, Image, ImageWidth and
 * ImageHeight properties only forward to those two private children. Because they are plain CLR
 * properties, they can be set in XAML but cannot be targets of a data binding; only AnimateTrigger
 * is a dependency property.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace SoltaTix
{
    public class UDImageButton : Button
    {
        /// <summary>
        /// Defaults to false. Being a dependency property, it can be bound or set by style
        /// triggers.
        /// </summary>
        public static DependencyProperty AnimateTriggerProperty = DependencyProperty.Register("AnimateTrigger", typeof(bool), typeof(UDImageButton), new PropertyMetadata(false));
        private Image _image;
        private TextBlock _textBlock;

        public UDImageButton()
        {
            StackPanel panel = new StackPanel();
            panel.Orientation = Orientation.Horizontal;
            panel.Margin = new Thickness(0);

            _image = new Image();
            _image.Margin = new Thickness(0, 0, 5, 0);
            _textBlock = new TextBlock();
            _textBlock.Margin = new Thickness(0, 0, 5, 0);
            panel.Children.Add(this._image);
            panel.Children.Add(this._textBlock);

            // Assigning Content elsewhere replaces this panel; the forwarding properties then
            // still update the detached Image and TextBlock, but nothing visible changes.
            this.Content = panel;
            this.Margin = new Thickness(0, 5, 5, 0);
        }

        public string Text
        {
            get
            {
                return _textBlock != null ? _textBlock.Text : string.Empty;
            }
            set
            {
                if (_textBlock != null)
                {
                    _textBlock.Text = value;
                }
            }
        }

        public ImageSource Image
        {
            get
            {
                return _image != null ? _image.Source : null;
            }
            set
            {
                if (_image != null)
                {
                    _image.Source = value;
                }
            }
        }

        public double ImageWidth
        {
            get
            {
                // NaN is also the Image default, meaning its size comes from layout and from the
                // image source.
                return _image != null ? _image.Width : double.NaN;
            }
            set
            {
                if (_image != null)
                {
                    _image.Width = value;
                }
            }
        }

        public double ImageHeight
        {
            get
            {
                return _image != null ? _image.Height : double.NaN;
            }
            set
            {
                if (_image != null)
                {
                    _image.Height = value;
                }
            }
        }

        public bool AnimateTrigger
        {
            get { return (bool)GetValue(AnimateTriggerProperty); }
            set { SetValue(AnimateTriggerProperty, value); }
        }
    }
}
