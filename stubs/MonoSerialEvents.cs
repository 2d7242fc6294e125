// Stand-in for the serial host: Mono's SerialPort never raises DataReceived. On Mono only, this
// polls the open port and raises the port's own DataReceived, so the designer-wired handler runs
// as it does on .NET Framework, where this does nothing.
using System;
using System.IO.Ports;
using System.Reflection;
using System.Threading;

namespace Data_Collection
{
    static class MonoSerialEvents
    {
        public static void Start(SerialPort port)
        {
            if (Type.GetType("Mono.Runtime") == null) return;
            MethodInfo raise = typeof(SerialPort).GetMethod("OnDataReceived", BindingFlags.NonPublic | BindingFlags.Instance, null, new[] { typeof(SerialDataReceivedEventArgs) }, null);
            object args = Activator.CreateInstance(typeof(SerialDataReceivedEventArgs), BindingFlags.NonPublic | BindingFlags.Instance, null, new object[] { SerialData.Chars }, null);
            new Thread(() =>
            {
                while (true)
                {
                    Thread.Sleep(20);
                    try
                    {
                        if (port.IsOpen && port.BytesToRead > 0) raise.Invoke(port, new[] { args });
                    }
                    catch (Exception) { }   // the port was closed while it was read
                }
            }) { IsBackground = true }.Start();
        }
    }
}
