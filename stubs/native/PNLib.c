/* Stand-in for the vendor's motion library PNLib (not available here). Only the entry points the calibration
 * and hit-data start call: the calibration data an avatar is given is kept and handed back, the calibrated
 * body direction is read from it (facing forward, PN axes (0, 1, 0), while none is given), and the
 * broadcast, export and prop settings are kept. Avatars are keyed by the index the caller passes. */
#include <stdint.h>
#include <string.h>

#define AVATAR_SLOTS 8
#define BONE_COUNT 167

typedef struct Vector3
{
    float x, y, z;
} Vector3;

/* CalibrationData as the C# side lays it out. */
typedef struct CalibrationData
{
    int32_t avatarIndex;
    char avatarName[64];
    float boneDimension[12];
    Vector3 bodyDirection;
    Vector3 leftDirection;
    Vector3 boneDirections[BONE_COUNT];
    Vector3 boneLeft[BONE_COUNT];
    Vector3 accData[BONE_COUNT];
} CalibrationData;

typedef struct PropInstallationPosition
{
    Vector3 joint, startPoint, endPoint, sensorPoint;
} PropInstallationPosition;

typedef struct Avatar
{
    int used;
    int index;
    int hasCalibration;
    CalibrationData calibration;
    int zeroedOut;
    int propEnabled, propParent;
    PropInstallationPosition propPosition;
} Avatar;

static Avatar avatars[AVATAR_SLOTS];
static int calculationBroadcast, bvhBroadcast, massCenterBroadcast, exportingRawData;

static Avatar *avatar_of(int index)
{
    for (int i = 0; i < AVATAR_SLOTS; i++)
        if (avatars[i].used && avatars[i].index == index)
            return &avatars[i];
    for (int i = 0; i < AVATAR_SLOTS; i++)
        if (!avatars[i].used)
        {
            memset(&avatars[i], 0, sizeof avatars[i]);
            avatars[i].used = 1;
            avatars[i].index = index;
            return &avatars[i];
        }
    return NULL;
}

void PNSetCalibrationData(int avatarIndex, const CalibrationData *data)
{
    Avatar *avatar = avatar_of(avatarIndex);
    if (avatar == NULL || data == NULL)
        return;
    avatar->calibration = *data;
    avatar->hasCalibration = 1;
}

void PNGetCalibrationData(int avatarIndex, CalibrationData *data)
{
    Avatar *avatar = avatar_of(avatarIndex);
    if (avatar == NULL || data == NULL)
        return;
    if (avatar->hasCalibration)
        *data = avatar->calibration;
    else
    {
        memset(data, 0, sizeof *data);
        data->avatarIndex = avatarIndex;
    }
}

Vector3 PNGetCalibratedBodyDirection(int avatarIndex)
{
    Avatar *avatar = avatar_of(avatarIndex);
    Vector3 forward = { 0, 1, 0 };
    if (avatar == NULL || !avatar->hasCalibration)
        return forward;
    Vector3 d = avatar->calibration.bodyDirection;
    return d.x == 0 && d.y == 0 && d.z == 0 ? forward : d;
}

void PNZeroOutPosition(int avatarIndex)
{
    Avatar *avatar = avatar_of(avatarIndex);
    if (avatar != NULL)
        avatar->zeroedOut = 1;
}

void PNClearBufferAndTriggerData(int avatarIndex)
{
    Avatar *avatar = avatar_of(avatarIndex);
    if (avatar != NULL)
        avatar->zeroedOut = 0;
}

/* .NET passes bool as a 4-byte BOOL. */
void PNEnableCalculationDataBoardcast(int enable)
{
    calculationBroadcast = enable != 0;
}

void PNEnableBvhDataBoardcast(int enable)
{
    bvhBroadcast = enable != 0;
}

void PNEnableBodyCenterMassDataBoardcast(int enable)
{
    massCenterBroadcast = enable != 0;
}

void PNExportRawData(void)
{
    exportingRawData = 1;
}

void PNStopExportRawData(void)
{
    exportingRawData = 0;
}

void PNPropEnable(int avatarIndex, int prop, int enable)
{
    Avatar *avatar = avatar_of(avatarIndex);
    if (avatar != NULL && prop == 0)
        avatar->propEnabled = enable != 0;
}

void PNPropSetParent(int avatarIndex, int prop, int parentBoneId)
{
    Avatar *avatar = avatar_of(avatarIndex);
    if (avatar != NULL && prop == 0)
        avatar->propParent = parentBoneId;
}

void PNPropSetInstallationPosition(int avatarIndex, int prop, PropInstallationPosition position)
{
    Avatar *avatar = avatar_of(avatarIndex);
    if (avatar != NULL && prop == 0)
        avatar->propPosition = position;
}
