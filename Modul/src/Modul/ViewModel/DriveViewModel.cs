/*
 * Lists the drive volumes stored in a chosen catalog database next to the serial numbers of the
 * local volumes, and lets the user give a stored volume a new serial number. Choosing a catalog
 * file creates the _Base connection; until then, loading returns an empty result. Each reload
 * gathers its data in OnStartLoading and hands it over through e.Result as a RefreshObject.
 * OnFinishedLoading then copies that data into the bound properties. Setting a serial number
 * writes through _Base and then reloads, so the list shows the stored change.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.ComponentModel;
using System.Windows.Input;
using System.Windows;

using Base.Models;

using Microsoft.Win32;
using Navigation;
using Base;

namespace Modul.ViewModel
{
    /// <summary>
    /// Eine ViewModelBasisklasse. Dies ist die Logische Abbildung Der View.
    /// </summary>
    [Export]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class DriveViewModel : ViewModelBase
    {
        /// <summary>
        /// Klasse startet
        /// </summary>

        #region <-- overrides -->

        protected override void OnStartLoading(object sender, DoWorkEventArgs e)
        {
            base.OnStartLoading(sender, e);

            // A new RefreshObject is built for every run; when _Base is null it is returned with
            // IsConnected false and both collections null.
            RefreshObject retVal = new RefreshObject();

            if (this._Base != null)
            {
                // Local serial numbers are gathered only once a catalog file has been chosen, and
                // before the connection test, so they arrive even if the test fails.
                retVal.VolumeSerialNumbers = VolumeHelper.GetAllVolumeSerialNumbers();

                retVal.IsConnected = this._Base.TestConnection();

                // Volumes are queried only after a successful connection test; otherwise Volumes
                // stays null and OnFinishedLoading keeps the list shown before.
                if (retVal.IsConnected)
                {
                    retVal.Volumes = this._Base.GetVolumes();
                }
            }

            e.Result = retVal;
        }

        protected override void OnFinishedLoading(object sender, RunWorkerCompletedEventArgs e)
        {
            DriveViewModel.RefreshObject r = null;

            // A missing result, or one of another type, ends the method before
            // base.OnFinishedLoading, so no property changes.
            if (e != null && e.Result != null && e.Result is DriveViewModel.RefreshObject)
                r = e.Result as DriveViewModel.RefreshObject;

            if (r == null)
                return;

            // IsConnected is always taken over, while the collections below are replaced only when
            // this run delivered them, so a failed connection leaves the old volume list and
            // serial numbers visible.
            this.IsConnected = r.IsConnected;

            if (r.Volumes != null)
                this.Volumes = r.Volumes;

            if (r.VolumeSerialNumbers != null)
                this.VolumeSerialNumbers = r.VolumeSerialNumbers;

            // Runs last, when the bound properties already hold the new values.
            base.OnFinishedLoading(sender, e);
        }

        #endregion

        /// <summary>
        /// Empfängt die Werte aus der Harddisk.
        /// </summary>
        public class RefreshObject : ViewModelBase.RefreshObjectBase
        {
            public bool IsConnected { get; set; }

            public ObservableCollection<Base.Models.LaufwerkeModel> Volumes { get; set; }

            public Dictionary<string, string> VolumeSerialNumbers { get; set; }

            public RefreshObject()
                : base()
            {
            }
        }

        /// <summary>
        /// Basis Klasse für den allgemeinen Zugriff.
        /// </summary>
        private Base.Base _Base = null;

        #region <-- Definitionen -->

        /// <summary>
        /// Statusanzeiger der Verbindung zu Base.
        /// </summary>
        public bool IsConnected
        {
            get { return this.isConnected; }
            set
            {
                this.isConnected = value;

                OnPropertyChanged("IsConnected");
            }
        }

        private bool isConnected;

        /// <summary>
        /// Liste mit allen angezeigten Laufwerken.
        /// </summary>
        public ObservableCollection<Base.Models.LaufwerkeModel> Volumes
        {
            get { return this.volumes; }
            set
            {
                this.volumes = value;

                OnPropertyChanged("Volumes");
            }
        }

        private ObservableCollection<Base.Models.LaufwerkeModel> volumes;

        public LaufwerkeModel SelectedVolume
        {
            get { return this.selectedVolume; }
            set
            {
                this.selectedVolume = value;

                OnPropertyChanged("SelectedVolume");
            }
        }

        private LaufwerkeModel selectedVolume;

        public Dictionary<string, string> VolumeSerialNumbers
        {
            get { return this.volumeSerialNumbers; }
            set
            {
                this.volumeSerialNumbers = value;

                OnPropertyChanged("VolumeSerialNumbers");
            }
        }

        private Dictionary<string, string> volumeSerialNumbers;

        /// <summary>
        /// Neue VolumeSerialNumber
        /// </summary>
        public string SelectedVolumeSerialNumber
        {
            get { return this.selectedVolumeSerialNumber; }
            set
            {
                this.selectedVolumeSerialNumber = value;

                OnPropertyChanged("SelectedVolumeSerialNumber");
            }
        }

        private string selectedVolumeSerialNumber;

        /// <summary>
        /// Luminar Datenbank Datei
        /// </summary>
        public string LuminarFile
        {
            get { return this.luminarFile; }
            set
            {
                this.luminarFile = value;

                OnPropertyChanged("LuminarFile");
            }
        }

        private string luminarFile;

        /// <summary>
        /// Command zum setzen der neuen Volume Serial Number
        /// </summary>
        public ICommand VolumeSerialNumberSetzen { get; set; }

        /// <summary>
        /// Command für Datei wählen.
        /// </summary>
        public ICommand SelectLuminarFile { get; set; }

        #endregion

        /// <summary>
        /// Konstruktor
        /// </summary>
        [ImportingConstructor]
        public DriveViewModel()
            : base()
        {
            VolumeSerialNumberSetzen = new DelegateCommand(OnVolumeSerialNumberSetzen);
            SelectLuminarFile = new DelegateCommand(OnSelectLuminarFile);
        }

        /// <summary>
        /// Handle neue Volume Serial Number
        /// </summary>
        private void OnVolumeSerialNumberSetzen(object obj)
        {
            if (SelectedVolume != null && !String.IsNullOrEmpty(SelectedVolumeSerialNumber))
            {
                // Passes the newly entered number first and the selected volume's current
                // SerialNumber second.
                _Base.SetNewVolumeSerialNumber(SelectedVolumeSerialNumber, SelectedVolume.SerialNumber);
                // Nach dem setzen die Info neuladen.
                OnLoad();
            }
        }

        /// <summary>
        /// Wählt die Luminar Datenbank aus, um auf die Datenbank zugreifen zu können.
        /// </summary>
        /// <param name="obj"></param>
        private void OnSelectLuminarFile(object obj)
        {
            System.Windows.Forms.OpenFileDialog openFileDialog = new System.Windows.Forms.OpenFileDialog()
            {
                Filter = "Luminar Datenbank|*.luminar",
                RestoreDirectory = true,
                CheckFileExists = true,
                CheckPathExists = true
            };

            // Cancelling the dialog leaves the current file and connection as they were.
            if (openFileDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                LuminarFile = openFileDialog.FileName;


                // Every selection replaces _Base with a new instance whose connection string
                // embeds the chosen path; a path P gives Data
                // Source=P;Version=3;UTF16Encoding=True;.
                _Base = new Base.Base(@"Data Source=" + LuminarFile + @";Version=3;UTF16Encoding=True;");

                // Reloading tests the new connection and fills Volumes from it.
                OnLoad();
            }
        }
    }
}
