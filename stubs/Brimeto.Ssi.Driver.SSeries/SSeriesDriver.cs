// Stand-in for the Brimeto SSI S-series instrument driver: builds simulated total stations (SimulatedSensor).
// Its licence answers as a licence stand-in does: nothing allowed, no serial number.
using System;
using System.Threading.Tasks;

namespace Brimeto.Ssi.Driver.SSeries
{
    public class SSeriesDriver : IDriver
    {
        public IDriverLicense License { get; } = new NoLicense();

        public ISensor CreateSensor()
        {
            return new SimulatedSensor();
        }

        private class NoLicense : IDriverLicense
        {
            public string HostSerialNumber => string.Empty;
            public bool IsGNSSAdvancedAllowed() => false;
            public bool IsTotalStationAdvancedAllowed() => false;
            public bool IsSensorDriverAllowed(string sensorDriver) => false;
        }
    }

    /// <summary>Runs an instrument operation on the thread pool in the Begin/End pattern; End rethrows its error.</summary>
    internal static class AsyncWork
    {
        public static IAsyncResult Begin(Action work, AsyncCallback callback, object state)
        {
            Task task = Task.Factory.StartNew(_ => work(), state);
            if (callback != null)
            {
                task.ContinueWith(done => callback(done));
            }
            return task;
        }

        public static void End(IAsyncResult result)
        {
            ((Task)result).GetAwaiter().GetResult();
        }
    }
}
