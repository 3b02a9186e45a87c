/*
 * Holds a menu item's integer id, image and name as plain settable properties.
 */
using Navigation.Model;
namespace Modul.Menue.Model
{
    public class MenueModel
    {
        public int ID { get; set; }
        public string Image { get; set; }
        public string Name { get; set; }
        
    }
}
