/*
 * Collects per-frame motion data into a time-ordered queue and merges a separately arriving stream
 * of club bone samples into it. Enqueue fills index gaps between consecutive frames by blending
 * against a cached copy of the previous frame. While club collection is on, buffered club samples
 * and one triggered sample are gathered. CleanBufferedClubDataQueue then sorts the trigger in,
 * fills gaps, trims the frame queue at the last sample and copies club values backwards onto the
 * matching frames. Frames and samples are matched by a combined index built from a frame index and
 * an offset index.
 */
using System;
using System.Collections.Generic; 
using System.Linq;
using UnityEngine;
using Com.Torvafen.PNLibrary;
using Com.Torvafen.Utils;
using zalroVex.Data;

/// <summary>
/// PN HitData、BufferedBoneData...
/// </summary>
public class PNHitData
{
    public bool isBufferedData;         // 是否缓冲数据
    public bool isTriggeredData;        // 是否为触发数据
    public bool isImpactData;           // 是否触球
    public bool isLastBufferedData;     // 是否缓冲数据的末帧
    public bool hasClubData;            // 是否有挥杆数据
    /// <summary>
    /// Indexed by SkeletonType value; a frame filled by Enqueue marks a joint present only when
    /// both neighbouring frames have it present.
    /// </summary>
    public bool[] flagDataNotMissed;    // 关节是否有效
    public HitData hitData;             // 挥杆数据

    public PNHitData()
    {
        this.isBufferedData = false;
        this.isTriggeredData = false;
        this.isImpactData = false;
        this.hasClubData = false;
        this.isLastBufferedData = false;
        // Sized so that every SkeletonType value up to and including Club is a valid index.
        flagDataNotMissed = new bool[(int)SkeletonType.Club + 1];
        for (int i = 0; i < flagDataNotMissed.Count(); i++)
            flagDataNotMissed[i] = false;
        hitData = new HitData();
    }

    /// <summary>
    /// Flattens frameIndex and offsetIndex into one counter, using the configured insertFrameCount
    /// as the base. With insertFrameCount 5, frame 3 offset 2 gives 17, and setting 17 gives back
    /// frame 3 offset 2. A null hitData reads as 0 and ignores writes.
    /// </summary>
    public int totalIndex
    {
        get
        {
            return hitData == null ? 0 : hitData.frameIndex * Base.It.ConfigData.insertFrameCount + hitData.offsetIndex;
        }
        set
        {
            if (hitData != null)
            {
                hitData.frameIndex = value / Base.It.ConfigData.insertFrameCount;
                hitData.offsetIndex = value % Base.It.ConfigData.insertFrameCount;
            }
        }
    }

    /// <summary>
    /// Two entries are equal when their combined index matches, whatever else they hold; instances
    /// of subclasses never compare equal, because the exact type is checked.
    /// </summary>
    public override bool Equals(System.Object obj)
    {
        if (obj != null && obj.GetType() == typeof(PNHitData))
        {
            PNHitData pnHitData = (PNHitData)obj;
            return this.totalIndex == pnHitData.totalIndex;
        }
        return false;
    }

    public override int GetHashCode()
    {
        return base.GetHashCode();
    }
}

/// <summary>
/// Bone sample tagged with a frame index and an offset index, so it can be matched to queued frames
/// by combined index.
/// </summary>
public class PNBufferedBoneData : PNBoneData
{
    public int frameIndex;
    public int offsetIndex;

    public PNBufferedBoneData(int findex, int oindex, PNBoneData bdata)
        : base(bdata.boneType, bdata.boneId)
    {
        this.frameIndex = findex;
        this.offsetIndex = oindex;
        this.boneLength = bdata.boneLength;
        this.bonePosition = bdata.bonePosition;
        this.boneRotation = bdata.boneRotation;
        this.sensorAccSpeed = bdata.sensorAccSpeed;
        this.sensorAngSpeed = bdata.sensorAngSpeed;
        this.sensorPosition = bdata.sensorPosition;
        this.sensorQuaternion = bdata.sensorQuaternion;
        this.sensorSpeed = bdata.sensorSpeed;
    }

    public PNBufferedBoneData(int tindex, SkeletonType btype, int boneid) : base(btype, boneid)
    {
        this.totalIndex = tindex;
    }

    public PNBufferedBoneData(int findex, int oindex, SkeletonType btype, int boneid) : base(btype, boneid)
    {
        this.frameIndex = findex;
        this.offsetIndex = oindex;
    }

    /// <summary>
    /// Combined index with a fixed base of 5: frame 4 offset 1 gives 21, and setting 21 gives back
    /// frame 4 offset 1. It lines up with PNHitData.totalIndex only while the configured
    /// insertFrameCount is also 5.
    /// </summary>
    public int totalIndex
    {
        get
        {
            return frameIndex * 5 + offsetIndex;
        }
        set
        {
            frameIndex = value / 5;
            offsetIndex = value % 5;
        }
    }
}

/// <summary>
/// Club sample for the trigger moment. In CleanBufferedClubDataQueue, isDirty shifts the trigger
/// and later samples down one index, and isImpact is copied onto the matching frame.
/// </summary>
public class PNTriggeredBoneData : PNBufferedBoneData
{
    public bool isDirty;  //Is this a dirty(fill) data? for cut the repeat frame index
    public bool isImpact;
    public PNTriggeredBoneData(int findex, int oindex, PNBoneData bdata, bool isdirty, bool isimpact)
        : base(findex, oindex, bdata)
    {
        this.isDirty = isdirty;
        this.isImpact = isimpact;
    }

    public PNTriggeredBoneData(int findex, int oindex, SkeletonType btype, int boneid, bool isdirty, bool isimpact)
        : base(findex, oindex, btype, boneid)
    {
        this.isDirty = isdirty;
        this.isImpact = isimpact;
    }
}

public class PNHitDataQueue
{
    public static readonly int FRAME_COUNT_PER_SECOND = 96;
    public static readonly int FRAME_COUNT_RATIO = 5;
    public static readonly int FRAME_SECOND_MAX_SECONDS = 10;
    /// <summary>
    /// Only the initial capacity of the buffered club list; the list still grows past it.
    /// </summary>
    public static readonly int BUFFERED_BONE_DATA_QUEUE_LENGTH = 300;

    private int frameCountPerSecond;  //frameCount per second
    private float frameIntervalSeconds; //frame interval seconds
    private LinkedQueue<PNHitData> allDataList;   //the collect all pn data
    private PNHitData lastPNHitData; //for fill lost frame
    private PNTriggeredBoneData triggeredBoneData;  //recv the last triggered data
    private List<PNBufferedBoneData> bufferedBoneDataQueue; // for synchronaze the unity internal and fullbsody inertial data
    const int SWING_BONE_COUNT = 22;

    /// <summary>
    /// Static, so all queue instances share the user, club and bone offsets. Building a new queue
    /// or calling SetApplyUser replaces them for every instance.
    /// </summary>
    private static Dictionary<SkeletonType, UnityEngine.Vector3> localBoneOffset = new Dictionary<SkeletonType, UnityEngine.Vector3>();
    private static UserInfo currentApplyUser = null;
    private static ClubInfo currentApplyClub = null;

    public PNHitDataQueue()
    {
        // Default rate is 96 * 5 = 480 frames per second, a frame interval of about 2.08 ms.
        init(PNHitDataQueue.FRAME_COUNT_PER_SECOND * PNHitDataQueue.FRAME_COUNT_RATIO);
    }

    public PNHitDataQueue(int frameCount)
    {
        init(frameCount);
    }

    private bool hasFullBufferedData;

    /// <summary>
    /// True only after CleanBufferedClubDataQueue completes a merge; reset by Clear and by the
    /// early exits of that method.
    /// </summary>
    public bool HasFullBufferedData
    {
        get { return hasFullBufferedData; }
    }

    private bool isClubCollecting;

    public bool IsClubCollecting
    {
        get { return isClubCollecting; }
        // Turning collection off discards buffered and triggered club samples but leaves the frame
        // queue untouched.
        set
        {
            isClubCollecting = value;
            if(!isClubCollecting)
            {
                bufferedBoneDataQueue.Clear();
                triggeredBoneData = null;
            }
        }
    }

    /// <summary>
    /// Reads the current user from the data manager singleton and takes its current club and
    /// skeleton offsets, so a null current user makes construction throw.
    /// </summary>
    private void init(int frameCount)
    {
        allDataList = new LinkedQueue<PNHitData>();
        bufferedBoneDataQueue = new List<PNBufferedBoneData>(PNHitDataQueue.BUFFERED_BONE_DATA_QUEUE_LENGTH);
        this.frameCountPerSecond = frameCount;
        // With a frameCount of 0 this float division gives infinity instead of throwing, and every
        // derived time becomes infinite.
        this.frameIntervalSeconds = 1f / this.frameCountPerSecond;
        lastPNHitData = null;
        triggeredBoneData = null;
        hasFullBufferedData = false;

        currentApplyUser = Client.Utils.Singleton<zalroVex.Data.DataManager>.Instance.usersData.CurrentApplyUser;
        currentApplyClub = currentApplyUser.bagInfo.GetCurrentClub();
        localBoneOffset = BVHUtils.GetSkeletonLocalOffset(currentApplyUser);
    }

    public void SetApplyUser(UserInfo user)
    {
        currentApplyUser = user;
        currentApplyClub = user.bagInfo.GetCurrentClub();
        localBoneOffset = BVHUtils.GetSkeletonLocalOffset(user);
    }

    public int Count
    {
        get
        {
            lock (this)
            {
                return this.allDataList.Count;
            }
        }
    }

    /// <summary>
    /// Count times the interval: 480 frames at 480 per second give 1 second. Count takes the same
    /// lock again, which C# monitors allow on the same thread.
    /// </summary>
    public float TotalTime()
    {
        lock (this)
        {
            return Count * frameIntervalSeconds;
        }
    }

    /// <summary>
    /// Builds slot start times 0, d, 2d... (d being the frame interval). As a side effect it
    /// rewrites each queued frame's hitData.time to the end of its slot, so the first frame is
    /// stamped d while the list starts at 0.
    /// </summary>
    public List<float> TimeList()
    {
        lock (this)
        {
            int count = this.Count;
            List<float> result = new List<float>(count);
            if (count <= 0)
            {
                return result;
            }
            float time = 0;
            var node = this.allDataList.First();
            for (int i = 0; i < count; i++)
            {
                result.Add(time);
                time += this.frameIntervalSeconds;
                node.Value.hitData.time = time;
                node = node.Next;
            }
            return result;
        }
    }

    /// <summary>
    /// Returns to the state after init, except that user, club, offsets and IsClubCollecting keep
    /// their values. With lastPNHitData null, the next Enqueue starts a fresh queue.
    /// </summary>
    public void Clear()
    {
        this.allDataList.Clear();
        this.bufferedBoneDataQueue.Clear();
        this.lastPNHitData = null;
        this.triggeredBoneData = null;
        this.hasFullBufferedData = false;
    }

    /// <summary>
    /// Removes frames oldest first and returns null on an empty queue instead of throwing.
    /// </summary>
    public PNHitData Dequeue()
    {
        lock (this)
        {
            if (this.allDataList.Count > 0)
            {
                PNHitData data = this.allDataList.Dequeue();
                return data;
            }
            else
            {
                return null;
            }
        }
    }

    /// <summary>
    /// Appends a frame after filling any index gap since the last accepted frame with blended
    /// frames. A gap of n indices gets n - 1 filled frames, so consecutive queued frames differ by
    /// exactly one index.
    /// </summary>
    public void Enqueue(PNHitData data)
    {
        lock (this)
        {
            // No cached previous frame: data starts a new sequence and whatever was queued is
            // dropped.
            if (this.lastPNHitData == null)
            {
                UnityEngine.Debug.LogError("lastpn hitdata null");
                CachePNHitData(data);
                this.allDataList.Clear();
                this.allDataList.Enqueue(data);
                return;
            }
            //if collecting data then pass insert data
            if (this.bufferedBoneDataQueue.Count > 0 && data.hasClubData && this.isClubCollecting)
            {
                // Skipped frames are not cached, so the next accepted frame blends from the last
                // frame that was cached.
                return;
            }

            //计算差值
            int totalIndexOffset = data.totalIndex - this.lastPNHitData.totalIndex;
            // A zero or negative offset means a repeated or out-of-order index; the frame is
            // dropped and the cache stays as it was.
            if (totalIndexOffset <= 0)
            {
                return;
            }

            SkeletonData[] curSkData = data.hitData.skeletonsData;
            SkeletonData[] lastSkData = this.lastPNHitData.hitData.skeletonsData;

            // Example: last index 10 and new index 13 give offset 3, so frames 11 and 12 are built
            // at fractions 1/3 and 2/3 between the two. An offset of 1 adds none.
            for (int i = 1; i < totalIndexOffset; i++)
            {
                PNHitData idata = new PNHitData();
#region Interpolation
                idata.totalIndex = lastPNHitData.totalIndex + i;
                idata.hitData.time = this.lastPNHitData.hitData.time + i * this.frameIntervalSeconds;
                idata.hitData.massCenter = this.lastPNHitData.hitData.massCenter + (float)i * (data.hitData.massCenter - this.lastPNHitData.hitData.massCenter) / totalIndexOffset;
                for (int j = 0; j < data.hitData.skeletonsData.Length; j++)
                {
                    idata.hitData.skeletonsData[j] = new SkeletonData();
                    idata.flagDataNotMissed[j] = lastPNHitData.flagDataNotMissed[j] && data.flagDataNotMissed[j];
                    idata.hitData.skeletonsData[j].type = lastSkData[j].type;
                    idata.hitData.skeletonsData[j].accSpeed = lastSkData[j].accSpeed + (float)i * (curSkData[j].accSpeed - lastSkData[j].accSpeed) / totalIndexOffset;
                    idata.hitData.skeletonsData[j].angleSpeed = lastSkData[j].angleSpeed + (float)i * (curSkData[j].angleSpeed - lastSkData[j].angleSpeed) / totalIndexOffset;
                    idata.hitData.skeletonsData[j].position = lastSkData[j].position + (float)i * (curSkData[j].position - lastSkData[j].position) / totalIndexOffset;
                    idata.hitData.skeletonsData[j].speed = lastSkData[j].speed + (float)i * (curSkData[j].speed - lastSkData[j].speed) / totalIndexOffset;
                    // Rotations are turned into quaternions, slerped at the same fraction and
                    // turned back, rather than blended angle by angle.
                    idata.hitData.skeletonsData[j].rotation = QuaternionHelper.Quaternion2Euler(UnityEngine.Quaternion.Slerp(UnityEngine.Quaternion.Euler(lastSkData[j].rotation), UnityEngine.Quaternion.Euler(curSkData[j].rotation), i * 1f / totalIndexOffset));
                }
#endregion Interpolation
                this.allDataList.Enqueue(idata);
            }

            // Updated only after the fill loop, because the loop reads the old cached values as
            // its starting point.
            CachePNHitData(data);
            this.allDataList.Enqueue(data);
        }
    }

    /// <summary>
    /// Searches from the newest frame backwards and returns the last node with that combined index,
    /// or null when none matches or the queue is empty.
    /// </summary>
    private LinkedListNode<PNHitData> FindPNHitDataNode(int totalIndex)
    {
        lock (this)
        {
            if (Count == 0)
            {
                return null;
            }
            LinkedListNode<PNHitData> ret = null;
            for (LinkedListNode<PNHitData> curNode = this.allDataList.Last(); curNode != null; curNode = curNode.Previous)
            {
                if (curNode.Value.totalIndex == totalIndex)
                {
                    ret = curNode;
                    break;
                }
            }
            return ret;
        }
    }

    /// <summary>
    /// Appends in arrival order without sorting, and the merge expects ascending indices. A stored
    /// trigger whose index is now below the first buffered sample's index is discarded.
    /// </summary>
    public void EnqueueBufferedClubData(PNBufferedBoneData data)
    {
        lock (this)
        {
            if (this.isClubCollecting)
            {
                this.bufferedBoneDataQueue.Add(data);
                if (this.triggeredBoneData != null && this.bufferedBoneDataQueue.First().totalIndex > this.triggeredBoneData.totalIndex)
                {
                    this.triggeredBoneData = null;
                }
            }
        }
    }

    /// <summary>
    /// Merges buffered club samples into the frame queue. It inserts the trigger in index order,
    /// corrects a dirty trigger, marks the triggered frame, and fills index gaps between samples.
    /// It then trims frames after the last sample and copies samples backwards onto frames one to
    /// one. With no trigger, the whole queue is cleared; with no buffered samples, only the full
    /// flag is reset.
    /// </summary>
    public void CleanBufferedClubDataQueue()
    {
        lock (this)
        {
            //无触球数据
            if (this.triggeredBoneData == null)
            {
                this.Clear();
                this.hasFullBufferedData = false;
                return;
            }

            //以触球数据为标准，计算备选数据index
            if (this.bufferedBoneDataQueue.Count <= 0)
            {
                this.hasFullBufferedData = false;
                return;
            }

            PNBufferedBoneData sourceBufferedBoneData,
                                curBufferedBoneData;


            int insertPosition = -1;
            // Finds the first position whose index is not below the trigger's. For example,
            // indices 20, 21, 23 with trigger 22 give position 2, and a trigger above all of them
            // gives Count, which appends. An equal index puts the trigger before the existing
            // sample, keeping both.
            for (int pos = 0; pos < this.bufferedBoneDataQueue.Count; pos++)
            {
                curBufferedBoneData = this.bufferedBoneDataQueue[pos];
                if (this.triggeredBoneData.totalIndex > curBufferedBoneData.totalIndex)
                {
                    insertPosition = pos + 1;
                }
                else
                {
                    insertPosition = pos;
                    break;
                }
            }
            if (insertPosition != -1)
            {
                this.bufferedBoneDataQueue.Insert(insertPosition, this.triggeredBoneData);
            }
            else
            {
                this.Clear();
                this.hasFullBufferedData = false;
                return;
            }

            //Triggered Club data index is packageIndex
            if (this.triggeredBoneData.isDirty)
            {
                // Dirty trigger: a sample exactly one index before it is removed, and the trigger
                // and each later sample shift down one index. For example, 20, 21, T22, 23 becomes
                // 20, T21, 22. Clearing isDirty stops a repeated call from shifting again.
                curBufferedBoneData = insertPosition > 0 ? this.bufferedBoneDataQueue[insertPosition - 1] : null;
                if (curBufferedBoneData != null && curBufferedBoneData.totalIndex == this.triggeredBoneData.totalIndex - 1)
                {
                    this.bufferedBoneDataQueue.RemoveAt(insertPosition - 1);
                    insertPosition--;
                }

                for (int i = insertPosition; i < this.bufferedBoneDataQueue.Count; i++)
                {
                    this.bufferedBoneDataQueue[i].totalIndex--;
                }
                this.triggeredBoneData.isDirty = false;
            }

            LinkedListNode<PNHitData> triggeredNode = null;
            //find and set triggered node[triggeredNode] from total data list
			triggeredNode = FindPNHitDataNode(this.triggeredBoneData.totalIndex);
			// The frame at the trigger's possibly shifted index gets the trigger and impact flags.
			// When no frame has that index, triggeredNode stays null, and the back-copy below
			// marks no frame as triggered.
			if (triggeredNode != null)
			{
				triggeredNode.Value.isImpactData = this.triggeredBoneData.isImpact;
				triggeredNode.Value.isTriggeredData = true;
				triggeredNode.Value.isBufferedData = true;
				UnityEngine.Debug.LogError("hitdata queue, triggereed data, impact:" + triggeredNode.Value.isImpactData +
												", frameIndex:" + triggeredNode.Value.hitData.frameIndex +
												",frameOffset:" + triggeredNode.Value.hitData.offsetIndex);
			}

            //开始处理插值，for循环从大至小
            for (int realIndex = this.bufferedBoneDataQueue.Count - 1; realIndex >= 1; realIndex--)
            {
                // Walks pairs from the end, so an insert at realIndex only moves entries already
                // handled. Within a gap, i runs downward and each insert at the same spot pushes
                // the previous one right. For example, 30 and 33 insert 32 and then 31, ending as
                // 30, 31, 32, 33.
                sourceBufferedBoneData = this.bufferedBoneDataQueue[realIndex - 1];
                curBufferedBoneData = this.bufferedBoneDataQueue[realIndex];

                int totalIndexOffset = curBufferedBoneData.totalIndex - sourceBufferedBoneData.totalIndex;
                if (totalIndexOffset > 1)
                {
                    for (int i = totalIndexOffset - 1; i >= 1; i--)
                    {
                        PNBufferedBoneData idata = new PNBufferedBoneData(sourceBufferedBoneData.totalIndex + i, //frameIndex 
                                                                            sourceBufferedBoneData.boneType, sourceBufferedBoneData.boneId);
                        // boneLength is taken from the earlier sample rather than blended.
                        idata.boneLength = sourceBufferedBoneData.boneLength;
                        idata.bonePosition = sourceBufferedBoneData.bonePosition + (float)i * (curBufferedBoneData.bonePosition - sourceBufferedBoneData.bonePosition) / totalIndexOffset;
                        idata.boneRotation = QuaternionHelper.Quaternion2Euler(UnityEngine.Quaternion.Slerp(UnityEngine.Quaternion.Euler(sourceBufferedBoneData.boneRotation),
                                                                                                                UnityEngine.Quaternion.Euler(curBufferedBoneData.boneRotation), i * 1f / totalIndexOffset));
                        idata.sensorAccSpeed = sourceBufferedBoneData.sensorAccSpeed + (float)i * (curBufferedBoneData.sensorAccSpeed - sourceBufferedBoneData.sensorAccSpeed) / totalIndexOffset;
                        idata.sensorAngSpeed = sourceBufferedBoneData.sensorAngSpeed + (float)i * (curBufferedBoneData.sensorAngSpeed - sourceBufferedBoneData.sensorAngSpeed) / totalIndexOffset;
                        idata.sensorPosition = sourceBufferedBoneData.sensorPosition + (float)i * (curBufferedBoneData.sensorPosition - sourceBufferedBoneData.sensorPosition) / totalIndexOffset;
                        // sensorQuaternion is slerped directly, while boneRotation goes through
                        // Euler conversion like the frame rotations.
                        idata.sensorQuaternion = UnityEngine.Quaternion.Slerp(sourceBufferedBoneData.sensorQuaternion, curBufferedBoneData.sensorQuaternion, i * 1f / totalIndexOffset);
                        idata.sensorSpeed = sourceBufferedBoneData.sensorSpeed + (float)i * (curBufferedBoneData.sensorSpeed - sourceBufferedBoneData.sensorSpeed) / totalIndexOffset;
                        
                        this.bufferedBoneDataQueue.Insert(realIndex, idata);
                    }
                }
            }

            //合最后缓冲帧
            int lastIndex = this.bufferedBoneDataQueue.Count-1;
            // The newest sample decides where the frame queue ends: its frame is marked as last
            // buffered and passed to RemoveNodeAfter. If no frame has its index, nothing is marked
            // here and the back-copy loop below does not run.
            curBufferedBoneData = this.bufferedBoneDataQueue[lastIndex];
			var lastITriggeredNode = FindPNHitDataNode(curBufferedBoneData.totalIndex);
			if (lastITriggeredNode != null)
			{
				lastITriggeredNode.Value.isLastBufferedData = true;
				this.allDataList.RemoveNodeAfter(lastITriggeredNode);
			}

            // Walks frames and samples backwards in step and pairs them by position, not by index,
            // until either runs out. Filling gaps first is what makes consecutive samples line up
            // with consecutive frames. Only the club slot is overwritten and marked present.
            for(; lastITriggeredNode != null && lastIndex >= 0;
                    lastITriggeredNode = lastITriggeredNode.Previous, lastIndex--)
            {
                var data = lastITriggeredNode.Value;
                curBufferedBoneData = this.bufferedBoneDataQueue[lastIndex];

                data.isBufferedData = true;
                data.isTriggeredData = lastITriggeredNode == triggeredNode;
                data.isImpactData = data.isTriggeredData ? triggeredBoneData.isImpact : false;
                SkeletonData skData = data.hitData.skeletonsData[(int)SkeletonType.Club];
                skData.position = curBufferedBoneData.bonePosition;
                skData.rotation = curBufferedBoneData.boneRotation;
                skData.accSpeed = curBufferedBoneData.sensorAccSpeed;
                skData.angleSpeed = curBufferedBoneData.sensorAngSpeed;
                // Speed comes from boneEndSpeed, while the other club fields map to the same-named
                // sample fields.
                skData.speed = curBufferedBoneData.boneEndSpeed;
                data.flagDataNotMissed[(int)SkeletonType.Club] = true;
            }

            // Marks whatever frame is now newest; this also runs when the trim step found no
            // matching frame.
            if (this.allDataList.Last() != null)
            {
                this.allDataList.Last().Value.isLastBufferedData = true;
            }
            // Set even when the back-copy paired no frames.
            this.hasFullBufferedData = true;
        }
    }

    /// <summary>
    /// Stored only while collecting, and only when nothing is buffered yet or its index is above
    /// the first buffered sample's index. A later accepted call replaces an earlier trigger.
    /// </summary>
    public void EnqueueTiggeredClubData(PNTriggeredBoneData data)
    {
        lock (this)
        {
            if (this.isClubCollecting)
            {
                if(this.bufferedBoneDataQueue.Count == 0 ||
                   (this.bufferedBoneDataQueue.Count > 0 && this.bufferedBoneDataQueue.First().totalIndex < data.totalIndex))
                {
                    this.triggeredBoneData = data;
                }
            }
        }
    }

    /// <summary>
    /// Writes src's fields one by one into the single reused cache object rather than storing src
    /// itself. The loop length follows the cache's own skeleton array.
    /// </summary>
    private void CachePNHitData(PNHitData src)
    {
        if (this.lastPNHitData == null)
        {
            this.lastPNHitData = new PNHitData();
        }
        this.lastPNHitData.totalIndex = src.totalIndex;
        this.lastPNHitData.hitData.massCenter = src.hitData.massCenter;
        this.lastPNHitData.hitData.time = src.hitData.time;
        for (int i = 0; i < this.lastPNHitData.hitData.skeletonsData.Length; i++)
        {
            this.lastPNHitData.flagDataNotMissed[i] = src.flagDataNotMissed[i];
            this.lastPNHitData.hitData.skeletonsData[i].accSpeed = src.hitData.skeletonsData[i].accSpeed;
            this.lastPNHitData.hitData.skeletonsData[i].angleSpeed = src.hitData.skeletonsData[i].angleSpeed;
            this.lastPNHitData.hitData.skeletonsData[i].position = src.hitData.skeletonsData[i].position;
            this.lastPNHitData.hitData.skeletonsData[i].rotation = src.hitData.skeletonsData[i].rotation;
            this.lastPNHitData.hitData.skeletonsData[i].speed = src.hitData.skeletonsData[i].speed;
            this.lastPNHitData.hitData.skeletonsData[i].type = src.hitData.skeletonsData[i].type;
        }
    }

    /// <summary>
    /// True while a trigger is held. It is dropped when collection stops, when Clear runs, or when
    /// the first buffered sample's index rises above it.
    /// </summary>
    public bool hasValidTriggeredData()
    {
        return this.triggeredBoneData != null;
    }
}
