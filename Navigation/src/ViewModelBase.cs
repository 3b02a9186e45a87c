using System;
using System.ComponentModel;
using System.Linq.Expressions;

namespace Navigation
{
    /// <summary>
    /// Basis aller ViewModels: lädt im Hintergrund (OnStartLoading, dann OnFinishedLoading), meldet
    /// Änderungen der Properties und nimmt beim Schließen des Tabs die View aus ihrer Region.
    /// </summary>
    public class ViewModelBase : INotifyPropertyChanged, IDisposable
    {
        /// <summary>
        /// Basis der Objekte, die OnStartLoading an OnFinishedLoading übergibt.
        /// </summary>
        public class RefreshObjectBase
        {
        }

        protected object locker = new object();

        public event PropertyChangedEventHandler PropertyChanged;

        public ViewModelBase()
        {
            CanClose = true;
        }

        #region Properties

        public KeyObject KeyObject { get; set; }

        /// <summary>
        /// Nur wenn true entfernt sich der Tab beim Schließen.
        /// </summary>
        public bool CanClose { get; set; }

        public string BusyText
        {
            get { return busyText; }
            set { busyText = value; OnPropertyChanged("BusyText"); }
        }

        private string busyText;

        public bool IsBusy
        {
            get { return isBusy; }
            set { isBusy = value; OnPropertyChanged("IsBusy"); }
        }

        private bool isBusy;

        /// <summary>
        /// Neuer Titel des Tabs, den rkPage und ClosableTab übernehmen.
        /// </summary>
        public string NewTitle
        {
            get { return newTitle; }
            set { newTitle = value; OnPropertyChanged("NewTitle"); }
        }

        private string newTitle;

        #endregion

        #region Laden

        /// <summary>
        /// Startet OnStartLoading im Hintergrund; OnFinishedLoading läuft, wenn es fertig ist.
        /// </summary>
        public void OnLoad()
        {
            IsBusy = true;
            BackgroundWorker worker = new BackgroundWorker();
            worker.DoWork += OnStartLoading;
            worker.RunWorkerCompleted += OnFinishedLoading;
            worker.RunWorkerAsync();
        }

        /// <summary>
        /// Wird von Navigate gerufen, sobald die View angezeigt wird.
        /// </summary>
        public virtual void OnViewLoad()
        {
            OnLoad();
        }

        protected virtual void OnStartLoading(object sender, DoWorkEventArgs e)
        {
        }

        protected virtual void OnFinishedLoading(object sender, RunWorkerCompletedEventArgs e)
        {
            IsBusy = false;
        }

        #endregion

        public virtual void OnKeySet(KeyObject keyObject)
        {
        }

        public virtual void DoSave(object parameter = null)
        {
        }

        /// <summary>
        /// Nimmt die View aus ihrer Region, damit ein späteres Navigate sie neu erzeugt.
        /// </summary>
        public virtual void CloseTab(object sender, EventArgs e)
        {
            if (KeyObject != null)
                Navigation.CloseView(KeyObject.Region, KeyObject.View, KeyObject.ViewGuid);
        }

        /// <summary>
        /// Beendet die Anwendung.
        /// </summary>
        public void OnCloseApp(object obj)
        {
            System.Windows.Application.Current.Shutdown();
        }

        #region PropertyChanged

        public void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        public void OnPropertyChanged<TProperty>(Expression<Func<TProperty>> property)
        {
            Expression body = property.Body is UnaryExpression unary ? unary.Operand : property.Body;
            OnPropertyChanged(((MemberExpression)body).Member.Name);
        }

        #endregion

        #region IDisposable Support

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool isDisposing)
        {
        }

        #endregion
    }
}
