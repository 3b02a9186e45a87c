using Navigation.Model;
using System.Collections.ObjectModel;

namespace Navigation.Static
{
    /// <summary>
    /// Die Menüeinträge, die die Module beim Initialisieren hinzufügen.
    /// </summary>
    public static class Menue
    {
        public static ObservableCollection<MenueModel> MenuItems { get; set; }
    }
}
