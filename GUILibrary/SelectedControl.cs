/*
 * Enum telling whether the title or an item is currently selected.
 */
namespace GUILibrary
{
    public enum SelectedControl
    {
        Title,
        Item
    }
}
