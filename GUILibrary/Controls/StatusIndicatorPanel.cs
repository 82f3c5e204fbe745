/*
 * Declares two enums: a general status condition and the data kinds a status monitor observes.
 */
using GUILibrary;
using Evvaro;
using GUILibrary.Controls;

namespace GUILibrary.Controls
{
    public enum GeneralStatus{EveryThingIsFine, NoDiskSpace, NoConnection, Outbox};
    public enum StatusMonitorObservedData { DeviceStatus, DownloadQueue, ChannelQueue, DownloadSpeed }
}
