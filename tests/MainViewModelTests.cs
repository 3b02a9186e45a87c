using Base;
using Modul.ViewModel;
using Module.Model;
using Navigation;
using System;
using System.IO;
using System.Threading.Tasks;
using Xunit;

namespace Tests
{
    public class MainViewModelTests : IDisposable
    {
        private readonly string settingsFile = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "settings.xml");

        public void Dispose() => File.Delete(settingsFile);

        /// <summary>
        /// Lädt wie Navigate nach dem Anzeigen der View und wartet, bis IsBusy wieder false ist.
        /// Der Handler hängt vor dem Start, so entgeht ihm auch ein schon beendetes Laden nicht.
        /// </summary>
        private static async Task Lade(ViewModelBase viewModel)
        {
            var fertig = new TaskCompletionSource<bool>();
            viewModel.PropertyChanged += (s, e) => { if (e.PropertyName == "IsBusy" && !viewModel.IsBusy) fertig.TrySetResult(true); };
            viewModel.OnViewLoad();
            Assert.Same(fertig.Task, await Task.WhenAny(fertig.Task, Task.Delay(10000)));
        }

        [Fact]
        public async Task Einstellungen_werden_beim_Anzeigen_geladen_und_beim_Aendern_gespeichert()
        {
            Serialize.SerializeObjectToXML(new Settings { LuminarExe = "luminar.exe", BackupDatabase = true }, settingsFile);

            var viewModel = new MainViewModel();
            Assert.False(viewModel.Backup);
            await Lade(viewModel);
            Assert.True(viewModel.Backup);

            viewModel.Backup = false;

            var neu = new MainViewModel();
            await Lade(neu);
            Assert.False(neu.Backup);
            Assert.Equal("luminar.exe", neu.MySettings.LuminarExe);
        }
    }
}
