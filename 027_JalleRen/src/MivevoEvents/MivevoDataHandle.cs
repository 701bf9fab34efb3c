/*
 * Declares the handler signature for device events carrying DeviceEventArgs.
 */
using JalleRen.MivevoEvents;
using System.Windows;
using JalleRen.Core.Model.Authority;

namespace JalleRen.MivevoEvents
{
    public delegate void DeviceEventHandler(object sender, JalleRen.Core.Model.DeviceEventArgs e);
}
