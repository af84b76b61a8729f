/*
 * Stand-in for the parts of Windows' kernel32.dll and setupapi.dll that PririTor.PosDevices calls
 * (see Win32.cs), for Mono on Linux, which has neither. It is loaded for those DLL names through
 * the <dllmap> of PririTor.PosDevices.dll.config.
 *
 * Ports and devices are plain files in the folder named by PRINTER_STUB_DIR: CreateFile("LPT1")
 * opens $PRINTER_STUB_DIR/LPT1 when it exists, WriteFile and CloseHandle write and close it. The
 * setupapi side offers one USB printer interface, whose device path is the file USB001 there.
 * Errors are left in errno, which Mono hands to Marshal.GetLastWin32Error.
 */
#include <errno.h>
#include <fcntl.h>
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <unistd.h>

#define INVALID_HANDLE_VALUE ((intptr_t)-1)
#define OPEN_EXISTING 3
#define ERROR_INVALID_PARAMETER 87
#define ERROR_NO_MORE_ITEMS 259

static const char *device_dir(void)
{
    const char *dir = getenv("PRINTER_STUB_DIR");
    return dir ? dir : ".";
}

intptr_t CreateFile(const char *name, uint32_t access, uint32_t share, void *security,
                    uint32_t disposition, uint32_t flags, void *template_file)
{
    char path[4096];
    snprintf(path, sizeof path, "%s/%s", device_dir(), name);
    int fd = open(path, disposition == OPEN_EXISTING ? O_WRONLY | O_APPEND : O_WRONLY | O_APPEND | O_CREAT, 0644);
    return fd < 0 ? INVALID_HANDLE_VALUE : fd;
}

int WriteFile(intptr_t handle, const void *buffer, uint32_t length, uint32_t *written, void *overlapped)
{
    ssize_t n = write((int)handle, buffer, length);
    *written = n < 0 ? 0 : (uint32_t)n;
    return n >= 0;
}

int CloseHandle(intptr_t handle)
{
    return close((int)handle) == 0;
}

/* The one device information set there is: a handle that can't be a file descriptor. */
#define DEVICE_SET ((intptr_t)0x5e7)

typedef struct { uint32_t data1; uint16_t data2, data3; uint8_t data4[8]; } GUID;
typedef struct { int32_t cbSize; GUID classGuid; int32_t flags; intptr_t reserved; } SP_DEVICE_INTERFACE_DATA;
typedef struct { int32_t cbSize; char devicePath[256]; } SP_DEVICE_INTERFACE_DETAIL_DATA;

intptr_t SetupDiGetClassDevs(const GUID *class_guid, const char *enumerator, void *parent, int32_t flags)
{
    return DEVICE_SET;
}

int SetupDiEnumDeviceInterfaces(intptr_t set, void *device_info, const GUID *class_guid, int32_t index,
                                SP_DEVICE_INTERFACE_DATA *data)
{
    if (set != DEVICE_SET || index != 0) {
        errno = set != DEVICE_SET ? ERROR_INVALID_PARAMETER : ERROR_NO_MORE_ITEMS;
        return 0;
    }
    data->classGuid = *class_guid;
    data->flags = 1; /* SPINT_ACTIVE */
    return 1;
}

int SetupDiGetDeviceInterfaceDetail(intptr_t set, SP_DEVICE_INTERFACE_DATA *data,
                                    SP_DEVICE_INTERFACE_DETAIL_DATA *detail, int32_t size,
                                    int32_t *required, void *device_info)
{
    if (required)
        *required = sizeof(SP_DEVICE_INTERFACE_DETAIL_DATA);
    if (set != DEVICE_SET || detail == NULL || size < (int32_t)sizeof(SP_DEVICE_INTERFACE_DETAIL_DATA)) {
        errno = ERROR_INVALID_PARAMETER;
        return 0;
    }
    strcpy(detail->devicePath, "USB001");
    return 1;
}

int SetupDiDestroyDeviceInfoList(intptr_t set)
{
    return set == DEVICE_SET;
}
