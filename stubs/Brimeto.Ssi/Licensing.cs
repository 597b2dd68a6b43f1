// Stand-in for the Brimeto.Csi.Licensing online licence server. There is no server here: every request is
// refused, each End call throws the SDK's LicenseException.
using System;
using System.Threading.Tasks;
using Brimeto.Ssi;

namespace Brimeto.Csi.Licensing
{
    public static class LicenseManager
    {
        public static IAsyncResult BeginGetSerialNumber(AsyncCallback callback) => Refuse<string>(callback);
        public static string EndGetSerialNumber(IAsyncResult result) => ((Task<string>)result).GetAwaiter().GetResult();

        public static IAsyncResult BeginFetchLicenseOnline(string serialNumber, AsyncCallback callback) => Refuse<string>(callback);
        public static string EndFetchLicenseOnline(IAsyncResult result) => ((Task<string>)result).GetAwaiter().GetResult();

        public static IAsyncResult BeginLicenseOnline(AsyncCallback callback) => Refuse<bool>(callback);
        public static void EndLicenseOnline(IAsyncResult result) => ((Task)result).GetAwaiter().GetResult();

        private static IAsyncResult Refuse<T>(AsyncCallback callback)
        {
            Task<T> refused = Task.FromException<T>(new LicenseException("The licence server refused the request"));
            callback?.Invoke(refused);
            return refused;
        }
    }
}
