/*
 * A drop-down list that adds a reset command and a text filter to the standard combo box. Setting
 * Search walks the visual tree under the control. It first makes every entry visible again, then
 * collapses each entry whose text blocks do not contain the search text. The reset button's
 * visibility is worked out from Resetbutton once, when the control loads. ResetComboBox clears the
 * selection and closes the list.
 */
using Helper;
using System;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace SoltaTix
{
	public class UDComboBox : ComboBox, IDisposable, INotifyPropertyChanged
	{
		#region Declaration

		Guid UDComboBoxGuid = Guid.NewGuid();
		string tmp = string.Empty;
		KeyHelper keyHelper = new KeyHelper();

		public ICommand ResetComboBox { get; set; }

		public static DependencyProperty HideSearchVisibilityProperty = DependencyProperty.Register("HideSearchVisibility", typeof(Visibility), typeof(UDComboBox), new PropertyMetadata(Visibility.Visible));

		public Visibility HideSearchVisibility
		{
			get { return (Visibility)GetValue(HideSearchVisibilityProperty); }
			set { SetValue(HideSearchVisibilityProperty, value); }
		}

		public static DependencyProperty ResetbuttonProperty = DependencyProperty.Register("Resetbutton", typeof(bool), typeof(UDComboBox), new PropertyMetadata(false));

		public bool Resetbutton
		{
			get { return (bool)GetValue(ResetbuttonProperty); }
			set { SetValue(ResetbuttonProperty, value); }
		}

		/// <summary>
		/// Registered privately with a private setter, so only the Loaded handler changes it.
		/// </summary>
		private static DependencyProperty ResetbuttonVisibilityProperty = DependencyProperty.Register("ResetbuttonVisibility", typeof(Visibility), typeof(UDComboBox), new PropertyMetadata(Visibility.Collapsed));

		public Visibility ResetbuttonVisibility
		{
			get { return (Visibility)GetValue(ResetbuttonVisibilityProperty); }
			private set { SetValue(ResetbuttonVisibilityProperty, value); }
		}

		#endregion Declaration

		/// <summary>
		/// Starting with an empty delegate means PropertyChanged is not null unless every handler
		/// is removed.
		/// </summary>
		public event PropertyChangedEventHandler PropertyChanged = delegate { };

		#region Method

		public UDComboBox()
		{
			Loaded += UDComboBox_Loaded;
			IsEditable = false;
			ResetComboBox = new DelegateCommand(OnResetComboBox);
			ContextMenu = new ContextMenu();
		}

		/// <summary>
		/// This runs only on Loaded, so a later change to Resetbutton does not show or hide the
		/// button.
		/// </summary>
		private void UDComboBox_Loaded(object sender, RoutedEventArgs e)
		{
			if (Resetbutton)
			{
				ResetbuttonVisibility = Visibility.Visible;
			}
			else
			{
				ResetbuttonVisibility = Visibility.Collapsed;
			}
		}

		public void OnResetComboBox(object obj)
		{
			this.SelectedItem = null;
			IsDropDownOpen = false;
		}


		/// <summary>
		/// Dispose only detaches the Loaded handler.
		/// </summary>
		public void Dispose()
		{
			Loaded -= UDComboBox_Loaded;
		}

		#region Search

		string search;

		/// <summary>
		/// Each assignment raises PropertyChanged and then filters again, so the list follows the
		/// text as it is typed.
		/// </summary>
		public string Search
		{
			get
			{
				return search;
			}
			set
			{
				search = value;
				OnPropertyChanged(() => Search);
				OnSearch();
			}
		}

		private void OnSearch()
		{
			// The first StackPanel found under the control serves as the root, and every element
			// beneath it is collected once for both passes.
			var allChilds = Childs.GetChildren(Childs.GetChildren(this, true, true).Where(w => w.GetType() == typeof(StackPanel)).FirstOrDefault(), true, true);
			// The first pass undoes any hiding left by an earlier search, so clearing or widening
			// the text brings entries back.
			foreach (StackPanel stack in allChilds.Where(w => w.GetType() == typeof(StackPanel)))
			{
				var parent = Childs.GetParentOfType<ContentPresenter>(stack);

				if (parent != null)
				{
					var parent2 = Childs.GetParentOfType<Grid>(parent);

					if (parent2 != null)
					{
						parent2.Visibility = Visibility.Visible;
					}

					parent.Visibility = Visibility.Visible;
				}
			}

			// The panel that hosts the items is skipped; only panels inside entries are tested.
			foreach (StackPanel stack in allChilds.Where(w => w.GetType() == typeof(StackPanel)))
			{
				if (stack.IsItemsHost == false)
				{
					bool isFound = false;
					foreach (TextBlock box in Childs.GetChildren(stack, true, true).Where(w => w.GetType() == typeof(TextBlock)))
					{
						Guid outGuid = Guid.Empty;

						// Text that parses as a Guid never matches, so identifier columns take no
						// part in the search.
						if (!Guid.TryParse(box.Text, out outGuid))
						{
							// The match ignores case and looks for a substring, so "ab" matches
							// "CAB". An empty search matches every text, so no entry is hidden.
							if (box.Text.ToLower().Contains(Search.ToLower()))
							{
								isFound = true;
								break;
							}
						}
					}

					// With no matching text block, both the entry's ContentPresenter and its
					// enclosing Grid are collapsed.
					if (!isFound)
					{
						var parent = Childs.GetParentOfType<ContentPresenter>(stack);

						if (parent != null)
						{
							var parent2 = Childs.GetParentOfType<Grid>(parent);

							if (parent2 != null)
							{
								parent2.Visibility = Visibility.Collapsed;
							}

							parent.Visibility = Visibility.Collapsed;
						}
					}
				}
			}
		}
		#endregion Search

		#endregion Method

		#region PropertyChanged

		public void OnPropertyChanged(string propertyName)
		{
			if (PropertyChanged != null)
			{
				PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
			}
		}

		/// <summary>
		/// The property name is read from the lambda, so () =&gt; Search raises "Search". A
		/// UnaryExpression body, such as a conversion, is unwrapped to reach the member.
		/// </summary>
		public void OnPropertyChanged<TProperty>(System.Linq.Expressions.Expression<Func<TProperty>> property)
		{
			var lambda = property as System.Linq.Expressions.LambdaExpression;
			System.Linq.Expressions.MemberExpression memberExpression;

			if (lambda.Body is System.Linq.Expressions.UnaryExpression)
				memberExpression = (System.Linq.Expressions.MemberExpression)((System.Linq.Expressions.UnaryExpression)(lambda.Body)).Operand;
			else
				memberExpression = (System.Linq.Expressions.MemberExpression)(lambda.Body);

			OnPropertyChanged(memberExpression.Member.Name);
		}
		#endregion PropertyChanged
	}
}
