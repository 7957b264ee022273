namespace Com.Torvafen.PNLibrary
{
    /// <summary>
    /// Per-sensor record of body mapping and the latest received-data rate, which is clamped to
    /// 0..1 by CheckSensorsRate.
    /// </summary>
    public class PNLibSensorInfo
    {
        /// <summary>
        /// sensor's id
        /// </summary>
        public int sensorId;

        /// <summary>
        /// sensor's skeleton's type
        /// </summary>
        public SkeletonType skeletonType;

        /// <summary>
        /// sensor's bone's id
        /// </summary>
		public int boneId;

        /// <summary>
        /// rate of the sensor's received data
        /// </summary>
		public float dataRate;

		public PNLibSensorInfo (int sensor, int bone, SkeletonType skeleton, float rate)
		{
			this.sensorId = sensor;
			this.boneId = bone;
			this.skeletonType = skeleton;
			this.dataRate = rate;
		}
    }
}
