using System;
using System.ServiceModel;
using System.Transactions;

namespace PosServer.Service
{
    /// <summary>
    /// Hosts the device service over basic HTTP on a port; a device reports itself through it.
    /// </summary>
    public class WCFService
    {
        public delegate void delegateDevice(string devId, string devName, string branchNo, string posId);

        /// <summary>
        /// Called for each device that reports itself; null ignores them.
        /// </summary>
        public static delegateDevice mOnDevice;

        /// <summary>
        /// The running host, which FormMain.WcfClose closes.
        /// </summary>
        public static ServiceHost Host;

        int _port;

        public WCFService(int port)
        {
            _port = port;
        }

        public void Start()
        {
            Host = new ServiceHost(typeof(DeviceService), new Uri("http://localhost:" + _port + "/"));
            Host.AddServiceEndpoint(typeof(IDeviceService), new BasicHttpBinding(), "");
            Host.Open();
            // Mono's ServiceHost.Open leaves an ambient transaction on this thread, which each
            // SqlConnection opened on it afterwards would enlist in.
            Transaction.Current = null;
        }
    }

    [ServiceContract]
    public interface IDeviceService
    {
        [OperationContract]
        void Report(string devId, string devName, string branchNo, string posId);
    }

    public class DeviceService : IDeviceService
    {
        public void Report(string devId, string devName, string branchNo, string posId)
        {
            if (WCFService.mOnDevice != null)
            {
                WCFService.mOnDevice(devId, devName, branchNo, posId);
            }
        }
    }
}
