/*
 * A label whose Text property and displayed Content are kept in step in both directions. Setting
 * Text replaces Content with that string. Changing Content writes its string form back into Text.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace SoltaTix
{
	public class UDLabel : Label, IDisposable
	{
		#region Declaration

		Guid UDLabelGuid = Guid.NewGuid();

		public static DependencyProperty TextProperty = DependencyProperty.Register("Text", typeof(string), typeof(UDLabel), new PropertyMetadata(string.Empty, CommandPropertyChanged));

		public string Text
		{
			get { return (string)GetValue(TextProperty); }
			set { SetValue(TextProperty, value); }
		}

		#endregion Declaration

		#region Method

		public UDLabel()
		{
		}

		protected override void OnContentChanged(object oldContent, object newContent)
		{
			// Comparing string forms stops the loop when Content was itself just set from Text.
			if (oldContent != newContent && newContent != null && newContent.ToString() != Text)
			{
				Text = newContent.ToString();
			}
			base.OnContentChanged(oldContent, newContent);
		}

		public void Dispose()
		{
		}

		private static void CommandPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			// A null or empty Text leaves the current Content in place rather than clearing it.
			if (e.NewValue != null && !string.IsNullOrEmpty(e.NewValue.ToString()))
			{
				((UDLabel)d).Content = e.NewValue.ToString();
			}
		}
		#endregion Method
	}
}
