/* Stand-in for dclib.dll, the native library whose ?GetAesKey@@YAPAEXZ and ?GetAesSalt@@YAPAEXZ
 * give iolib's CyvotroAes the 32-byte AES secret and default salt. The real bytes are not in the
 * repository: these are placeholders. Mono reaches these functions through the dllmap in
 * iolib.dll.config; the device stand-in reads them the same way, so both ends agree. */
static unsigned char key[32]  = { [0 ... 30] = 0x11, [31] = 0x01 };
static unsigned char salt[32] = { [0 ... 30] = 0x22, [31] = 0x02 };

unsigned char *dclib_GetAesKey(void)  { return key; }
unsigned char *dclib_GetAesSalt(void) { return salt; }
