/*
 * Editable combo box that lists the databases on the server named by ConnectionString, loading
 * them on a background worker each time the dropdown opens. Before a load, the current text is
 * remembered in SelectedValueAfterLoading. When the worker finishes on the UI thread, the items
 * are replaced and that text is selected if it is among the names, or else kept as typed text.
 * ResetComboBox clears the selection and closes the list. Resetbutton decides on load whether
 * ResetbuttonVisibility shows a reset button.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Data.SqlClient;
using System.ComponentModel;
using System.Windows.Input;
using System.Data;
using Helper;

namespace SoltaTix
{
    public class UDComboBoxSqlDatabases : ComboBox, IDisposable
    {

        public ICommand ResetComboBox { get; set; }

        /// <summary>
        /// There is a single worker per control. The IsBusy check in OnDropDownOpened keeps it from
        /// being started again while a load is running, which BackgroundWorker rejects.
        /// </summary>
        BackgroundWorker worker = new BackgroundWorker();
        Guid UDComboBoxSqlDatabasesGuid = Guid.NewGuid();
        private string tmp = string.Empty;
        object locker = new object();

        public UDComboBoxSqlDatabases():base()
        {

            // Typing stays blocked until Loaded clears IsReadOnly.
            IsReadOnly = true;
            Loaded += UDComboBoxSqlDatabases_Loaded;

            IsEditable = true;
            ResetComboBox = new DelegateCommand(OnResetComboBox);

            worker.DoWork += Worker_DoWork;
            worker.RunWorkerCompleted += Worker_RunWorkerCompleted;
        }


        protected override void OnDropDownOpened(EventArgs e)
        {
            if (!worker.IsBusy)
            {
                // A value supplied beforehand through SelectedValueAfterLoading is kept instead of
                // the current text.
                if (string.IsNullOrEmpty(SelectedValueAfterLoading))
                {
                    SelectedValueAfterLoading = Text;
                }


                // The connection string is read here on the UI thread and passed as the worker
                // argument, because dependency-property values belong to the control's thread.
                worker.RunWorkerAsync(ConnectionString);

            }

            // On the first open there is nothing to show, so the box is disabled and shows the
            // loading message. This comes after the text was remembered, so the message is never
            // restored. Worker_RunWorkerCompleted compares Text with this same string to clear it
            // and reopen the list.
            if (Items.Count == 0)
            {
                IsEnabled = false;
                Text = "Lade Daten, bitte warten...";
            }

            base.OnDropDownOpened(e);
        }
        private void UDComboBoxSqlDatabases_Loaded(object sender, RoutedEventArgs e)
        {
            // This runs once per Loaded event, so changing Resetbutton later does not update the
            // visibility until the control is loaded again.
            if (Resetbutton)
            {
                ResetbuttonVisibility = Visibility.Visible;
            }
            else
            {
                ResetbuttonVisibility = Visibility.Collapsed;
            }

            IsReadOnly = false;
        }

        public void OnResetComboBox(object obj)
        {
            SelectedItem = null;
            IsDropDownOpen = false;
        }



        /// <summary>
        /// set to value after loading
        /// </summary>
        public static DependencyProperty SelectedValueAfterLoadingProperty = DependencyProperty.Register("SelectedValueAfterLoading", typeof(string), typeof(UDComboBoxSqlDatabases), new PropertyMetadata("", CommandPropertyChanged));

        public string SelectedValueAfterLoading
        {
            get { return (string)GetValue(SelectedValueAfterLoadingProperty); }
            set { SetValue(SelectedValueAfterLoadingProperty, value); }
        }

        /// <summary>
        /// Display the reset button
        /// </summary>
        public static DependencyProperty ResetbuttonProperty = DependencyProperty.Register("Resetbutton", typeof(bool), typeof(UDComboBoxSqlDatabases), new PropertyMetadata(false));
        public bool Resetbutton
        {
            get { return (bool)GetValue(ResetbuttonProperty); }
            set { SetValue(ResetbuttonProperty, value); }
        }

        /// <summary>
        /// Display the reset button
        /// </summary>
        static DependencyProperty ResetbuttonVisibilityProperty = DependencyProperty.Register("ResetbuttonVisibility", typeof(Visibility), typeof(UDComboBoxSqlDatabases), new PropertyMetadata(Visibility.Collapsed));
        /// <summary>
        /// set Visibility of resetbutton
        /// </summary>
        public Visibility ResetbuttonVisibility
        {
            get { return (Visibility)GetValue(ResetbuttonVisibilityProperty); }
            private set { SetValue(ResetbuttonVisibilityProperty, value); }
        }

        public static DependencyProperty ConnectionStringProperty = DependencyProperty.Register("ConnectionString", typeof(string), typeof(UDComboBoxSqlDatabases), new PropertyMetadata(""));

        public string ConnectionString
        {
            get { return (string)GetValue(ConnectionStringProperty); }
            set { SetValue(ConnectionStringProperty, value); }
        }

        /// <summary>
        /// Any non-empty value is shown as Text right away. Null or empty, as written after each
        /// load, leaves the text untouched.
        /// </summary>
        private static void CommandPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if(e.NewValue != null && !string.IsNullOrEmpty(e.NewValue.ToString()))
            {
              ((UDComboBoxSqlDatabases)d).Text = e.NewValue.ToString();
            }
        }

        private void Worker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // A failed load or a null result leaves the old items as they were.
            IsEnabled = true;
            if (e != null && e.Error == null && e.Result != null)
            {
                Items.Clear();
                foreach (var db in (List<string>)e.Result)
                {
                    Items.Add(db);
                }
            }
            // With no SelectedValuePath the items are the name strings themselves, so a remembered
            // "Sales" is selected directly. If the server has no such database, the name stays as
            // plain text with nothing selected.
            if (!string.IsNullOrEmpty(SelectedValueAfterLoading) && Items.Contains(SelectedValueAfterLoading))
            {
                SelectedValue = SelectedValueAfterLoading;
            }
            else
            {
                if (!string.IsNullOrEmpty(SelectedValueAfterLoading))
                {
                    Text = SelectedValueAfterLoading;
                }
            }
            // Cleared so that the next open captures the then-current text again.
            SelectedValueAfterLoading = null;

           

            if (Text == "Lade Daten, bitte warten...")
            {
                Text = string.Empty;
                IsDropDownOpen = true;
            }
        }

        private void Worker_DoWork(object sender, DoWorkEventArgs e)
        {
            if (e.Argument != null)
            {
                e.Result = GetDatabases((string)e.Argument);
            }
            else
            {
                string connectionString = Dispatcher.Invoke(() => ConnectionString);
                if(!string.IsNullOrEmpty(connectionString))
                {
                    e.Result = GetDatabases(connectionString);
                }
                else
                {
                    e.Result = null;
                }
               
               
            }
        }


        
        /// <summary>
        /// Connects to master regardless of the catalog in the string and runs sp_helpdb, which
        /// returns one row per database with its name in the first column. Connection and query
        /// errors are caught and the names read so far are returned, so an unreachable server gives
        /// an empty list.
        /// </summary>
        public List<string> GetDatabases(string connectionstring)
        {
            List<string> databases = new List<string>();
            SqlConnectionStringBuilder constringbuilder = new SqlConnectionStringBuilder(connectionstring);
            

            constringbuilder.InitialCatalog = "master";

            SqlConnection con = new SqlConnection(constringbuilder.ConnectionString);
            try
            {
                SqlCommand cmd = new SqlCommand("sp_helpdb", con);
                con.Open();
                // CloseConnection closes the connection together with the reader. The finally
                // block covers the paths where no reader was created.
                var reader = cmd.ExecuteReader(CommandBehavior.CloseConnection);

                while (reader.Read())
                {
                    var name = reader[0].ToString();

                    databases.Add(name);
                }

                reader.Close();
            }
            catch
            {
            }
            finally
            {
                con.Close();
            }


            return databases;
        }

        public void Dispose()
        {
            Loaded -= UDComboBoxSqlDatabases_Loaded;
            worker.Dispose();
        }
    }
}
