/*
 * Held by UDComboBox; no member of it is used yet.
 */
namespace Helper
{
    public class KeyHelper
    {
    }
}
