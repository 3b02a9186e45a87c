/*
 * Editable combo box that lists SQL Server instances found through the ODBC "SQL Server" driver's
 * browse-connect call. The scan starts in the constructor on a background worker, and the control
 * stays disabled until the first result arrives. Each later dropdown open rescans if no scan is
 * running, remembering the current text in SelectedValueAfterLoading. On completion the items are
 * replaced, that text is reselected or kept as typed text, and the control is enabled. GetServers
 * is static and touches no control state, so it runs on the worker thread.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.ComponentModel;
using System.Windows.Input;
using System.Runtime.InteropServices;
using Helper;

namespace SoltaTix
{
    public class UDComboBoxSqlServer : ComboBox, IDisposable
    {
        #region DLL IMPORTS

        /// <summary>
        /// These are the values of the ODBC header constants with the same names: the handle types,
        /// the version attribute and its value, and the return codes checked below.
        /// </summary>
        private const short SQL_HANDLE_ENV = 1;
        private const short SQL_HANDLE_DBC = 2;
        private const int SQL_ATTR_ODBC_VERSION = 200;
        private const int SQL_OV_ODBC3 = 3;
        private const short SQL_SUCCESS = 0;
        private const short SQL_NEED_DATA = 99;
        /// <summary>
        /// Initial size of the browse-connect output buffer. GetServers grows the buffer when the
        /// driver reports a longer result.
        /// </summary>
        private const short DEFAULT_RESULT_SIZE = 1024;
        /// <summary>
        /// A connection string that names only the driver, so the browse call answers with the next
        /// missing attribute, the server, together with its candidate values.
        /// </summary>
        private const string SQL_DRIVER_STR = "DRIVER=SQL SERVER";

        [DllImport("odbc32.dll")]
        private static extern short SQLAllocHandle(short hType, IntPtr inputHandle, out IntPtr outputHandle);

        [DllImport("odbc32.dll")]
        private static extern short SQLSetEnvAttr(IntPtr henv, int attribute, IntPtr valuePtr, int strLength);

        [DllImport("odbc32.dll")]
        private static extern short SQLFreeHandle(short hType, IntPtr handle);

        [DllImport("odbc32.dll")]
        private static extern short SQLDisconnect(IntPtr hconn);

        /// <summary>
        /// Declared with ANSI marshalling, so both StringBuilder buffers are passed as single-byte
        /// strings.
        /// </summary>
        [DllImport("odbc32.dll", CharSet = CharSet.Ansi)]
        private static extern short SQLBrowseConnect(
            IntPtr hconn,
            System.Text.StringBuilder inString,
            short inStringLength,
            System.Text.StringBuilder outString,
            short outStringLength,
            out short outLengthNeeded);

        #endregion

        public ICommand ResetComboBox { get; set; }

        BackgroundWorker worker = new BackgroundWorker();
        Guid UDComboBoxSqlServerGuid = Guid.NewGuid();
        private string tmp = string.Empty;
        public UDComboBoxSqlServer():base()
        {
            this.IsEnabled = false;
            Loaded += UDComboBoxSqlServer_Loaded;
            
            IsEditable = true;
            ResetComboBox = new DelegateCommand(OnResetComboBox);

            worker.DoWork += Worker_DoWork;
            worker.RunWorkerCompleted += Worker_RunWorkerCompleted;
            // Starts the first scan at once. The IsBusy check in OnDropDownOpened stops a second
            // start while it runs, which BackgroundWorker would reject.
            worker.RunWorkerAsync();
        }

        /// <summary>
        /// Detaches the Loaded handler and disposes the worker. The worker's own handlers stay
        /// attached.
        /// </summary>
        public void Dispose()
        {
            Loaded -= UDComboBoxSqlServer_Loaded;
            worker.Dispose();
        }

        protected override void OnDropDownOpened(EventArgs e)
        {
            if (!worker.IsBusy)
            {
                // A value set beforehand through SelectedValueAfterLoading is kept instead of the
                // current text.
                if (string.IsNullOrEmpty(SelectedValueAfterLoading))
                {
                    SelectedValueAfterLoading = Text;
                }

                worker.RunWorkerAsync();
            }

            base.OnDropDownOpened(e);
        }
        private void UDComboBoxSqlServer_Loaded(object sender, RoutedEventArgs e)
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
            SelectedItem = null;
            IsDropDownOpen = false;
        }



        /// <summary>
        /// set to value after loading
        /// </summary>
        public static DependencyProperty SelectedValueAfterLoadingProperty = DependencyProperty.Register("SelectedValueAfterLoading", typeof(string), typeof(UDComboBoxSqlServer), new PropertyMetadata(""));

        /// <summary>
        /// Unlike the database box, this property has no change callback, so setting it does not
        /// alter Text until the next scan completes.
        /// </summary>
        public string SelectedValueAfterLoading
        {
            get { return (string)GetValue(SelectedValueAfterLoadingProperty); }
            set { SetValue(SelectedValueAfterLoadingProperty, value); }
        }

        /// <summary>
        /// Display the reset button
        /// </summary>
        public static DependencyProperty ResetbuttonProperty = DependencyProperty.Register("Resetbutton", typeof(bool), typeof(UDComboBoxSqlServer), new PropertyMetadata(false));
        public bool Resetbutton
        {
            get { return (bool)GetValue(ResetbuttonProperty); }
            set { SetValue(ResetbuttonProperty, value); }
        }

        /// <summary>
        /// Display the reset button
        /// </summary>
        static DependencyProperty ResetbuttonVisibilityProperty = DependencyProperty.Register("ResetbuttonVisibility", typeof(Visibility), typeof(UDComboBoxSqlServer), new PropertyMetadata(Visibility.Collapsed));
        /// <summary>
        /// set Visibility of resetbutton
        /// </summary>
        public Visibility ResetbuttonVisibility
        {
            get { return (Visibility)GetValue(ResetbuttonVisibilityProperty); }
            private set { SetValue(ResetbuttonVisibilityProperty, value); }
        }

        /// <summary>
        /// Runs on the UI thread, and a null result keeps the old items. A remembered name found in
        /// the list is selected, otherwise it is kept as typed text. The value is then cleared so
        /// the next open captures the current text.
        /// </summary>
        private void Worker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            if (e != null && e.Result != null)
            {
                Items.Clear();
                foreach (var db in (List<string>)e.Result)
                {
                    Items.Add(db);
                }
            }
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
            SelectedValueAfterLoading = null;

            // Enabled after every completion, including one that found no servers.
            this.IsEnabled = true;
        }

        private void Worker_DoWork(object sender, DoWorkEventArgs e)
        {
            
            e.Result = GetServers();

        }


        /// <summary>
        /// Allocates an ODBC environment set to version 3, then a connection handle, and browses
        /// with only the driver named. Any failed step throws and is caught, giving an empty list,
        /// as does a browse that succeeds outright or returns an error code. Only SQL_NEED_DATA
        /// yields names.
        /// </summary>
        public static List<string> GetServers()
        {
            string[] serversArray = null;
            string servers = string.Empty;

            IntPtr henv = IntPtr.Zero;
            IntPtr hconn = IntPtr.Zero;

            var inString = new System.Text.StringBuilder(SQL_DRIVER_STR);
            var outString = new System.Text.StringBuilder(DEFAULT_RESULT_SIZE);

            short inStringLen = (short)inString.Length;
            short lenNeeded = 0;

            try
            {
                // 1. alloc environment handle
                if (SQLAllocHandle(SQL_HANDLE_ENV, henv, out henv) != SQL_SUCCESS)
                {
                    throw new ApplicationException("Unabled to aquire Server name from ODBC driver.");
                }

                // 2. set the ODBC application version
                if (SQLSetEnvAttr(henv, SQL_ATTR_ODBC_VERSION, (System.IntPtr)SQL_OV_ODBC3, 0) != SQL_SUCCESS)
                {
                    throw new ApplicationException("Unabled to aquire Server name from ODBC driver.");
                }

                // 3. alloc connection handle
                if (SQLAllocHandle(SQL_HANDLE_DBC, henv, out hconn) != SQL_SUCCESS)
                {
                    throw new ApplicationException("Unabled to aquire Server name from ODBC driver.");
                }

                switch (SQLBrowseConnect(hconn, inString, inStringLen, outString, DEFAULT_RESULT_SIZE, out lenNeeded))
                {
                    case SQL_SUCCESS:
                        break;
                    

                    case SQL_NEED_DATA:
                        // When the full answer is longer than the 1024-character buffer, the
                        // buffer is enlarged to the reported length and the call is repeated. Any
                        // answer other than SQL_NEED_DATA then counts as failure.
                        if (DEFAULT_RESULT_SIZE < lenNeeded)
                        {
                            outString.Capacity = lenNeeded;
                            if (SQL_NEED_DATA != SQLBrowseConnect(hconn, inString, inStringLen, outString, lenNeeded, out lenNeeded))
                            {
                                throw new ApplicationException("Unabled to aquire SQL Servers from ODBC driver.");
                            }
                        }
                        // The answer lists the server candidates in braces, as in
                        // "SERVER:Server={alpha,beta};UID:Login ID=?;...". Here '{' is at index
                        // 14, so startPos is 15, and '}' is at 25, so endPos becomes the length 10
                        // and the substring is "alpha,beta".
                        servers = outString.ToString();
                        int startPos = servers.IndexOf("{") + 1;
                        int endPos = servers.IndexOf("}") - startPos;

                        // No braces gives startPos 0 and empty braces give endPos 0, and both
                        // leave no servers.
                        if (startPos > 0 && endPos > 0)
                        {
                            servers = servers.Substring(startPos, endPos);
                        }
                        else
                        {
                            servers = string.Empty;
                        }
                        break;
                }
               
            }
            catch (Exception)
            {
               servers =  string.Empty;
            }
            finally
            {
                // A browse that answered SQL_NEED_DATA leaves the connection open, so it is
                // disconnected first. The connection handle is freed before the environment it
                // was allocated from, since ODBC does not free an environment that still has
                // connections.
                if (hconn != System.IntPtr.Zero) SQLDisconnect(hconn);
                if (hconn != System.IntPtr.Zero) SQLFreeHandle(SQL_HANDLE_DBC, hconn);
                if (henv != System.IntPtr.Zero) SQLFreeHandle(SQL_HANDLE_ENV, henv);
            }

            if (servers.Length > 0)
            {
                // Splits on commas only and does not trim names, so each item is the text between
                // two commas exactly as the driver returned it.
                serversArray = servers.Split(",".ToCharArray());
            }
            List<string> serverlist = new List<string>();

            if (serversArray != null && serversArray.Count() > 0)
            {
                foreach (var server in serversArray)
                {
                    serverlist.Add(server);
                }
            }
            
            return serverlist;


        }

    }
}
