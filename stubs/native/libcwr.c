/* Stand-in for the sensor hub's native library libcwr (vendor's device library, not available here).
 * The device control, the sensor value service and the AHRS control are handles that keep the callbacks
 * and settings stored in their slots; one hub thread fires those callbacks as the hub does: startup, the
 * hub's connect (only at a loopback address; no socket is opened), the module list with ids and signal,
 * one data pack per sensor a frame at the rate asked for, stop; shutdown reports on the caller's thread.
 * The sensors' frames come from the motion file named by ZALROVEX_MOTION_FILE, played in a loop (from its first
 * frame again when a take starts, see StandInAddress at the end): one line
 * a frame, for each sensor 11 numbers "id qx qy qz qw ax ay az gx gy gz" (quaternion in the sensor's
 * frame, acceleration in mg, angular velocity in deg/s); '#' starts a comment line. */
#include <pthread.h>
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <time.h>

#define SLOT_COUNT 16
#define MAX_SENSORS 32
#define VALUES_PER_SENSOR 11
#define DEFAULT_RATE 90

/* Slots of the device control and of the value service (user data sits in the slot after a callback). */
enum { DC_ADDRESS = 1, DC_STARTUP = 4, DC_SHUTDOWN = 6, DC_HUB_CONNECT = 8, DC_HUB_LOST = 10 };
enum { VS_MODULES = 1, VS_PACK = 3, VS_STOP = 5 };

typedef void (*IntCallback)(int res, void *userData);
typedef void (*PtrCallback)(void *ref, void *userData);

typedef struct Handle
{
    struct Handle *owner;
    void *slots[SLOT_COUNT];
} Handle;

typedef struct OpenParam
{
    uint32_t size;
    uint32_t flag;
    uint32_t freq;
} OpenParam;

/* SensorModuleAgqPack as the C# side reads it. */
typedef struct AgqPack
{
    uint32_t timeStamp;
    uint32_t index;
    uint32_t id;
    float accelerometer[3];
    float gyroscope[3];
    _Alignas(8) double quaternion[4];
    int32_t energyLevel;
    int32_t magneticValue;
} AgqPack;

typedef struct Sample
{
    int id;
    float values[VALUES_PER_SENSOR - 1];
} Sample;

typedef struct Frame
{
    int count;
    Sample samples[MAX_SENSORS];
} Frame;

typedef struct Module
{
    uint32_t id;
    int frames;
} Module;

typedef struct ModuleList
{
    uint32_t count;
    Module *modules[MAX_SENSORS];
} ModuleList;

typedef struct Hub
{
    uint32_t address;
    char serial[32];
} Hub;

static pthread_mutex_t lock = PTHREAD_MUTEX_INITIALIZER;
static pthread_t hubThread;
static int threadRunning;
static Handle *device;
static Handle *service;

static Frame *frames;
static int frameCount;
static Module modules[MAX_SENSORS];
static int moduleCount;
static ModuleList moduleList;
static Hub hub;

/* Pending hub events and the capture state, all under lock. */
static int startupPending, hubConnectPending, modulesPending, stopPending;
static int hubConnected, capturing, sensorsOff;
static uint32_t rate = DEFAULT_RATE;
static uint32_t packIndex;
static int cursor;

static Handle *create_handle(Handle *owner)
{
    Handle *handle = calloc(1, sizeof(Handle));
    if (handle != NULL)
        handle->owner = owner;
    return handle;
}

static int set_slot(uint32_t index, void *param, Handle *handle)
{
    if (handle == NULL || index >= SLOT_COUNT - 1)
        return -1;
    handle->slots[index] = param;
    return 0;
}

static Module *module_of(int id)
{
    for (int i = 0; i < moduleCount; i++)
        if (modules[i].id == (uint32_t)id)
            return &modules[i];
    if (moduleCount == MAX_SENSORS)
        return NULL;
    modules[moduleCount] = (Module){ .id = (uint32_t)id };
    return &modules[moduleCount++];
}

/* Reads the motion file into frames and the sensors it names; 0 when there is no usable file. */
static int load_motion(void)
{
    free(frames);
    frames = NULL;
    frameCount = moduleCount = 0;
    const char *path = getenv("ZALROVEX_MOTION_FILE");
    FILE *file = path != NULL ? fopen(path, "r") : NULL;
    if (file == NULL)
    {
        fprintf(stderr, "libcwr: no motion file (ZALROVEX_MOTION_FILE=%s)\n", path != NULL ? path : "");
        return 0;
    }
    char line[16384];
    int capacity = 0;
    while (fgets(line, sizeof line, file) != NULL)
    {
        char *p = line;
        while (*p == ' ' || *p == '\t')
            p++;
        if (*p == '#' || *p == '\n' || *p == '\r' || *p == '\0')
            continue;
        if (frameCount == capacity)
        {
            capacity = capacity == 0 ? 256 : capacity * 2;
            frames = realloc(frames, (size_t)capacity * sizeof(Frame));
        }
        Frame *frame = &frames[frameCount];
        frame->count = 0;
        float v[VALUES_PER_SENSOR];
        int n = 0, used;
        while (frame->count < MAX_SENSORS && sscanf(p, "%f%n", &v[n], &used) == 1)
        {
            p += used;
            if (++n < VALUES_PER_SENSOR)
                continue;
            n = 0;
            Module *module = module_of((int)v[0]);
            if (module == NULL)
                continue;
            module->frames++;
            Sample *sample = &frame->samples[frame->count++];
            sample->id = (int)v[0];
            memcpy(sample->values, &v[1], sizeof sample->values);
        }
        frameCount++;
    }
    fclose(file);
    return frameCount > 0;
}

/* Share of the file's frames that carry the sensor: the signal it gives while sending. */
static float signal_of(const Module *module)
{
    return capturing && !sensorsOff && frameCount > 0 ? (float)module->frames / (float)frameCount : 0.0f;
}

static ModuleList *sending_modules(void)
{
    moduleList.count = 0;
    for (int i = 0; i < moduleCount && !sensorsOff; i++)
        moduleList.modules[moduleList.count++] = &modules[i];
    return &moduleList;
}

static void sleep_until(struct timespec *next, uint32_t hz)
{
    next->tv_nsec += 1000000000L / (hz > 0 ? hz : DEFAULT_RATE);
    while (next->tv_nsec >= 1000000000L)
    {
        next->tv_nsec -= 1000000000L;
        next->tv_sec++;
    }
    clock_nanosleep(CLOCK_MONOTONIC, TIMER_ABSTIME, next, NULL);
}

/* One data pack per sensor of the frame through the value service's callback. */
static void send_frame(const Frame *frame, uint32_t index, uint32_t hz, void **vs)
{
    AgqPack pack;
    for (int i = 0; frame != NULL && i < frame->count && vs[VS_PACK] != NULL; i++)
    {
        const float *v = frame->samples[i].values;
        pack = (AgqPack){ .timeStamp = (uint32_t)((uint64_t)index * 1000 / hz), .index = index,
            .id = (uint32_t)frame->samples[i].id,
            .quaternion = { v[0], v[1], v[2], v[3] },
            .accelerometer = { v[4], v[5], v[6] }, .gyroscope = { v[7], v[8], v[9] } };
        ((PtrCallback)vs[VS_PACK])(&pack, vs[VS_PACK + 1]);
    }
}

/* One tick a frame: takes what is due under the lock, fires it outside (the C# side calls back in). */
static void *hub_run(void *unused)
{
    (void)unused;
    struct timespec next;
    clock_gettime(CLOCK_MONOTONIC, &next);
    for (;;)
    {
        pthread_mutex_lock(&lock);
        if (!threadRunning)
        {
            pthread_mutex_unlock(&lock);
            return NULL;
        }
        int startup = startupPending, connect = hubConnectPending, list = modulesPending, stop = stopPending;
        startupPending = hubConnectPending = modulesPending = stopPending = 0;
        hubConnected |= connect;
        capturing |= list;
        void **dc = device->slots, **vs = service != NULL ? service->slots : NULL;
        ModuleList *sending = list ? sending_modules() : NULL;
        Frame *frame = capturing && !sensorsOff && vs != NULL ? &frames[cursor++ % frameCount] : NULL;
        uint32_t index = frame != NULL ? packIndex++ : 0, hz = rate;
        pthread_mutex_unlock(&lock);

        if (startup && dc[DC_STARTUP] != NULL)
            ((IntCallback)dc[DC_STARTUP])(0, dc[DC_STARTUP + 1]);
        if (connect && dc[DC_HUB_CONNECT] != NULL)
            ((PtrCallback)dc[DC_HUB_CONNECT])(&hub, dc[DC_HUB_CONNECT + 1]);
        if (stop && vs != NULL && vs[VS_STOP] != NULL)
            ((IntCallback)vs[VS_STOP])(0, vs[VS_STOP + 1]);
        if (sending != NULL && vs != NULL && vs[VS_MODULES] != NULL)
            ((PtrCallback)vs[VS_MODULES])(sending, vs[VS_MODULES + 1]);
        send_frame(frame, index, hz, vs);
        sleep_until(&next, hz);
    }
}

/* Ends the hub thread (not from the thread itself, whose callback may be the caller). */
static void stop_thread(void)
{
    pthread_mutex_lock(&lock);
    int running = threadRunning;
    threadRunning = 0;
    capturing = 0;
    pthread_mutex_unlock(&lock);
    if (running && !pthread_equal(pthread_self(), hubThread))
        pthread_join(hubThread, NULL);
}

void *CreateDeviceControl(void)
{
    return create_handle(NULL);
}

int SetDeviceControlLong(uint32_t index, void *param, void *deviceControl)
{
    return set_slot(index, param, deviceControl);
}

/* Listens at the address in slot 1; the hub (the motion file's sensors) answers only at a loopback
 * address (127.x.x.x, first octet in the low byte). */
int StartupDeviceControl(void *deviceControl)
{
    Handle *control = deviceControl;
    if (control == NULL)
        return -1;
    stop_thread();
    uint32_t address = (uint32_t)(uintptr_t)control->slots[DC_ADDRESS];
    int present = (address & 0xff) == 127 && load_motion();
    pthread_mutex_lock(&lock);
    device = control;
    hub.address = address;
    snprintf(hub.serial, sizeof hub.serial, "HUB-%08X", (unsigned)address);
    startupPending = 1;
    hubConnectPending = present;
    hubConnected = capturing = sensorsOff = 0;
    threadRunning = 1;
    int started = pthread_create(&hubThread, NULL, hub_run, NULL);
    if (started != 0)
        threadRunning = 0;
    pthread_mutex_unlock(&lock);
    return started == 0 ? 0 : -1;
}

int ShutdownDeviceControl(void *deviceControl)
{
    Handle *control = deviceControl;
    if (control == NULL)
        return -1;
    stop_thread();
    pthread_mutex_lock(&lock);
    int lost = hubConnected;
    hubConnected = 0;
    pthread_mutex_unlock(&lock);
    if (lost && control->slots[DC_HUB_LOST] != NULL)
        ((PtrCallback)control->slots[DC_HUB_LOST])(&hub, control->slots[DC_HUB_LOST + 1]);
    if (control->slots[DC_SHUTDOWN] != NULL)
        ((IntCallback)control->slots[DC_SHUTDOWN])(0, control->slots[DC_SHUTDOWN + 1]);
    return 0;
}

int DestroyDeviceControl(void *deviceControl)
{
    stop_thread();
    pthread_mutex_lock(&lock);
    if (device == deviceControl)
        device = NULL;
    pthread_mutex_unlock(&lock);
    free(deviceControl);
    return 0;
}

void *CreateSensorModuleValueService(void *deviceControl)
{
    Handle *handle = deviceControl == NULL ? NULL : create_handle(deviceControl);
    pthread_mutex_lock(&lock);
    if (handle != NULL)
        service = handle;
    pthread_mutex_unlock(&lock);
    return handle;
}

int SetSensorModuleValueServiceLong(uint32_t index, void *param, void *valueService)
{
    return set_slot(index, param, valueService);
}

/* Capture starts on the hub's next tick, which first reports the sensors that answer. */
static int open_service(void *valueService, uint32_t freq)
{
    pthread_mutex_lock(&lock);
    int ok = valueService == service && service != NULL && hubConnected | hubConnectPending;
    if (ok)
    {
        rate = freq > 0 ? freq : DEFAULT_RATE;
        modulesPending = 1;
    }
    pthread_mutex_unlock(&lock);
    return ok ? 0 : -1;
}

int OpenSensorModuleValueServiceWithParam(void *valueService, const OpenParam *param)
{
    return open_service(valueService, param != NULL ? param->freq : DEFAULT_RATE);
}

int OpenSensorModuleValueService(void *valueService)
{
    return open_service(valueService, DEFAULT_RATE);
}

/* closeOperation 0 puts the sensors to sleep, 1 powers them off until the hub starts up again. */
int CloseSensorModuleValueService(uint32_t closeOperation, void *valueService)
{
    pthread_mutex_lock(&lock);
    int ok = valueService == service && service != NULL;
    if (ok)
    {
        capturing = modulesPending = 0;
        sensorsOff |= closeOperation == 1;
        stopPending = 1;
    }
    pthread_mutex_unlock(&lock);
    return ok ? 0 : -1;
}

int DestroySensorModuleValueService(void *valueService)
{
    stop_thread();
    pthread_mutex_lock(&lock);
    if (service == valueService)
        service = NULL;
    pthread_mutex_unlock(&lock);
    free(valueService);
    return 0;
}

/* The modules belong to the hub and live as long as the library: their values are read live. */
uint32_t GetSensorModuleListSize(void *sensorModuleList)
{
    return sensorModuleList == NULL ? 0 : ((ModuleList *)sensorModuleList)->count;
}

void *GetSensorModule(uint32_t index, void *sensorModuleList)
{
    ModuleList *list = sensorModuleList;
    return list != NULL && index < list->count ? list->modules[index] : NULL;
}

/* Slot 1: the id; slot 2: the signal quality as float bits in the low 32 bits. */
intptr_t GetSensorModuleLong(uint32_t index, void *sensorModule)
{
    Module *module = sensorModule;
    if (module == NULL)
        return 0;
    if (index == 1)
        return (intptr_t)module->id;
    uint32_t bits = 0;
    pthread_mutex_lock(&lock);
    float signal = signal_of(module);
    pthread_mutex_unlock(&lock);
    if (index == 2)
        memcpy(&bits, &signal, sizeof bits);
    return (intptr_t)bits;
}

int DestroySensorModule(void *sensorModule)
{
    return sensorModule == NULL ? -1 : 0;
}

int DestroySensorModuleList(void *sensorModuleList)
{
    return sensorModuleList == NULL ? -1 : 0;
}

/* Slot 1: the hub's address, 2: its serial number as a string ref, 3: its frequency band. */
intptr_t GetSensorHubLong(uint32_t index, void *sensorHub)
{
    Hub *h = sensorHub;
    if (h == NULL)
        return 0;
    if (index == 1)
        return (intptr_t)h->address;
    if (index == 2)
        return (intptr_t)h->serial;
    return index == 3 ? (intptr_t)rate : 0;
}

int DestroySensorHub(void *sensorHub)
{
    return sensorHub == NULL ? -1 : 0;
}

const char *GetStringData(const char *stringRef)
{
    return stringRef;
}

uint32_t GetStringLength(const char *stringRef)
{
    return stringRef == NULL ? 0 : (uint32_t)strlen(stringRef);
}

void *CreateAhrsAlgorithmControl(void *valueService)
{
    return valueService == NULL ? NULL : create_handle(valueService);
}

/* The magnetometer factors of the sensors now sending are reset; the callback gets those modules
 * (none while nothing is captured) before this returns. */
int AhrsAlgorithmControlResetMagnetometerFactor(void *userData, PtrCallback callback, void *ahrsControl)
{
    if (ahrsControl == NULL)
        return -1;
    pthread_mutex_lock(&lock);
    ModuleList *sending = capturing ? sending_modules() : NULL;
    pthread_mutex_unlock(&lock);
    if (callback != NULL)
        callback(sending, userData);
    return 0;
}

int DestroyAhrsAlgorithmControl(void *ahrsControl)
{
    free(ahrsControl);
    return 0;
}

/* The athlete takes the address: the motion file plays again from its first frame, which is sent at once on the
 * caller's thread. nclib's realtime reset calls this: the app resets the realtime solve where a take starts (its
 * countdown is over) or the capture starts, and the athlete stands at the address there. */
void StandInAddress(void)
{
    pthread_mutex_lock(&lock);
    void **vs = service != NULL ? service->slots : NULL;
    Frame *frame = capturing && !sensorsOff && vs != NULL ? &frames[0] : NULL;
    cursor = frame != NULL ? 1 : 0;
    uint32_t index = frame != NULL ? packIndex++ : 0, hz = rate;
    pthread_mutex_unlock(&lock);
    send_frame(frame, index, hz, vs);
}
