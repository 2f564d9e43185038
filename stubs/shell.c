/*
 * Stand-in for the Windows shell on Linux: not Shell32 or User32, only the two calls that
 * IconTools makes, built into libShell32.so and libUser32.so, which Mono loads for Shell32.dll
 * and User32.dll. Under Mono an HICON is a libgdiplus bitmap, so SHGetFileInfo makes one,
 * 16x16 or 32x32, in one colour chosen from the attributes, the open and link overlay flags
 * and the extension of the path, and DestroyIcon disposes it.
 */
#include <ctype.h>
#include <stdint.h>
#include <string.h>

#define SHGFI_SMALLICON 0x1
#define SHGFI_OPENICON 0x2
#define SHGFI_LINKOVERLAY 0x8000
#define PixelFormat32bppARGB 0x26200A
#define GdiplusNotInitialized 18

typedef struct { uint32_t version; void *debugEventCallback; int suppressBackgroundThread, suppressExternalCodecs; } GdiplusStartupInput;
int GdiplusStartup(uintptr_t *token, const GdiplusStartupInput *input, void *output);
int GdipCreateBitmapFromScan0(int width, int height, int stride, int format, void *scan0, void **bitmap);
int GdipBitmapSetPixel(void *bitmap, int x, int y, uint32_t argb);
int GdipDisposeImage(void *image);

typedef struct { void *hIcon; /* the rest of SHFILEINFO is left as it is */ } SHFILEINFO;

static uint32_t colour(const char *path, uint32_t attributes, uint32_t flags)
{
    const char *ext = "", *p;
    uint32_t hash = 2166136261u ^ attributes ^ ((flags & (SHGFI_OPENICON | SHGFI_LINKOVERLAY)) << 8);
    for (p = path; p && *p; p++) {
        if (*p == '.') ext = p + 1;
        else if (*p == '/' || *p == '\\') ext = "";
    }
    for (p = ext; *p; p++) hash = (hash ^ (unsigned char)tolower((unsigned char)*p)) * 16777619u;
    hash *= 16777619u;
    return 0xFF000000u | (hash & 0xFFFFFFu);
}

intptr_t SHGetFileInfo(const char *path, uint32_t attributes, SHFILEINFO *info, uint32_t size, uint32_t flags)
{
    int side = (flags & SHGFI_SMALLICON) ? 16 : 32, x, y;
    uint32_t argb = colour(path, attributes, flags);
    void *bitmap = NULL;
    if (GdipCreateBitmapFromScan0(side, side, 0, PixelFormat32bppARGB, NULL, &bitmap) == GdiplusNotInitialized) {
        GdiplusStartupInput input = { 1, NULL, 0, 0 };
        uintptr_t token;
        GdiplusStartup(&token, &input, NULL);
        GdipCreateBitmapFromScan0(side, side, 0, PixelFormat32bppARGB, NULL, &bitmap);
    }
    for (y = 0; y < side; y++)
        for (x = 0; x < side; x++)
            GdipBitmapSetPixel(bitmap, x, y, argb);
    info->hIcon = bitmap;
    return 1;
}

int DestroyIcon(void *icon)
{
    return GdipDisposeImage(icon) == 0;
}
