/*
 * Wraps native license and plugin exports for managed callers. Each wrapper turns its string
 * arguments into zero-terminated byte arrays with MakePointer and pins them with fixed, so the
 * garbage collector cannot move them while the native call runs. It then reduces the native result
 * to an int or a bool. The registry check also copies back text that the native side writes into a
 * caller-owned buffer.
 */
using System;
using System.Runtime.InteropServices;

namespace DallaRio
{
	internal class UnsafeLib
	{
        [DllImport("TELVIRIX_Plugin.dll", EntryPoint = "PLG_validatePlugin", ExactSpelling = true, CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
        public static extern unsafe int PlgValidatePlugin(byte* p_pluginName, byte* p_globalKey, byte* p_appName);

        [DllImport("TELVIRIX_License.dll", EntryPoint = "lic_getLicenseVersion", ExactSpelling = true, CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
		public static extern unsafe int LicGetLicenseVersion(byte* license);

		[DllImport("TELVIRIX_License.dll", EntryPoint="lic_validateLicense", ExactSpelling=true, CharSet=CharSet.Ansi, CallingConvention=CallingConvention.Cdecl)]
		public static extern unsafe int LicValidateLicense(byte* license, out byte* app, out int edition, out int multple, out int demo, out int licStat, out int version);

		[DllImport("TELVIRIX_License.dll", EntryPoint = "lic_validateReg", ExactSpelling = true, CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
		public static extern unsafe IntPtr LicValidateReg(byte* regTo, byte* keyName);

		[DllImport("TELVIRIX_License.dll", EntryPoint="lic_getLicenseInfo", ExactSpelling=true, CharSet=CharSet.Ansi, CallingConvention=CallingConvention.Cdecl)]
		public static extern unsafe IntPtr LicGetLicenseInfo(byte* license);

		/// <summary>
		/// Returns one byte per char plus a trailing zero, so "AB" becomes {65, 66, 0} and an empty
		/// string becomes {0}. Convert.ToByte throws OverflowException for any char above 255.
		/// </summary>
		internal static byte[] MakePointer(string str)
		{
			int k = 0;
			byte[] bytes = new byte[str.Length + 1];
			char c;
			foreach (char thisChar in str.ToCharArray())
			{
                c = thisChar;
				
				bytes.SetValue(Convert.ToByte(c), k++);
			}
			bytes.SetValue(Convert.ToByte('\0'), k);
			return bytes;
		}

		public static unsafe int GetLicenseVersion(string licenseString)
		{
			byte[] licenseC = MakePointer(licenseString);
			fixed (byte* licensePointer = licenseC)
			{
				return LicGetLicenseVersion(licensePointer);
			}
		}

        public static unsafe bool ValidatePlugin(string keyName, string appName, string plugin)
        {
            int valid = 0; 
            // The registry path built from keyName goes to the native call as its second argument,
            // and appName goes as its third.
            string reg = string.Format("SOFTWARE\\TELVIRIX\\{0}", keyName);
            byte[] pluginC = MakePointer(plugin);
            fixed (byte* pointerPlugin = pluginC)
            {
                byte[] applicationC = MakePointer(reg);
                fixed (byte* pointerApp = applicationC)
                {
                    byte[] regC = MakePointer(appName);
                    fixed (byte* pointerReg = regC)
                    {
                        valid = PlgValidatePlugin(pointerPlugin, pointerApp, pointerReg);
                    }
                }
            }

            // The native result counts as valid when it is nonzero.
            return valid != 0;
        }
        
        public static unsafe int ValidateLicense(string licenseString)
		{
			byte[] licenseC = MakePointer(licenseString);
			fixed (byte* pointerLicense = licenseC)
			{
				byte* licApp;
				int edition, multiple, demo, licStat, version;
				// The out values are discarded, so only the native return code reaches the caller.
				return LicValidateLicense(pointerLicense, out licApp, out edition, out multiple, out demo, out licStat, out version);
			}
		}

		public static unsafe bool ValidateLicenseFromReg(string keyName, out string regTo)
		{
			// The fixed size of the buffer that the native call fills with the registered-to text.
			const int REG_TO_MAX_LENGTH = 1000;

            byte[] keyNameC = MakePointer(keyName);
            fixed (byte* pointerKey = keyNameC)
            {
                {
                    { 
                        byte[] strPointerBuffer = new byte[REG_TO_MAX_LENGTH];

                        fixed (byte* strPointer = strPointerBuffer)
                        {
                            // The buffer stays pinned for the whole call, so the native side
                            // writes straight into strPointerBuffer.
                            IntPtr lic = UnsafeLib.LicValidateReg(strPointer, pointerKey);

                            regTo = string.Empty;
                            // Copies bytes up to the first zero, so a buffer holding "ABC\0"
                            // yields "ABC". Each byte maps to the char with the same code. With no
                            // zero byte, copying stops after 1000 chars.
                            for (int i = 0; i < REG_TO_MAX_LENGTH; i++)
                            {
                                if (strPointer[i] == 0)
                                    break;

                                regTo += Convert.ToString(((char)strPointer[i]).ToString());
                            }
                            // Success means the native call returned a non-null pointer. regTo is
                            // filled either way.
                            return (lic != IntPtr.Zero);
                        }
                    }
                } 
            }
        }
    }
}
