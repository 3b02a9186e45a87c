using System;

namespace Navigation.Model
{
    /// <summary>
    /// Ein Eintrag des Menüs: Hauptmenü ohne MainId, Untermenü mit der MenueId seines Hauptmenüs.
    /// </summary>
    public class MenueModel
    {
        public Guid MenueId { get; set; }
        public string MenueTitle { get; set; }
        public string IconName { get; set; }
        public string RegionName { get; set; }
        public string ViewName { get; set; }
        public int Pos { get; set; }
        public int SubPos { get; set; }
        public Guid? MainId { get; set; }
        public string CustomValue { get; set; }
        public bool MultipleOpen { get; set; }
    }
}
