/* 替身：Windows 的 shfolder.dll，只为在 Linux 的 Mono 上运行 AplicationsUtil。
 * SHGetFolderPath 只认 CSIDL_COMMON_DESKTOPDIRECTORY (0x19)，像 Windows 一样映射为 $PUBLIC/Desktop，返回 0；
 * 其它文件夹或没有 PUBLIC 时返回非 0。Mono 在 Linux 上按 UTF-8 传字符串，并从调用它的程序集所在目录加载 libshfolder.so。 */
#include <stdio.h>
#include <stdlib.h>

#define CSIDL_COMMON_DESKTOPDIRECTORY 0x19
#define MAX_PATH 260
#define E_FAIL ((int)0x80004005)

int SHGetFolderPath(void *hwndOwner, int nFolder, void *hToken, int dwFlags, char *lpszPath)
{
    const char *publicPath = getenv("PUBLIC");
    if (nFolder != CSIDL_COMMON_DESKTOPDIRECTORY || publicPath == NULL)
    {
        return E_FAIL;
    }
    snprintf(lpszPath, MAX_PATH, "%s/Desktop", publicPath);
    return 0;
}
