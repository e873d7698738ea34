/*
 * Declares the handler signature for events that pass OutputEventArgs along with their sender.
 */
namespace Devart.SytaTor.App
{
    public delegate void OutputEventHandler(object sender, OutputEventArgs e);
}
