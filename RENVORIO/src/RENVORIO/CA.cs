/*
 * Declares the P/Invoke entry points of a native 64-bit signing library: looking up a user
 * certificate, reading a certificate's expiry, signing data, verifying a signature, and freeing
 * memory the library hands back. Results come back as int return values, through a caller-supplied
 * StringBuilder, or as IntPtr outputs that point to native memory.
 */
using System;
using System.Runtime.InteropServices;
using System.Text;

namespace RENVORIO
{
    class CA
    {
        /// <summary>
        /// Returns the found certificate as a native handle through phCert rather than as a managed
        /// object.
        /// </summary>
        [DllImport(dll_Name)]
        public static extern int CGCAPI_GetUserCertificate(string strProvider, string strSubject, int iFlags, int iKeyUsage, out IntPtr phCert);

        /// <summary>
        /// 物件到期日
        /// </summary>
        /// <param name="strCert"></param>
        /// <param name="iFlags"></param>
        /// <param name="pstrNotAfter"></param>
        /// <returns></returns>
        [DllImport(dll_Name)]
        public static extern int CGCAPI_CertGetNotAfter(string strCert, int iFlags, StringBuilder pstrNotAfter);

        /// <summary>
        /// The data goes in as a string with an explicit length lData, and the signature comes back
        /// as a native pointer in pstrSignature.
        /// </summary>
        [DllImport(dll_Name)]
        public static extern int CGCAPI_SignEx(string pbData, uint lData, string strSubject, string strIssuerSubject, string strProvider, string strPin, int iFlags, int iHashFlag, int iKeyUsage, ref IntPtr pstrSignature);

        /// <summary>
        /// Signer info and certificate come back as native pointers; CGCAPIMemFree below is the
        /// declared release routine for such memory.
        /// </summary>
        [DllImport(dll_Name)]
        public static extern int CGCAPI_Verify(string strSignature, string pbData, uint lData, string strSubject, int iFlags, int iKeyUsage, long iTime, ref IntPtr pstrSignerInfo, ref IntPtr pstrCert);

        /// <summary>
        /// 釋放記憶體
        /// </summary>
        /// <param name="pMem"></param>
        [DllImport(dll_Name)]
        public static extern void CGCAPIMemFree(IntPtr pMem);
        /// <summary>
        /// Must be a const because every DllImport attribute above needs a compile-time constant.
        /// </summary>
        private const string dll_Name = "CGCAPIDLL64.dll";
    }
}
