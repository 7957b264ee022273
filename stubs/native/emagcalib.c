/* Stand-in for the vendor's magnetometer calibration library emagcalib (not available here). emag_calib_msp
 * fits the samples (x, y, z triples of raw values) with an axis-aligned ellipsoid: the centre (x0) is the
 * middle of each axis's range and the matrix (rot, row-major) scales each axis's half range to their mean,
 * so corrected samples lie on a sphere. It succeeds when every axis spans at least 2 * grip_threshold and
 * the samples, seen from the centre, fall in at least point_threshold_percent of the 8 octants. */
#include <stddef.h>
#include <stdint.h>

typedef struct EmagCalibCfg
{
    float pointThresholdPercent;
    uint32_t gripThreshold;
    float spherePointPercent;
} EmagCalibCfg;

/* dataSetNum counts the values (three a sample); bool as .NET's 4-byte BOOL. */
int emag_calib_msp(const int16_t *dataSet, uint32_t dataSetNum, uint32_t kth, float p, float radiiCof,
    int outliersDetectorEnable, const EmagCalibCfg *cfg, float rot[9], float x0[3])
{
    (void)kth;
    (void)p;
    (void)radiiCof;
    (void)outliersDetectorEnable;
    uint32_t samples = dataSetNum / 3;
    if (dataSet == NULL || cfg == NULL || rot == NULL || x0 == NULL || samples == 0)
        return 0;
    float low[3], high[3], half[3], mean = 0;
    for (int k = 0; k < 3; k++)
        low[k] = high[k] = dataSet[k];
    for (uint32_t i = 1; i < samples; i++)
        for (int k = 0; k < 3; k++)
        {
            float v = dataSet[i * 3 + k];
            low[k] = v < low[k] ? v : low[k];
            high[k] = v > high[k] ? v : high[k];
        }
    for (int k = 0; k < 3; k++)
    {
        half[k] = (high[k] - low[k]) / 2;
        if (half[k] < (float)cfg->gripThreshold || half[k] <= 0)
            return 0;
        mean += half[k] / 3;
    }
    int octants = 0;
    for (uint32_t i = 0; i < samples; i++)
    {
        int octant = 0;
        for (int k = 0; k < 3; k++)
            octant |= (dataSet[i * 3 + k] >= (low[k] + high[k]) / 2) << k;
        octants |= 1 << octant;
    }
    int covered = 0;
    for (int o = 0; o < 8; o++)
        covered += (octants >> o) & 1;
    if (covered < cfg->pointThresholdPercent * 8)
        return 0;
    for (int k = 0; k < 9; k++)
        rot[k] = 0;
    for (int k = 0; k < 3; k++)
    {
        x0[k] = (low[k] + high[k]) / 2;
        rot[k * 4] = mean / half[k];
    }
    return 1;
}
