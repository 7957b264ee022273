/* Stand-in for the vendor's serial port library SerialPortDevice with the serial sensor hub behind it (not
 * available here). The hub answers each command frame PNSerialPortSocket writes with the frame it waits for:
 * hub and sensor versions, power, gyroscope and compass calibration results, compass samples, sensor jump
 * results, an acknowledgement for each firmware packet. The sensors on the hub are those of the motion file
 * named by ZALROVEX_MOTION_FILE (same format as the libcwr stand-in's), read when the port opens; their
 * rotations in that file give the compass samples (the field turned into each sensor's frame). Every image
 * starts at version 1.0.0.0; a firmware image received in full becomes the new version of its target (its
 * first 3 bytes, in the hub's version format). Frames: FD type ... parity FE, parity = XOR of the bytes
 * before it. Replies are queued and handed out by SerialPortRead; no port of the machine is opened. */
#include <math.h>
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>

#define MAX_SENSORS 32
#define VALUES_PER_SENSOR 11
#define SENSOR_IDS 256
#define HOST 0xA0
#define HUB 0xB0

enum { PORT_CLOSED, PORT_OPENED, PORT_ERROR, PORT_INVALID };
enum { IMAGE_HUB_BOOT = 1, IMAGE_HUB_APP, IMAGE_SENSOR_BOOT, IMAGE_SENSOR_M0, IMAGE_SENSOR_M4 };

typedef struct Version
{
    uint8_t bytes[3];
} Version;

typedef struct Sensor
{
    Version boot, m0, m4;
    uint8_t compassConfig[48];
} Sensor;

typedef struct Port
{
    int status;
    void *receivedCallback;
    void *statusCallback;
    Version hubBoot, hubApp;
    Sensor *sensors[SENSOR_IDS];
    /* Rotations of each sensor, frame after frame, from the motion file (x, y, z, w). */
    float (*rotations)[MAX_SENSORS][4];
    uint8_t rotationIds[MAX_SENSORS];
    int rotationSensors, rotationFrames, cursor;
    int compassStreaming;
    /* The firmware image being received: target, announced length, bytes so far. */
    int imageKind, imageDest, imageLength, packetSize;
    uint8_t *image;
    uint8_t *out;
    int outLength, outCapacity;
    uint8_t seq;
} Port;

static const Version FIRST_VERSION = { { 0x00, 0x10, 0x00 } };

static uint8_t parity(const uint8_t *data, int len)
{
    uint8_t p = 0;
    for (int i = 0; i < len; i++)
        p ^= data[i];
    return p;
}

static void queue(Port *port, const uint8_t *frame, int len)
{
    if (port->outLength + len > port->outCapacity)
    {
        port->outCapacity = (port->outLength + len) * 2;
        port->out = realloc(port->out, (size_t)port->outCapacity);
    }
    memcpy(port->out + port->outLength, frame, (size_t)len);
    port->outLength += len;
}

/* Up-link long data frame: FD 04 seq from to dataType totalLength payload parity FE. */
static void send_data(Port *port, uint8_t from, uint8_t dataType, const uint8_t *payload, int len)
{
    uint8_t frame[256];
    frame[0] = 0xFD;
    frame[1] = 0x04;
    frame[2] = port->seq++;
    frame[3] = from;
    frame[4] = HOST;
    frame[5] = dataType;
    frame[6] = (uint8_t)(len + 9);
    memcpy(frame + 7, payload, (size_t)len);
    frame[7 + len] = parity(frame, 7 + len);
    frame[8 + len] = 0xFE;
    queue(port, frame, len + 9);
}

/* 13-byte frame of the given type (02 response, 03 result) answering frame index idx. */
static void send_short(Port *port, uint8_t type, uint8_t idx, uint8_t from, const uint8_t body[6])
{
    uint8_t frame[13] = { 0xFD, type, idx, from, HOST };
    memcpy(frame + 5, body, 6);
    frame[11] = parity(frame, 11);
    frame[12] = 0xFE;
    queue(port, frame, 13);
}

static void read_motion(Port *port)
{
    free(port->rotations);
    port->rotations = NULL;
    port->rotationSensors = port->rotationFrames = port->cursor = 0;
    const char *path = getenv("ZALROVEX_MOTION_FILE");
    FILE *file = path != NULL ? fopen(path, "r") : NULL;
    if (file == NULL)
    {
        fprintf(stderr, "SerialPortDevice: no motion file (ZALROVEX_MOTION_FILE=%s)\n", path != NULL ? path : "");
        return;
    }
    char line[16384];
    int capacity = 0;
    while (fgets(line, sizeof line, file) != NULL)
    {
        char *p = line;
        float v[VALUES_PER_SENSOR];
        int n = 0, used, any = 0;
        if (port->rotationFrames == capacity)
        {
            capacity = capacity == 0 ? 256 : capacity * 2;
            port->rotations = realloc(port->rotations, (size_t)capacity * sizeof *port->rotations);
        }
        float (*frame)[4] = port->rotations[port->rotationFrames];
        memset(frame, 0, sizeof *port->rotations);
        while (*p != '#' && sscanf(p, "%f%n", &v[n], &used) == 1)
        {
            p += used;
            if (++n < VALUES_PER_SENSOR)
                continue;
            n = 0;
            int id = (int)v[0], slot = 0;
            while (slot < port->rotationSensors && port->rotationIds[slot] != id)
                slot++;
            if (id <= 0 || id >= SENSOR_IDS || slot == MAX_SENSORS)
                continue;
            if (slot == port->rotationSensors)
                port->rotationIds[port->rotationSensors++] = (uint8_t)id;
            if (port->sensors[id] == NULL)
            {
                port->sensors[id] = calloc(1, sizeof(Sensor));
                port->sensors[id]->boot = port->sensors[id]->m0 = port->sensors[id]->m4 = FIRST_VERSION;
            }
            memcpy(frame[slot], &v[1], 4 * sizeof(float));
            any = 1;
        }
        port->rotationFrames += any;
    }
    fclose(file);
}

static void reply_versions(Port *port)
{
    uint8_t payload[MAX_SENSORS * 13];
    int len = 0;
    for (int id = 1; id < SENSOR_IDS && len + 13 <= (int)sizeof payload; id++)
    {
        Sensor *s = port->sensors[id];
        if (s == NULL)
            continue;
        payload[len] = (uint8_t)id;
        memcpy(payload + len + 1, s->m4.bytes, 3);
        memset(payload + len + 4, 0, 3);
        memcpy(payload + len + 7, s->m0.bytes, 3);
        memcpy(payload + len + 10, s->boot.bytes, 3);
        len += 13;
    }
    send_data(port, HUB, 0x71, payload, len);
}

/* Per sensor: id, a spare byte, the level (0-7) in the top 3 bits; the sensors are charged. */
static void reply_power(Port *port)
{
    uint8_t payload[MAX_SENSORS * 3];
    int len = 0;
    for (int id = 1; id < SENSOR_IDS && len + 3 <= (int)sizeof payload; id++)
    {
        if (port->sensors[id] == NULL)
            continue;
        payload[len] = (uint8_t)id;
        payload[len + 1] = 0;
        payload[len + 2] = 7 << 5;
        len += 3;
    }
    send_data(port, HUB, 0x72, payload, len);
}

static void reply_query(Port *port, uint8_t dataType)
{
    uint8_t payload[8];
    switch (dataType)
    {
    case 0x01:
        memcpy(payload, port->hubBoot.bytes, 3);
        memcpy(payload + 3, port->hubApp.bytes, 3);
        send_data(port, HUB, 0x01, payload, 6);
        break;
    case 0x71:
        reply_versions(port);
        break;
    case 0x72:
        reply_power(port);
        break;
    case 0x16:
        /* The hub's firmware certificate: its two versions and how many sensors it holds. */
        memcpy(payload, port->hubBoot.bytes, 3);
        memcpy(payload + 3, port->hubApp.bytes, 3);
        payload[6] = (uint8_t)port->rotationSensors;
        payload[7] = 0;
        send_data(port, HUB, 0x16, payload, 8);
        break;
    }
}

/* Gyroscope calibration (each of its steps): the sensors 1-18 that did not answer are reported failed first. */
static void reply_gyro_cali(Port *port, uint8_t idx)
{
    uint8_t failed[18];
    int count = 0;
    for (int id = 1; id <= 18; id++)
        if (port->sensors[id] == NULL)
            failed[count++] = (uint8_t)id;
    if (count > 0)
        send_data(port, HUB, 0x79, failed, count);
    uint8_t body[6] = { 0x01, 0x03, 0x08 };
    send_short(port, 0x03, idx, HUB, body);
}

static void start_image(Port *port, uint8_t dest, uint8_t kind, int length)
{
    free(port->image);
    port->image = calloc(1, (size_t)(length > 0 ? length : 1));
    port->imageKind = kind;
    port->imageDest = dest;
    port->imageLength = length;
    port->packetSize = 0;
}

/* A packet of the image being received; the last one makes the image the target's new version. */
static void take_packet(Port *port, int number, uint8_t dest, const uint8_t *data, int len)
{
    if (port->image == NULL || dest != port->imageDest)
        return;
    if (number == 0)
        port->packetSize = len;
    int offset = number * port->packetSize;
    if (offset + len > port->imageLength)
        len = port->imageLength - offset;
    if (len <= 0)
        return;
    memcpy(port->image + offset, data, (size_t)len);
    if (offset + len < port->imageLength || port->imageLength < 3)
        return;
    Version v;
    memcpy(v.bytes, port->image, 3);
    Sensor *s = port->sensors[dest];
    if (port->imageKind == IMAGE_HUB_BOOT && dest == HUB)
        port->hubBoot = v;
    else if (port->imageKind == IMAGE_HUB_APP && dest == HUB)
        port->hubApp = v;
    else if (s != NULL && port->imageKind == IMAGE_SENSOR_BOOT)
        s->boot = v;
    else if (s != NULL && port->imageKind == IMAGE_SENSOR_M0)
        s->m0 = v;
    else if (s != NULL && port->imageKind == IMAGE_SENSOR_M4)
        s->m4 = v;
    free(port->image);
    port->image = NULL;
}

static void handle_command(Port *port, const uint8_t *f)
{
    uint8_t idx = f[2], dest = f[4], type = f[5];
    const uint8_t *p = f + 6;
    uint8_t result[6] = { 0x01, 0x00, 0x0A };
    if (type == 0x02)
        reply_query(port, p[0]);
    else if (type == 0x01 && p[0] == 0x00 && port->sensors[dest] != NULL)
        send_short(port, 0x03, idx, dest, result);
    else if (type == 0x01 && (p[0] == 0x01 || p[0] == 0x02))
        port->compassStreaming = 0;
    else if (type == 0x01 && p[0] == 0x03 && p[1] == 0x08)
        reply_gyro_cali(port, idx);
    else if (type == 0x01 && p[0] == 0x04)
        start_image(port, dest, p[1], p[2] | p[3] << 8 | p[4] << 16);
}

/* Compass commands: 01 start (a sensor), 02 get data (the hub: samples follow), 03 set data, 04 persist. */
static void handle_compass(Port *port, const uint8_t *f, int len)
{
    uint8_t idx = f[2], dest = f[4], sub = f[7];
    Sensor *s = port->sensors[dest];
    uint8_t result[6] = { 0x0B, sub };
    if (sub == 0x02 && dest == HUB)
        port->compassStreaming = port->rotationFrames > 0;
    if (s == NULL)
        return;
    if (sub == 0x03 && len - 10 == (int)sizeof s->compassConfig)
        memcpy(s->compassConfig, f + 8, sizeof s->compassConfig);
    send_short(port, 0x03, idx, dest, result);
}

/* One compass sample a sensor: the field (raw units) turned into the sensor's frame by its rotation. */
static void send_compass_samples(Port *port)
{
    static const float field[3] = { 200, 0, -400 };
    float (*frame)[4] = port->rotations[port->cursor++ % port->rotationFrames];
    for (int slot = 0; slot < port->rotationSensors; slot++)
    {
        const float *q = frame[slot];
        /* v' = conj(q) * field * q */
        float x = -q[0], y = -q[1], z = -q[2], w = q[3];
        float t[3] = { 2 * (y * field[2] - z * field[1]), 2 * (z * field[0] - x * field[2]), 2 * (x * field[1] - y * field[0]) };
        float v[3] = { field[0] + w * t[0] + y * t[2] - z * t[1], field[1] + w * t[1] + z * t[0] - x * t[2],
            field[2] + w * t[2] + x * t[1] - y * t[0] };
        uint8_t payload[6];
        for (int k = 0; k < 3; k++)
        {
            int16_t value = (int16_t)lrintf(v[k]);
            memcpy(payload + 2 * k, &value, 2);
        }
        send_data(port, port->rotationIds[slot], 0x08, payload, 6);
    }
}

uintptr_t CreateSerialPort(void)
{
    Port *port = calloc(1, sizeof(Port));
    if (port != NULL)
        port->hubBoot = port->hubApp = FIRST_VERSION;
    return (uintptr_t)port;
}

int RegisterReceivedDataCallback(uintptr_t sp, void *callback)
{
    Port *port = (Port *)sp;
    if (port == NULL)
        return 0;
    port->receivedCallback = callback;
    return 1;
}

int RegisterSerialPortStatusChangedCallback(uintptr_t sp, void *callback)
{
    Port *port = (Port *)sp;
    if (port == NULL)
        return 0;
    port->statusCallback = callback;
    return 1;
}

/* Any port name the caller picks reaches the hub. */
int OpenSerialPort(uintptr_t sp, const char *portName, int baudRate)
{
    Port *port = (Port *)sp;
    if (port == NULL || portName == NULL || baudRate <= 0)
        return PORT_INVALID;
    if (port->status != PORT_OPENED)
        read_motion(port);
    port->status = PORT_OPENED;
    return port->status;
}

/* One command frame a write, as PNSerialPortSocket writes them. */
int SerialPortWrite(uintptr_t sp, const uint8_t *data, int len)
{
    Port *port = (Port *)sp;
    if (port == NULL || port->status != PORT_OPENED || data == NULL || len < 10)
        return -1;
    if (data[0] != 0xFD || data[len - 1] != 0xFE || data[len - 2] != parity(data, len - 2))
        return len;
    if (data[1] == 0x01 && len == 13)
        handle_command(port, data);
    else if (data[1] == 0x0A && data[5] == 0x0B)
        handle_compass(port, data, len);
    else if (data[1] == 0x07)
    {
        uint8_t ack[6] = { 0x07 };
        take_packet(port, data[2] | data[3] << 8, data[5], data + 6, len - 8);
        send_short(port, 0x02, data[2], data[5], ack);
    }
    return len;
}

int SerialPortRead(uintptr_t sp, uint8_t *buffer, int bufferLen)
{
    Port *port = (Port *)sp;
    if (port == NULL || port->status != PORT_OPENED || buffer == NULL)
        return -1;
    if (port->compassStreaming && port->outLength == 0)
        send_compass_samples(port);
    int len = port->outLength < bufferLen ? port->outLength : bufferLen;
    memcpy(buffer, port->out, (size_t)len);
    memmove(port->out, port->out + len, (size_t)(port->outLength - len));
    port->outLength -= len;
    return len;
}

int IsSerialPortOpenning(uintptr_t sp)
{
    Port *port = (Port *)sp;
    return port == NULL ? PORT_INVALID : port->status;
}

int CloseSerialPort(uintptr_t sp)
{
    Port *port = (Port *)sp;
    if (port == NULL)
        return 0;
    port->status = PORT_CLOSED;
    port->outLength = 0;
    port->compassStreaming = 0;
    return 1;
}

int DestroySerialPort(uintptr_t sp)
{
    Port *port = (Port *)sp;
    if (port == NULL)
        return 0;
    for (int id = 0; id < SENSOR_IDS; id++)
        free(port->sensors[id]);
    free(port->rotations);
    free(port->image);
    free(port->out);
    free(port);
    return 1;
}
