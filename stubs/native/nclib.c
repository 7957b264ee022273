/* Stand-in for the vendor's native body solver nclib (not available here): a plain body solver. Avatars
 * keep their settings, the human size and the bone-to-sensor bindings they are given. Each realtime frame,
 * a bone with a bound, not lost sensor takes that sensor's rotation (less the sensor's rotation in the bone
 * found by calibration), a bone without one its parent's; joint positions follow from the human size by
 * forward kinematics from the hips, velocities from successive positions at the hub frequency. The
 * calibration entry points keep the pose frames they are given and, on nc_run_cali, the mean of the A
 * pose: the sensor's rotation in the bone, its acceleration drift from 1 g and its heading (yaw modify);
 * NCRunATSPoseBase takes the A, T and S pose sets at once and calibrates the same way. The offline
 * (contact) run solves its frames one after another as realtime frames, from the state NCSetOfflineInit
 * gives, and keeps each frame's bone rotations and joint positions for the getters' frame numbers.
 * A body size nobody has set reads 0. A realtime reset also tells the hub stand-in beside this library (libcwr)
 * that its athlete takes the address (see hub_address). */
#define _GNU_SOURCE
#include <dlfcn.h>
#include <math.h>
#include <stdbool.h>
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>

#define AVATAR_COUNT 16
#define BONE_COUNT 167
#define HUMAN_SIZE_COUNT 32
#define MAIN_BONE_COUNT 21
/* Pose sets nc_set_input_imu is given: 12 A, 13 T, 14 S, 15 W, 16 V. */
#define POSE_FIRST 12
#define POSE_COUNT 5
#define POSE_A 0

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
    float stepConstraint;
    bool yawModifyCali;
    float sensorQuatInBone[BONE_COUNT][4];
    float sensorAcceDrift[BONE_COUNT][3];
    float yawModify[BONE_COUNT];
    float poseQuatSum[POSE_COUNT][BONE_COUNT][4];
    float poseAcceSum[POSE_COUNT][BONE_COUNT][3];
    int poseFrames[POSE_COUNT][BONE_COUNT];
    float boneQuat[BONE_COUNT * 4];
    float jointPosi[BONE_COUNT * 3];
    float jointVelo[BONE_COUNT * 3];
    unsigned char contact[BONE_COUNT];
    bool hasFrame;
    float endPosi[3];
    int frameCount;
    float *frameBoneQuat;
    float *frameJointPosi;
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
            avatars[id] = (Avatar){ .used = true, .yawModifyCali = true };
            for (int bone = 0; bone < BONE_COUNT; bone++)
            {
                avatars[id].boneSensor[bone] = -1;
                avatars[id].sensorQuatInBone[bone][3] = 1;
                avatars[id].boneQuat[bone * 4 + 3] = 1;
            }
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
AVATAR_SETTER(NCSetStepConstraint, float, stepConstraint)
AVATAR_SETTER(nc_set_yaw_modify_ats_cali, bool, yawModifyCali)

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

int NCRemoveAvatar(int avatarId)
{
    Avatar *avatar = avatar_at(avatarId);
    if (!avatar)
        return -1;
    avatar->used = false;
    free(avatar->frameBoneQuat);
    free(avatar->frameJointPosi);
    return avatarId;
}

int NCGetSkeletonType(int avatarId)
{
    Avatar *avatar = avatar_at(avatarId);
    return avatar ? avatar->skeletonType : -1;
}

/* Sizes in metres: head, neck, body, shoulder width, upper arm, forearm, palm, hip width, upper leg,
 * lower leg, heel height, foot length. */
enum { SIZE_HEAD, SIZE_NECK, SIZE_BODY, SIZE_SHOULDER, SIZE_UPPER_ARM, SIZE_FOREARM, SIZE_PALM, SIZE_HIP,
    SIZE_UPPER_LEG, SIZE_LOWER_LEG, SIZE_HEEL, SIZE_FOOT, SIZE_GIVEN };

int NCSetHumanSize(int avatarId, const float *humanSize)
{
    Avatar *avatar = avatar_at(avatarId);
    if (!avatar || !humanSize)
        return -1;
    memcpy(avatar->humanSize, humanSize, SIZE_GIVEN * sizeof(float));
    return 0;
}

int NCGetBindSensorID(int avatarId, int boneId)
{
    Avatar *avatar = avatar_at(avatarId);
    return avatar && boneId >= 0 && boneId < BONE_COUNT ? avatar->boneSensor[boneId] : -1;
}

/* The 21 main bones: parent of each and the order that visits parents first. */
static const int parentOf[MAIN_BONE_COUNT] = { -1, 0, 1, 2, 0, 4, 5, 18, 7, 8, 9, 18, 11, 12, 13, 16, 17, 18, 19, 20, 0 };
static const int solveOrder[MAIN_BONE_COUNT] = { 0, 20, 19, 18, 17, 16, 15, 7, 8, 9, 10, 11, 12, 13, 14, 1, 2, 3, 4, 5, 6 };
static const int childOf[MAIN_BONE_COUNT] = { 20, 2, 3, -1, 5, 6, -1, 8, 9, 10, -1, 12, 13, 14, -1, -1, 15, 16, 17, 18, 19 };

/* Where a main bone's joint sits from its parent's in the rest pose (standing, arms down, facing +z,
 * +x to the body's left, +y up); for the hips, its height. */
static void rest_offset(const Avatar *avatar, int bone, float out[3])
{
    const float *s = avatar->humanSize;
    float x = 0, y = 0, z = 0;
    switch (bone)
    {
    case 0: y = s[SIZE_UPPER_LEG] + s[SIZE_LOWER_LEG] + s[SIZE_HEEL]; break;
    case 1: x = -s[SIZE_HIP] / 2; break;
    case 4: x = s[SIZE_HIP] / 2; break;
    case 2: case 5: y = -s[SIZE_UPPER_LEG]; break;
    case 3: case 6: y = -s[SIZE_LOWER_LEG]; break;
    case 20: case 19: case 18: case 7: case 11: y = s[SIZE_BODY] / 4; break;
    case 17: case 16: y = s[SIZE_BODY] / 8; break;
    case 15: y = s[SIZE_NECK]; break;
    case 8: x = -s[SIZE_SHOULDER] / 2; break;
    case 12: x = s[SIZE_SHOULDER] / 2; break;
    case 9: case 13: y = -s[SIZE_UPPER_ARM]; break;
    case 10: case 14: y = -s[SIZE_FOREARM]; break;
    }
    out[0] = x;
    out[1] = y;
    out[2] = z;
}

/* The end of a main bone in its own frame: its child's joint, or the toe, palm or top of the head. */
static void end_offset(const Avatar *avatar, int bone, float out[3])
{
    const float *s = avatar->humanSize;
    if (childOf[bone] >= 0)
    {
        rest_offset(avatar, childOf[bone], out);
        return;
    }
    out[0] = out[1] = out[2] = 0;
    if (bone == 3 || bone == 6)
    {
        out[1] = -s[SIZE_HEEL];
        out[2] = s[SIZE_FOOT];
    }
    else if (bone == 10 || bone == 14)
        out[1] = -s[SIZE_PALM];
    else
        out[1] = s[SIZE_HEAD];
}

float *NCGetEndPosiInBone(int avatarId, int boneId)
{
    Avatar *avatar = avatar_at(avatarId);
    if (!avatar || boneId < 0 || boneId >= MAIN_BONE_COUNT)
        return 0;
    end_offset(avatar, boneId, avatar->endPosi);
    return avatar->endPosi;
}

/* Quaternions are x, y, z, w. */
static void quat_mul(const float a[4], const float b[4], float out[4])
{
    float r[4] = {
        a[3] * b[0] + a[0] * b[3] + a[1] * b[2] - a[2] * b[1],
        a[3] * b[1] - a[0] * b[2] + a[1] * b[3] + a[2] * b[0],
        a[3] * b[2] + a[0] * b[1] - a[1] * b[0] + a[2] * b[3],
        a[3] * b[3] - a[0] * b[0] - a[1] * b[1] - a[2] * b[2] };
    memcpy(out, r, sizeof r);
}

static void quat_normalize(float q[4])
{
    float n = sqrtf(q[0] * q[0] + q[1] * q[1] + q[2] * q[2] + q[3] * q[3]);
    if (n < 1e-6f)
    {
        q[0] = q[1] = q[2] = 0;
        q[3] = 1;
        return;
    }
    for (int i = 0; i < 4; i++)
        q[i] /= n;
}

static void quat_rotate(const float q[4], const float v[3], float out[3])
{
    float p[4] = { v[0], v[1], v[2], 0 }, c[4] = { -q[0], -q[1], -q[2], q[3] }, t[4];
    quat_mul(q, p, t);
    quat_mul(t, c, t);
    memcpy(out, t, 3 * sizeof(float));
}

/* The app resets the realtime solve where a take starts (its countdown is over) or the capture starts; the athlete
 * stands at the address there, so the hub stand-in (libcwr.so beside this library, when loaded) plays its motion
 * file from the first frame again. */
static void hub_address(void)
{
    Dl_info self;
    char path[4096];
    const char *slash = dladdr((void *)hub_address, &self) && self.dli_fname ? strrchr(self.dli_fname, '/') : 0;
    if (!slash)
        return;
    snprintf(path, sizeof path, "%.*s/libcwr.so", (int)(slash - self.dli_fname), self.dli_fname);
    void *hub = dlopen(path, RTLD_LAZY | RTLD_NOLOAD);
    void (*address)(void) = hub ? (void (*)(void))dlsym(hub, "StandInAddress") : 0;
    if (address)
        address();
    if (hub)
        dlclose(hub);
}

int NCRunRealtimeReset(int avatarId)
{
    Avatar *avatar = avatar_at(avatarId);
    if (!avatar)
        return -1;
    hub_address();
    avatar->hasFrame = false;
    memset(avatar->jointVelo, 0, sizeof avatar->jointVelo);
    return 0;
}

/* lost holds one 4-byte flag a bone (.NET's bool array). */
int NCRunRealtimeBase(int avatarId, const float *quat, const float *acce, const float *gyro, const int32_t *lost)
{
    Avatar *avatar = avatar_at(avatarId);
    if (!avatar || !quat || !lost)
        return -1;
    (void)acce;
    (void)gyro;
    avatar->frameCount = 0;
    for (int bone = 0; bone < BONE_COUNT; bone++)
    {
        if (avatar->boneSensor[bone] < 0 || lost[bone])
            continue;
        float inBone[4] = { -avatar->sensorQuatInBone[bone][0], -avatar->sensorQuatInBone[bone][1],
            -avatar->sensorQuatInBone[bone][2], avatar->sensorQuatInBone[bone][3] };
        quat_mul(&quat[bone * 4], inBone, &avatar->boneQuat[bone * 4]);
        quat_normalize(&avatar->boneQuat[bone * 4]);
    }
    float previous[MAIN_BONE_COUNT * 3];
    memcpy(previous, avatar->jointPosi, sizeof previous);
    for (int i = 0; i < MAIN_BONE_COUNT; i++)
    {
        int bone = solveOrder[i], parent = parentOf[bone];
        float offset[3], *posi = &avatar->jointPosi[bone * 3];
        rest_offset(avatar, bone, offset);
        if (parent < 0)
        {
            memcpy(posi, offset, sizeof offset);
            continue;
        }
        if (avatar->boneSensor[bone] < 0)
            memcpy(&avatar->boneQuat[bone * 4], &avatar->boneQuat[parent * 4], 4 * sizeof(float));
        quat_rotate(&avatar->boneQuat[parent * 4], offset, offset);
        for (int k = 0; k < 3; k++)
            posi[k] = avatar->jointPosi[parent * 3 + k] + offset[k];
    }
    float hz = avatar->hubFrequency > 0 ? (float)avatar->hubFrequency : 90;
    for (int k = 0; k < MAIN_BONE_COUNT * 3; k++)
        avatar->jointVelo[k] = avatar->hasFrame ? (avatar->jointPosi[k] - previous[k]) * hz : 0;
    avatar->hasFrame = true;
    /* A foot is on the ground when its joint is within 2 cm of the lower foot. */
    float right = avatar->jointPosi[3 * 3 + 1], left = avatar->jointPosi[6 * 3 + 1];
    float lowest = right < left ? right : left;
    avatar->contact[3] = right - lowest < 0.02f;
    avatar->contact[6] = left - lowest < 0.02f;
    return 0;
}

/* After an offline run, its frame frameNo; else the realtime frame (0). */
float *NCGetBoneQuat(int avatarId, int frameNo)
{
    Avatar *avatar = avatar_at(avatarId);
    if (avatar && avatar->frameCount > 0)
        return frameNo >= 0 && frameNo < avatar->frameCount ? &avatar->frameBoneQuat[frameNo * BONE_COUNT * 4] : 0;
    return avatar && frameNo == 0 ? avatar->boneQuat : 0;
}

float *NCGetJointPosi(int avatarId, int frameNo)
{
    Avatar *avatar = avatar_at(avatarId);
    if (avatar && avatar->frameCount > 0)
        return frameNo >= 0 && frameNo < avatar->frameCount ? &avatar->frameJointPosi[frameNo * BONE_COUNT * 3] : 0;
    return avatar && frameNo == 0 ? avatar->jointPosi : 0;
}

float *NCGetJointVelo(int avatarId, int frameNo)
{
    Avatar *avatar = avatar_at(avatarId);
    return avatar && frameNo == 0 ? avatar->jointVelo : 0;
}

unsigned char *NCGetContact(int avatarId, int frameNo)
{
    Avatar *avatar = avatar_at(avatarId);
    return avatar && frameNo == 0 ? avatar->contact : 0;
}

float *nc_get_yaw_modify(int avatarId)
{
    Avatar *avatar = avatar_at(avatarId);
    return avatar ? avatar->yawModify : 0;
}

int NCSetSensorQuatInBone(int avatarId, int boneId, const float *quat)
{
    Avatar *avatar = avatar_at(avatarId);
    if (!avatar || !quat || boneId < 0 || boneId >= BONE_COUNT)
        return -1;
    memcpy(avatar->sensorQuatInBone[boneId], quat, 4 * sizeof(float));
    return 0;
}

float *NCGetSensorQuatInBone(int avatarId, int boneId)
{
    Avatar *avatar = avatar_at(avatarId);
    return avatar && boneId >= 0 && boneId < BONE_COUNT ? avatar->sensorQuatInBone[boneId] : 0;
}

int NCSetSensorAcceDrift(int avatarId, int boneId, const float *drift)
{
    Avatar *avatar = avatar_at(avatarId);
    if (!avatar || !drift || boneId < 0 || boneId >= BONE_COUNT)
        return -1;
    memcpy(avatar->sensorAcceDrift[boneId], drift, 3 * sizeof(float));
    return 0;
}

float *NCGetSensorAcceDrift(int avatarId, int boneId)
{
    Avatar *avatar = avatar_at(avatarId);
    return avatar && boneId >= 0 && boneId < BONE_COUNT ? avatar->sensorAcceDrift[boneId] : 0;
}

/* One pose set: num frames, each a row of BONE_COUNT lost bytes, quaternions and accelerations (none for
 * the S pose); the set's frames are summed per bone (quaternions on the first one's side) for nc_run_cali. */
int nc_set_input_imu(int avatarId, int flag, int num, unsigned char **lost, float **quat, float **acce, float **gyro)
{
    Avatar *avatar = avatar_at(avatarId);
    int pose = flag - POSE_FIRST;
    (void)gyro;
    if (!avatar || pose < 0 || pose >= POSE_COUNT || num < 0 || (num > 0 && (!lost || !quat)))
        return -1;
    memset(avatar->poseQuatSum[pose], 0, sizeof avatar->poseQuatSum[pose]);
    memset(avatar->poseAcceSum[pose], 0, sizeof avatar->poseAcceSum[pose]);
    memset(avatar->poseFrames[pose], 0, sizeof avatar->poseFrames[pose]);
    for (int frame = 0; frame < num; frame++)
    {
        for (int bone = 0; bone < BONE_COUNT; bone++)
        {
            if (lost[frame][bone])
                continue;
            const float *q = &quat[frame][bone * 4];
            float *sum = avatar->poseQuatSum[pose][bone];
            float side = sum[0] * q[0] + sum[1] * q[1] + sum[2] * q[2] + sum[3] * q[3] < 0 ? -1 : 1;
            for (int k = 0; k < 4; k++)
                sum[k] += side * q[k];
            for (int k = 0; k < 3 && acce; k++)
                avatar->poseAcceSum[pose][bone][k] += acce[frame][bone * 3 + k];
            avatar->poseFrames[pose][bone]++;
        }
    }
    return 0;
}

/* From the A pose (the rest pose): each sensor's mean rotation is its rotation in the bone, its mean
 * acceleration less 1 g along it is the drift, and its heading about +y, turned back, the yaw modify. */
int nc_run_cali(int avatarId)
{
    Avatar *avatar = avatar_at(avatarId);
    if (!avatar)
        return -1;
    int calibrated = 0;
    for (int bone = 0; bone < BONE_COUNT; bone++)
    {
        int frames = avatar->poseFrames[POSE_A][bone];
        if (frames == 0 || avatar->boneSensor[bone] < 0)
            continue;
        float *q = avatar->sensorQuatInBone[bone];
        memcpy(q, avatar->poseQuatSum[POSE_A][bone], 4 * sizeof(float));
        quat_normalize(q);
        float *drift = avatar->sensorAcceDrift[bone], g = 0;
        for (int k = 0; k < 3; k++)
        {
            drift[k] = avatar->poseAcceSum[POSE_A][bone][k] / frames;
            g += drift[k] * drift[k];
        }
        g = sqrtf(g);
        for (int k = 0; k < 3 && g > 1e-6f; k++)
            drift[k] -= drift[k] / g;
        float forward[3] = { 0, 0, 1 };
        quat_rotate(q, forward, forward);
        avatar->yawModify[bone] = avatar->yawModifyCali ? -atan2f(forward[0], forward[2]) : 0;
        calibrated++;
    }
    return calibrated > 0 ? 0 : -1;
}

/* The A, T and S pose sets (rows as nc_set_input_imu's; the S pose without accelerations), then the
 * calibration nc_run_cali makes. */
int NCRunATSPoseBase(int avatarId, int aposeCount, float **aposeQuat, float **aposeAcce, unsigned char **aposeLost,
    int tposeCount, float **tposeQuat, float **tposeAcce, unsigned char **tposeLost,
    int sposeCount, float **sposeQuat, unsigned char **sposeLost)
{
    if (nc_set_input_imu(avatarId, POSE_FIRST, aposeCount, aposeLost, aposeQuat, aposeAcce, 0) != 0
        || nc_set_input_imu(avatarId, POSE_FIRST + 1, tposeCount, tposeLost, tposeQuat, tposeAcce, 0) != 0
        || nc_set_input_imu(avatarId, POSE_FIRST + 2, sposeCount, sposeLost, sposeQuat, 0, 0) != 0)
        return -1;
    return nc_run_cali(avatarId);
}

/* The state an offline run starts from: bone rotations, joint positions and velocities of a realtime frame. */
int NCSetOfflineInit(int avatarId, const float *quat, const float *posi, const float *velo)
{
    Avatar *avatar = avatar_at(avatarId);
    if (!avatar || !quat || !posi || !velo)
        return -1;
    memcpy(avatar->boneQuat, quat, sizeof avatar->boneQuat);
    memcpy(avatar->jointPosi, posi, sizeof avatar->jointPosi);
    memcpy(avatar->jointVelo, velo, sizeof avatar->jointVelo);
    avatar->hasFrame = true;
    return 0;
}

/* The offline run: count frames, each a row as a realtime frame's (lost: one byte a bone), solved in order;
 * each frame's bone rotations and joint positions are kept. Edits, given contacts and the actuation
 * handles' outputs are not used (the callers give none). */
int NCRunContactBase(int avatarId, int count, float **quat, float **acce, float **gyro, unsigned char **lost,
    void *edit, void *contact, int contactCount, void *boneQuat, void *jointPosi)
{
    Avatar *avatar = avatar_at(avatarId);
    (void)edit;
    (void)contact;
    (void)contactCount;
    (void)boneQuat;
    (void)jointPosi;
    if (!avatar || count <= 0 || !quat || !lost)
        return -1;
    float *frameQuat = realloc(avatar->frameBoneQuat, (size_t)count * sizeof avatar->boneQuat);
    if (frameQuat)
        avatar->frameBoneQuat = frameQuat;
    float *framePosi = realloc(avatar->frameJointPosi, (size_t)count * sizeof avatar->jointPosi);
    if (framePosi)
        avatar->frameJointPosi = framePosi;
    if (!frameQuat || !framePosi)
        return -1;
    for (int frame = 0; frame < count; frame++)
    {
        int32_t lostFlags[BONE_COUNT];
        for (int bone = 0; bone < BONE_COUNT; bone++)
            lostFlags[bone] = lost[frame][bone];
        NCRunRealtimeBase(avatarId, quat[frame], acce ? acce[frame] : 0, gyro ? gyro[frame] : 0, lostFlags);
        memcpy(&frameQuat[frame * BONE_COUNT * 4], avatar->boneQuat, sizeof avatar->boneQuat);
        memcpy(&framePosi[frame * BONE_COUNT * 3], avatar->jointPosi, sizeof avatar->jointPosi);
    }
    avatar->frameCount = count;
    return 0;
}
