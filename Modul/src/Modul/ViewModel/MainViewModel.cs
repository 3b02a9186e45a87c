/*
 * Backs the module's main view by keeping a settings object that is read from and written to an
 * XML file beside the application. It also exposes commands that open the drive and image-list
 * views and that pick or start an external editor executable. Loading runs in two steps:
 * OnStartLoading reads the file, or writes the defaults when it is missing, and hands the result
 * through a RefreshObject to OnFinishedLoading. OnFinishedLoading takes the settings over and asks
 * for the editor path if none is set. Every change to the backup flag or the editor path rewrites
 * the whole file through DoSave.
 */
using Module.Model;
using Navigation;
using System;
using System.ComponentModel;
using System.ComponentModel.Composition;
using System.Linq;
using System.Windows.Input;

namespace Modul.ViewModel
{
    /// <summary>
    /// NonShared makes MEF create a fresh view model for every import, so each instance loads its
    /// own copy of the settings.
    /// </summary>
    [Export]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class MainViewModel : Navigation.ViewModelBase
    {
        /// <summary>
        /// Resolves to settings.xml in the application's base directory, so every instance reads
        /// and writes the same file.
        /// </summary>
        private string settingsFile = System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "settings.xml");
        private Base.Base _Base = new Base.Base("");
        #region Properties
        /// <summary>
        /// Starts as default settings, so bindings and DoSave have an object before loading
        /// finishes; loading may replace it wholesale.
        /// </summary>
        private Settings mySettings = new Settings();
        public Settings MySettings
        {
            get { return mySettings; }
            set
            {
                // Replacing the object raises only MySettings; properties that read through it,
                // such as Backup, need their own notification.
                mySettings = value;
                base.OnPropertyChanged("MySettings");
            }
        }

        public bool Backup
        {
            get { return MySettings.BackupDatabase; }
            // Each assignment writes the complete settings file at once, even when the new value
            // equals the old one.
            set { MySettings.BackupDatabase = value; base.OnPropertyChanged("Backup");DoSave(); }
        }

        /// <summary>
        /// Property ClickDisk:ICommand Implements ICommand with a DelegateCommand
        /// the delegatecommand calls the OnClickDisk 
        /// </summary>
        public ICommand ClickDisk { get; set; }

        /// <summary>
        /// Property ClickImage:ICommand Implements ICommand with a DelegateCommand
        /// the delegatecommand calls the OnClickImage 
        /// </summary>
        public ICommand ClickImage { get; set; }

        /// <summary>
        /// Property SelectLuminarFile:ICommand Implements ICommand with a DelegateCommand
        /// the delegatecommand calls the OnSelectLuminarFile 
        /// </summary>
        public ICommand SelectLuminarFile { get; set; }

        /// <summary>
        /// Property StartLuminar:ICommand Implements ICommand with a DelegateCommand
        /// the delegatecommand calls the OnStartLuminar 
        /// </summary>
        public ICommand StartLuminar { get; set; }

        #endregion
        #region Constructor
        [ImportingConstructor]
        public MainViewModel() : base()
        {
            ClickDisk = new DelegateCommand(OnClickDisk);
            ClickImage = new DelegateCommand(OnClickImage);
            SelectLuminarFile = new DelegateCommand(OnSelectLuminarFile);
            StartLuminar = new DelegateCommand(OnStartLuminar);
        }

        #endregion
        #region LoadingMethods
        /// <summary>
        /// virtual Method OnStartLoading. Loads the settings from the settings file
        /// into a new RefreshObject, or writes the current settings when the file does not exist.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="DoWorkEventArgs"/> instance containing the event data.</param>
        protected override void OnStartLoading(object sender, DoWorkEventArgs e)
        {
            base.OnStartLoading(sender, e);
            // Carries the loaded settings to OnFinishedLoading; its MySettings stays null when the
            // file is missing.
            RefreshObject o = new RefreshObject();
            // A missing file is created from the current default settings, and nothing is loaded.
            if (System.IO.File.Exists(settingsFile))
                o.MySettings = Base.Serialize.SerializeObjectFromXML<Settings>(settingsFile);
            else
                Base.Serialize.SerializeObjectToXML<Settings>(MySettings, settingsFile);
            e.Result = o;
        }

        /// <summary>
        /// virtual Method OnFinishedLoading. Takes over the loaded settings and asks
        /// for the Luminar exe file when no path is set.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="RunWorkerCompletedEventArgs"/> instance containing the event data.</param>
        protected override void OnFinishedLoading(object sender, RunWorkerCompletedEventArgs e)
        {
            RefreshObject o = null;
            // Only a RefreshObject result is taken over; a null or different result leaves the
            // method before the settings or the base handler are touched.
            if (e != null && e.Result != null && e.Result is RefreshObject)
                o = e.Result as RefreshObject;
            else
                return;
            // Null here means the file did not exist at load time, so the defaults already in
            // place are kept.
            if (o.MySettings != null)
                MySettings = o.MySettings;
            // With no editor path, the user is told and the file dialog opens at once; cancelling
            // it leaves the path empty, so the prompt returns on the next load.
            if (string.IsNullOrEmpty(MySettings.LuminarExe))
            {
                System.Windows.Forms.MessageBox.Show("Bitte wählen Sie die Luminar Exe Datei aus.", "Pfad zu Luminar", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Information);
                OnSelectLuminarFile(null);
            }
            // The MySettings setter does not notify Backup, so without this the bound flag would
            // still show the value from the replaced settings object.
            base.OnPropertyChanged("Backup");
            base.OnFinishedLoading(sender, e);
        }

        #endregion
        #region public Methods
        /// <summary>
        /// Passes the settings from the background load to the completion handler.
        /// </summary>
        public class RefreshObject : ViewModelBase.RefreshObjectBase
        {
            public Settings MySettings { get; set; }
        }


        #endregion
        #region eventhandling

        /// <summary>
        /// OnClickDisk Method which called when ClickDisk delegatecommand is fired
        /// Navigates to DriveView 
        /// </summary>
        /// <param name="obj">The object.</param>
        private void OnClickDisk(object obj)
        {
            // Uses the same region and view name as the module's drive menu entry.
            Navigation.Navigation.Navigate("MainRegion", "Modul.View.DriveView", false);
        }

        /// <summary>
        /// OnClickImage Method which called when ClickImage delegatecommand is fired
        /// Navigates to ImageListView 
        /// </summary>
        /// <param name="obj">The object.</param>
        private void OnClickImage(object obj)
        {
            Navigation.Navigation.Navigate("MainRegion", "Modul.View.ImageListView", false);
        }

        /// <summary>
        /// Selects the luminar file.
        /// </summary>
        /// <param name="obj">The object.</param>
        private void OnSelectLuminarFile(object obj)
        {
            // Opens in the expanded program files folder, shows only .exe files and accepts only
            // an existing file in an existing path.
            System.Windows.Forms.OpenFileDialog f = new System.Windows.Forms.OpenFileDialog()
            {
                Filter = "Luminar Exe|*.exe",
                RestoreDirectory = false,
                CheckFileExists = true,
                CheckPathExists = true,
                InitialDirectory = Environment.ExpandEnvironmentVariables(@"%ProgramFiles%"),
                Title = "Luminar Exe Datei wählen"
            };
            // Any result other than OK changes and saves nothing.
            if (f.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                MySettings.LuminarExe = f.FileName;
                // Setting a property inside the settings object raises nothing by itself, so this
                // tells bindings to reread the whole object.
                base.OnPropertyChanged("MySettings");
                DoSave();
            }
        }

        /// <summary>
        /// Called when [start luminar].
        /// </summary>
        /// <param name="obj">The object.</param>
        private void OnStartLuminar(object obj)
        {
            // With an empty path the command does nothing, so the editor can start only after a
            // path has been chosen.
            if (string.IsNullOrEmpty(MySettings.LuminarExe))
                return;
            System.Diagnostics.Process.Start(MySettings.LuminarExe);
        }

        /// <summary>
        /// Does the save.
        /// </summary>
        /// <param name="parameter">The parameter.</param>
        public override void DoSave(object parameter = null)
        {
            // Ignores its parameter and always overwrites the whole file with the current
            // settings.
            Base.Serialize.SerializeObjectToXML<Settings>(MySettings, settingsFile);
        }


        #endregion
    }
}
