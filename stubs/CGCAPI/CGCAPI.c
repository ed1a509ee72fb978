/*
 * Stand-in for the certificate library CGCAPIDLL64.dll (declared in 004's CA.cs): the two exports the code calls,
 * CGCAPI_SignEx and CGCAPIMemFree. Built by build.sh as libCGCAPIDLL64.so, which Mono finds for the DllImport
 * name "CGCAPIDLL64.dll" through LD_LIBRARY_PATH.
 *
 * SIGNATURE (so a verifier can recompute it):
 *   bytes = the subject's bytes (UTF-8, as Mono passes strings), one 0x00 byte, then the first lData bytes of the
 *           data's UTF-8 bytes (all of them when the data is shorter)
 *   h     = 64-bit FNV-1a over bytes: h = 14695981039346656037; for each byte b: h = (h XOR b) * 1099511628211
 *           (mod 2^64)
 *   signature = h as 16 upper-case hex digits, e.g. "0123456789ABCDEF"
 * The other arguments (issuer, provider, PIN, flags, hash flag, key usage) do not enter the signature.
 * Return values: 0 signed; 5010 (certificate not found) when the subject names no CN=; 5061 (signing failed)
 * when the data or the result pointer is missing. The signature is allocated here and freed by CGCAPIMemFree.
 */
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>

static uint64_t fnv1a(uint64_t h, const unsigned char *p, size_t n)
{
    size_t i;
    for (i = 0; i < n; i++) {
        h ^= p[i];
        h *= 1099511628211ULL;
    }
    return h;
}

int CGCAPI_SignEx(const char *pbData, unsigned int lData, const char *strSubject, const char *strIssuerSubject,
                  const char *strProvider, const char *strPin, int iFlags, int iHashFlag, int iKeyUsage,
                  char **pstrSignature)
{
    uint64_t h = 14695981039346656037ULL;
    size_t n;
    char *sig;

    (void)strIssuerSubject; (void)strProvider; (void)strPin; (void)iFlags; (void)iHashFlag; (void)iKeyUsage;
    if (pbData == NULL || pstrSignature == NULL) return 5061;
    if (strSubject == NULL || strstr(strSubject, "CN=") == NULL) return 5010;

    n = strlen(pbData);
    if (lData < n) n = lData;
    h = fnv1a(h, (const unsigned char *)strSubject, strlen(strSubject) + 1);
    h = fnv1a(h, (const unsigned char *)pbData, n);

    sig = malloc(17);
    if (sig == NULL) return 5061;
    snprintf(sig, 17, "%016llX", (unsigned long long)h);
    *pstrSignature = sig;
    return 0;
}

void CGCAPIMemFree(void *pMem)
{
    free(pMem);
}
