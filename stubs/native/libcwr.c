/* Stand-in for the sensor hub's native library libcwr (vendor's device library, not available here).
 * Only the entry points WRDeviceController's init calls: the device control, the sensor value service
 * and the AHRS control are handles that keep the callbacks and settings stored in their slots. No hub is
 * reached, so no stored callback is ever called. */
#include <stdint.h>
#include <stdlib.h>

#define SLOT_COUNT 16

typedef struct Handle
{
    struct Handle *owner;
    void *slots[SLOT_COUNT];
} Handle;

static Handle *create_handle(Handle *owner)
{
    Handle *handle = calloc(1, sizeof(Handle));
    if (handle != NULL)
        handle->owner = owner;
    return handle;
}

static int set_slot(uint32_t index, void *param, Handle *handle)
{
    if (handle == NULL || index >= SLOT_COUNT)
        return -1;
    handle->slots[index] = param;
    return 0;
}

void *CreateDeviceControl(void)
{
    return create_handle(NULL);
}

int SetDeviceControlLong(uint32_t index, void *param, void *deviceControl)
{
    return set_slot(index, param, deviceControl);
}

void *CreateSensorModuleValueService(void *deviceControl)
{
    return deviceControl == NULL ? NULL : create_handle(deviceControl);
}

int SetSensorModuleValueServiceLong(uint32_t index, void *param, void *valueService)
{
    return set_slot(index, param, valueService);
}

void *CreateAhrsAlgorithmControl(void *valueService)
{
    return valueService == NULL ? NULL : create_handle(valueService);
}
