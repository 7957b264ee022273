/* Stand-in for the vendor's native body solver nclib (not available here). Only the entry points the
 * avatar setup (NcSensorAdapter.InitNcLib) calls: avatars are records that keep the settings and the
 * bone-to-sensor bindings they are given. No pose is solved; a body size nobody has set reads 0. */
#include <stdbool.h>

#define AVATAR_COUNT 16
#define BONE_COUNT 167
#define HUMAN_SIZE_COUNT 32

typedef struct Avatar
{
    bool used;
    int skeletonType;
    int suitType;
    int hubFrequency;
    int boneSensor[BONE_COUNT];
    float humanSize[HUMAN_SIZE_COUNT];
    bool footContact;
    float contactSensitivity;
    float contactConstraintTolerance;
    float jointConstraintTolerance;
    float chairHeightMin;
} Avatar;

static Avatar avatars[AVATAR_COUNT];

static Avatar *avatar_at(int id)
{
    return id >= 0 && id < AVATAR_COUNT && avatars[id].used ? &avatars[id] : 0;
}

int NCCreateAvatar(void)
{
    for (int id = 0; id < AVATAR_COUNT; id++)
    {
        if (!avatars[id].used)
        {
            avatars[id] = (Avatar){ .used = true };
            for (int bone = 0; bone < BONE_COUNT; bone++)
                avatars[id].boneSensor[bone] = -1;
            return id;
        }
    }
    return -1;
}

/* A setting the avatar keeps: -1 for an unknown avatar. */
#define AVATAR_SETTER(name, type, field) \
    int name(int avatarId, type value) \
    { \
        Avatar *avatar = avatar_at(avatarId); \
        if (!avatar) \
            return -1; \
        avatar->field = value; \
        return 0; \
    }

AVATAR_SETTER(NCSetSkeletonType, int, skeletonType)
AVATAR_SETTER(NCSetSuitType, int, suitType)
AVATAR_SETTER(NCSetHubFrequency, int, hubFrequency)
AVATAR_SETTER(NCSetFootContact, bool, footContact)
AVATAR_SETTER(NCSetContactSensitivity, float, contactSensitivity)
AVATAR_SETTER(NCSetContactConstraintTolerance, float, contactConstraintTolerance)
AVATAR_SETTER(NCSetJointConstraintTolerance, float, jointConstraintTolerance)
AVATAR_SETTER(NCSetChairHeightMin, float, chairHeightMin)

float NCGetHumanSize(int avatarId, int no)
{
    Avatar *avatar = avatar_at(avatarId);
    return avatar && no >= 0 && no < HUMAN_SIZE_COUNT ? avatar->humanSize[no] : 0;
}

int NCBindSensor(int avatarId, int boneId, int sensorId)
{
    Avatar *avatar = avatar_at(avatarId);
    if (!avatar || boneId < 0 || boneId >= BONE_COUNT)
        return -1;
    avatar->boneSensor[boneId] = sensorId;
    return 0;
}
