/*
 * Enum telling whether the action panel or the web browser is selected.
 */
namespace GUILibrary
{
    public enum selectedLocation
    {
        actionPanel,
        WebBrowser
    }
}
