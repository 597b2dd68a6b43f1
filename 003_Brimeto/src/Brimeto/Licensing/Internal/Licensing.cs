/*
 * Locates, verifies and calls a native licensing library to fetch the license text and the device
 * serial number. The library path is read from the registry, and the file's trailing RSA signature
 * is checked against an embedded public key before the library is loaded. The path is then cached,
 * so later loads skip the registry and signature steps. Each public call loads the library, asks
 * once for the needed buffer size, fetches the string, frees the library and maps failure codes to
 * LicensingException. Load, lookup and free calls go to kernel32 on desktop Windows and to coredll
 * on Windows CE.
 */
using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.Text;

namespace Brimeto.Licensing.Internal
{
    internal static class Licensing
    {
        #region P/Invoke

        /// <summary>
        /// Each native entry point is declared twice under different names so the wrappers near the
        /// end can pick kernel32 or coredll at run time.
        /// </summary>
        [DllImport("kernel32.dll", SetLastError = true, EntryPoint = "LoadLibrary")]
        static extern IntPtr LoadLibraryPC(string dllname);

        [DllImport("coredll.dll", SetLastError = true, EntryPoint = "LoadLibrary")]
        static extern IntPtr LoadLibraryCE(string dllname);

        [DllImport("kernel32.dll", SetLastError = true, EntryPoint = "GetProcAddress")]
        static extern IntPtr GetProcAddressPC(IntPtr hModule, string procname);

        [DllImport("coredll.dll", SetLastError = true, EntryPoint = "GetProcAddress")]
        static extern IntPtr GetProcAddressCE(IntPtr hModule, string procname);

        [DllImport("kernel32.dll", EntryPoint = "FreeLibrary", SetLastError = true)]
        static extern bool FreeLibraryPC(IntPtr dll);

        [DllImport("coredll.dll", EntryPoint = "FreeLibrary", SetLastError = true)]
        static extern bool FreeLibraryCE(IntPtr dll);

        /// <summary>
        /// These two exports are called first with a null buffer to learn the size, then again with
        /// a buffer of that capacity.
        /// </summary>
        [DllImport("trmlslic.dll", CharSet = CharSet.Unicode)]
        private static extern ErrorCodes GetDefaultLicenseFile(StringBuilder license, ref int licensesize);

        [DllImport("trmlslic.dll", CharSet = CharSet.Unicode)]
        private static extern ErrorCodes GetSerialNumber(StringBuilder serialnumber, ref int serialnumbersize);

        #endregion

        /// <summary>
        /// Carries the native error code beside the message so callers can tell the kinds of
        /// failure apart.
        /// </summary>
        public class LicensingException : ApplicationException
        {
            public ErrorCodes ErrorCode;
            public LicensingException(string message, ErrorCodes failureReason)
                : base(message)
            {
                ErrorCode = failureReason;
            }
        }

        /// <summary>
        /// HRESULT-style codes; the unchecked casts are needed because hex literals above
        /// 0x7FFFFFFF are uint and would not otherwise convert to the int-backed enum.
        /// </summary>
        public enum ErrorCodes
        {
            S_OK = unchecked((int)0),
            E_FAIL = unchecked((int)0x80004005),
            E_INVALIDARG = unchecked((int)0x80070057),
            E_LICENSEFILE_NOTFOUND = unchecked((int)0x80040201),
            E_LICENSEFILE_INVALID = unchecked((int)0x80040202),
            E_LICENSEFILE_INVALIDSIGNATURE = unchecked((int)0x80040203),
            E_LICENSEFILE_INVALIDSERIALNUMBER = unchecked((int)0x80040204),
            E_LICENSINGDLL_REGISTRYKEYNOTFOUND = unchecked((int)0x80040205),
            E_LICENSINGDLL_NOTFOUND = unchecked((int)0x80040206),
            E_LICENSINGDLL_INVALID = unchecked((int)0x80040207)
        }

        /// <summary>
        /// Byte length of the RSA signature appended to the licensing DLL; for RSA this equals the
        /// modulus size of the verifying key.
        /// </summary>
        const int signaturelength = 64;

        /// <summary>
        /// Null until a DLL has passed validation; afterwards LoadLicensingDLL loads this path
        /// directly.
        /// </summary>
        static string _licensingDllPath = null;
        private const string REGISTRY_KEY = @"HKEY_LOCAL_MACHINE\SOFTWARE\Brimeto Mobile\Activation";
        private const string REGISTRY_VALUE = @"Dll";

        static IntPtr LoadLicensingDLL()
        {
            IntPtr dll = IntPtr.Zero;

            if (_licensingDllPath != null)
            {
                dll = LoadLibrary(_licensingDllPath);
            }
            else
            {
                dll = ValidateAndLoadLicensingDLL();
            }
            return dll;
        }

        private static IntPtr ValidateAndLoadLicensingDLL()
        {
            string dllpath;

            try
            {
                // GetValue returns null when the key is missing and the empty default when the
                // value is missing; exceptions such as denied access are also turned into null, so
                // all three cases end in the same error below.
                dllpath = Microsoft.Win32.Registry.GetValue(REGISTRY_KEY, REGISTRY_VALUE, string.Empty) as string;
            }
            catch
            {
                dllpath = null;
            }

            if (string.IsNullOrEmpty(dllpath))
            {
                throw new LicensingException("Licensing DLL registry key was not found.", ErrorCodes.E_LICENSINGDLL_REGISTRYKEYNOTFOUND);

            }

            if (!File.Exists(dllpath))
            {
                throw new LicensingException("Licensing DLL was not found.", ErrorCodes.E_LICENSINGDLL_NOTFOUND);
            }

            byte[] dllblob = ReadAllBytes(dllpath);
            // A file shorter than the signature leaves no content to hash.
            if (dllblob.Length < signaturelength)
            {
                throw new LicensingException("Licensing DLL is invalid - too small.", ErrorCodes.E_LICENSINGDLL_INVALID);
            }

            // Splits the file into content and trailing signature: a 1000-byte file gives 936
            // content bytes and 64 signature bytes.
            byte[] dllpart = new byte[dllblob.Length - signaturelength];
            Array.Copy(dllblob, 0, dllpart, 0, dllpart.Length);
            byte[] dllsignature = new byte[signaturelength];
            Array.Copy(dllblob, dllblob.Length - signaturelength, dllsignature, 0, signaturelength);
            // publiclyVisible is true so GetBuffer may be called; it returns dllpart itself, whose
            // length equals the content, so exactly those bytes are hashed.
            using (var signedcontent = new MemoryStream(dllpart, 0, dllpart.Length, false, true))
            {
                SHA1 sha1 = new SHA1CryptoServiceProvider();
                byte[] hash = sha1.ComputeHash(signedcontent.GetBuffer());

                RSACryptoServiceProvider rsa = new RSACryptoServiceProvider();
                rsa.ImportCspBlob(publicblob);
                // Verifies the SHA-1 hash of the content against the signature using the embedded
                // public key; a mismatch stops before the library is loaded.
                if (!rsa.VerifyHash(hash, CryptoConfig.MapNameToOID("SHA1"), dllsignature))
                {
                    throw new LicensingException("Licensing DLL is invalid - invalid signature.", ErrorCodes.E_LICENSINGDLL_INVALID);
                }
            }

            IntPtr result = LoadLibrary(dllpath);
            if (result == IntPtr.Zero)
            {
                throw new LicensingException("Error", ErrorCodes.E_LICENSINGDLL_INVALID);
            }

            // The path is cached only after both the signature check and the load succeeded.
            _licensingDllPath = dllpath;
            return result;
        }



        public static string GetLicense()
        {
            int licensesize = 0;
            string license = null;

            IntPtr dll = LoadLicensingDLL();
            if (dll == IntPtr.Zero)
            {
                throw new LicensingException("Error", ErrorCodes.E_LICENSINGDLL_INVALID);
            }

            Licensing.LicensingException exception = null;

            // The looked-up address is only tested for zero; the calls below go through the
            // DllImport declarations.
            IntPtr proc = GetProcAddress(dll, "GetDefaultLicenseFile");
            if (proc == IntPtr.Zero)
            {
                exception = new LicensingException("Error", Licensing.ErrorCodes.E_LICENSINGDLL_INVALID);
            }
            else
            {
                // The first call passes no buffer, so the library reports the required size in
                // licensesize; the second call fills a builder of that capacity.
                ErrorCodes result = GetDefaultLicenseFile(null, ref licensesize);
                switch (result)
                {
                    case ErrorCodes.S_OK:
                        var license_builder = new StringBuilder(licensesize);
                        GetDefaultLicenseFile(license_builder, ref licensesize);
                        license = license_builder.ToString();
                        break;
                    case ErrorCodes.E_LICENSEFILE_NOTFOUND:
                        exception = new LicensingException("The license file was not found.", result);
                        break;
                    case ErrorCodes.E_LICENSEFILE_INVALID:
                        exception = new LicensingException("The license file is invalid.", result);
                        break;
                    case ErrorCodes.E_LICENSEFILE_INVALIDSIGNATURE:
                        exception = new LicensingException("The license file has an invalid signature.", result);
                        break;
                    case ErrorCodes.E_LICENSEFILE_INVALIDSERIALNUMBER:
                        exception = new LicensingException("The license file does not match the serial number for this device.", result);
                        break;
                    default:
                        exception = new LicensingException("Error", result);
                        break;
                }
            }

            // The library is freed before any throw, so the handle is released on both outcomes;
            // this is why the switch only builds the exception and the throw comes afterwards.
            FreeLibrary(dll);

            if (exception != null)
            {
                throw exception;
            }

            return license;
        }

        public static string GetSerialNumber()
        {
            int serialnumbersize = 0;
            string serial = null;
            IntPtr dll = LoadLicensingDLL();
            if (dll == IntPtr.Zero)
            {
                throw new LicensingException("Error", ErrorCodes.E_LICENSINGDLL_INVALID);
            }

            IntPtr proc = GetProcAddress(dll, "GetSerialNumber");
            if (proc == IntPtr.Zero)
            {
                new LicensingException("Error", ErrorCodes.E_LICENSINGDLL_INVALID);

            }
            else
            {
                // Same size-then-fetch pattern as GetLicense, with the library freed on both
                // branches.
                ErrorCodes r1 = GetSerialNumber(null, ref serialnumbersize);
                if (r1 == ErrorCodes.S_OK)
                {
                    var serialnumber_builder = new StringBuilder(serialnumbersize);
                    GetSerialNumber(serialnumber_builder, ref serialnumbersize);
                    serial = serialnumber_builder.ToString();

                    FreeLibrary(dll);
                }
                else
                {
                    FreeLibrary(dll);
                    throw new LicensingException("Error", r1);
                }
            }

            return serial;
        }

        
        static IntPtr LoadLibrary(string dllname)
        {
            // Chooses the coredll import on Windows CE and the kernel32 one everywhere else;
            // GetProcAddress and FreeLibrary below follow the same rule.
            bool isCE = (Environment.OSVersion.Platform == PlatformID.WinCE);
            if (!isCE)
            {
                return LoadLibraryPC(dllname);
            }
            else
            {
                return LoadLibraryCE(dllname);
            }
        }

        static IntPtr GetProcAddress(IntPtr hModule, string procname)
        {
            bool isCE = (Environment.OSVersion.Platform == PlatformID.WinCE);
            if (!isCE)
            {
                return GetProcAddressPC(hModule, procname);
            }
            else
            {
                return GetProcAddressCE(hModule, procname);
            }
        }

        static bool FreeLibrary(IntPtr dll)
        {
            bool isCE = (Environment.OSVersion.Platform == PlatformID.WinCE);
            if (!isCE)
            {
                return FreeLibraryPC(dll);
            }
            else
            {
                return FreeLibraryCE(dll);
            }
        }
        /// <summary>
        /// Reads the whole file in a loop because Stream.Read may return fewer bytes than
        /// requested.
        /// </summary>
        public static byte[] ReadAllBytes(string path)
        {
            byte[] buffer = null;
            using (FileStream f = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.Read))
            {
                int index = 0;
                int size = (int)f.Length;
                buffer = new byte[size];
                while (size > 0)
                {
                    int n = f.Read(buffer, index, size);
                    index += n;
                    size -= n;
                }
            }

            return buffer;
        }


        // Placeholder: RSA public key blob (CSP format) that verifies the licensing DLL signature.
        static byte[] publicblob = new byte[]  { 
            0x00
        };


    }
}
