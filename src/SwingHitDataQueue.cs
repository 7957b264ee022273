/*
 * Collects a stream of per-frame sensor samples into a linked queue, marks the frames where a
 * swing starts, hits and ends, and turns the marked span into a cleaned, gap-filled list of
 * HitData for body modelling. Callers feed frames one at a time through EnqueueHitData, which
 * advances a small state machine (None, Idle, ClubVertical, End) whose reached states are kept as
 * node references in peakDatas; getLastHitState reads the furthest state reached. Once
 * hasFullSwingData reports End, CleanData trims the queue around those nodes, interpolates missing
 * bone samples, and fills hitDataList and peakPositions for getAllDatas and getPeakPositions.
 * Clear resets markers and outputs between swings. The static members are separate helpers: they
 * bend the arm bone chains so both hands meet the club, and average the relative rotation between
 * two bones over a clip.
 */
using zalroVex.Data;
using System;
using System.Collections.Generic;
using UnityEngine;
using Com.Torvafen.Utils;
using Client.Utils;

/// <summary>
/// Static readonly fields are shared tuning values; per-swing state lives in the instance fields,
/// so one instance tracks the frames of one swing at a time.
/// </summary>
[System.Serializable]
public class SwingHitDataQueue
{
    /// <summary>
    /// Sample rate assumed for every stored frame; it sets frameCountPerSecond, so each frame spans
    /// 1/480 s (about 2.08 ms) in getTotalTime and in the time stamps CleanData writes.
    /// </summary>
    public static readonly int FRAME_COUNT_PER_SECOND = 480;
    /// <summary>
    /// Timeout length in seconds; hasTimeoutSwingData multiplies it by the frame rate, giving 200 *
    /// 480 = 96000 frames before a swing that never reaches End counts as timed out.
    /// </summary>
    public static readonly int FRAME_SECOND_MAX_SECONDS = 200;

    /// <summary>
    /// Tolerance in degrees passed to the direction test in getP2Data.
    /// </summary>
    public static readonly float HORIZONTAL_ANGLE_THRESHOLD = 30f;//水平方向向前挥杆的角度偏差值  
    public static readonly float LAND_ON_Y_THRESHOLD = 0.1f; //感应器落地时的Y值，用于识别感应是否落地。

    /// <summary>
    /// getP1Data needs at least this many counted static frames before a moving frame can become
    /// the start; see EnqueueHitData for why, while no start has been found, only alternate frames
    /// are counted.
    /// </summary>
    public static readonly int START_FRAME_COUNT_THRESHOLD = 20;//识别P1状态时，连续识别到P1的帧数持续大于这个值才能改变到P1状态  

    public static readonly float START_ANGLE_THRESHOLD = 40f; //上杆挥动的角度范围


    /// <summary>
    /// Degrees per radian; dividing a degree value by it gives radians, as the speed thresholds
    /// below and in getP1Data and CleanData do.
    /// </summary>
    private static readonly float ratioOfPie = 57.2957f;
    /// <summary>
    /// 50 degrees expressed in radians, 50 / 57.2957 ≈ 0.873, the club angular-speed level handed
    /// to isClubStatic in getP10Data.
    /// </summary>
    public static readonly float END_SWING_ANGLE_SPEED_THRESHOLD = 50f / ratioOfPie;
    /// <summary>
    /// Degrees; getP4Data reports the top of the backswing once the club has turned back by more
    /// than this, i.e. an angle below -10.
    /// </summary>
    public static readonly float END_SWING_ANGLE_THRESHOLD = 10f;


    /// <summary>
    /// 默认球杆长度
    /// </summary>
    public static readonly float DEFAULT_CLUB_LENGTH = 0.95f;

    /// <summary>
    /// Frames allowed after the impact node: both CleanData and getP10Data cut the swing once the
    /// count exceeds 250, which at 480 frames per second is just over half a second.
    /// </summary>
    public const int MAX_FRAME_COUNT_AFTER_IMPACT = 250; 

    // 击球后的数据缓存箱  
    public const int AFTER_IMPACT_FRAME_COUNT_THRESHOLD = 250;
    
    /// <summary>
    /// Cleaned result of CleanData; getAllDatas hands out this same list, so a later Clear or
    /// CleanData changes what callers already hold.
    /// </summary>
    private List<HitData> hitDataList = new List<HitData>();
    private int frameCountPerSecond;

    /// <summary>
    /// Raw frames of the current swing. Peak states are stored as references to its nodes, so those
    /// references only stay meaningful while the nodes are still in this queue.
    /// </summary>
    private LinkedQueue<PNHitData> swingDataQueue; // 当前挥杆数据的队列
    /// <summary>
    /// Number of static-club frames counted by getP1Data since the last moving frame; Clear does
    /// not reset it.
    /// </summary>
    private int duplicateP1FrameCount;
    /// <summary>
    /// Node recorded for each reached state; addHitState keeps at most one node per state and drops
    /// all others when Idle is set.
    /// </summary>
    private Dictionary<HitState, LinkedListNode<PNHitData>> peakDatas; //key是HitState中用于描述峰值的位置的状态值
    /// <summary>
    /// Index of each marked state inside hitDataList, filled only at the end of a CleanData that
    /// gets through all its checks.
    /// </summary>
    private Dictionary<HitState, int> peakPositions;
    /// <summary>
    /// Last frame seen as static by getP1Data; only whether it is null is tested.
    /// </summary>
    private LinkedListNode<PNHitData> maybeP1Node;
    /// <summary>
    /// Reference frame for getP4Data, holding the highest backswing point found so far; reset to
    /// null by Clear.
    /// </summary>
    private LinkedListNode<PNHitData> maybeP4Data;

    /// <summary>
    /// Frames counted after impact, advanced by getP10Data and reused as the loop counter in
    /// CleanData.
    /// </summary>
    private int afterP7FrameCount; //击球后已计数的帧数 

    public int Count { get { return swingDataQueue.Count; } }

    /// <summary>
    /// Selects the forward direction in getP2Data and the calcReverse flag in getP2Data and
    /// getP4Data.
    /// </summary>
    private bool isRightHand = true;
    public bool IsRightHand { get { return isRightHand; } set { isRightHand = value; } }


    /// <summary>
    /// Starts with no states marked and an empty queue; hitDataList is created by its field
    /// initializer.
    /// </summary>
    public SwingHitDataQueue()
    {
        this.frameCountPerSecond = FRAME_COUNT_PER_SECOND;
        this.duplicateP1FrameCount = 0;
        this.afterP7FrameCount = 0;
        this.swingDataQueue = new LinkedQueue<PNHitData>();
        this.peakDatas = new Dictionary<HitState, LinkedListNode<PNHitData>>();
        this.peakPositions = new Dictionary<HitState, int>();
    }

    /// <summary>
    /// Checks states from the latest phase back to the earliest and returns the first one recorded,
    /// so once End exists it wins even though Idle is still stored; None means no start has been
    /// found.
    /// </summary>
    public HitState getLastHitState()
    {
        //优先查找下杆开始之后的状态
        HitState state = HitState.End;
        if (GetHitStateData(state) != null) return state;

        state = HitState.ClubHeightEndMax;
        if (GetHitStateData(state) != null) return state;

        state = HitState.ClubVertical;
        if (GetHitStateData(state) != null) return state;

        state = HitState.Idle;
        if (GetHitStateData(state) != null) return state;

        return HitState.None;
    }

    /// <summary>
    /// Marking Idle discards every other recorded state, so a new start restarts detection of
    /// impact and end; any other state simply keeps the newest node given for it.
    /// </summary>
    public void addHitState(HitState state, LinkedListNode<PNHitData> node)
    {
        if (state == HitState.Idle)
        {
            this.peakDatas.Clear();
            this.peakDatas.Add(state, node);
        }
        else if (!this.peakDatas.ContainsKey(state))
        {
            this.peakDatas.Add(state, node);
        }
        else if (this.peakDatas[state] != node)
        {
            this.peakDatas.Remove(state);
            this.peakDatas.Add(state, node);
        }

    }

    ///<summary>
    ///是否已经获取了完整的挥杆数据（满足待处理数据的条件）
    ///</summary>
    public bool hasFullSwingData()
    {
        // True only after End has been recorded, which EnqueueHitData does when the last buffered
        // frame arrives after impact, or CleanData does while trimming.
        HitState lastHitState = getLastHitState();
        return lastHitState == HitState.End;
    }

    ///<summary>
    ///是否已经获取了完整的挥杆数据（满足待处理数据的条件）
    ///<para>有时候带感应器的硅胶手柄很软，使得识别启动之前和结束之后的数据算法识别不全，
    ///比如，启动之前，使用者的手会反复的活动最后停止，这段活动无法作过滤，因为识别启动之后，
    ///结束之前，使用者的手会反复的活动最后停止，这段活动无法作过滤，只能把所有不能识别正常的
    ///挥杆做超时识别。</para>
    ///</summary>
    public bool hasTimeoutSwingData()
    {
        // Counts raw queued frames, strictly more than 96000 at the default rate; only the queue
        // length matters, not the detected state.
        return this.Count > FRAME_SECOND_MAX_SECONDS * this.frameCountPerSecond;
    }

    ///<summary>
    ///获取被清洗后的人体建模数据。
    ///<para>虽然人体建模数据正常的话需要从P1开始到P7结束，但是存在下面特殊情况，所以在清洗时限制需要清洗的字段。</para>
    ///<para>    1、当感应器数据直接以ClubLifting开始，没有识别到P1，则清洗数据以第一条数据为开始；</para>
    ///<para>    2、当感应器数据部分丢失时，数据不能以感应器丢失的为准，把有效数据以平均数值的方式填补丢失的数据。</para>
    ///<para>当人体建模的线程在处理人体建模数据时，感应器不应该再发送数据给解算线程，所以应该认为此时的数据已经是完整有效的。</para>
    ///<para>人体建模过程中，要累加数据和提取预备动作数据都要注意限制每根骨头的数据，要考虑部分丢失的数据。</para>
    ///</summary>
    public List<HitData> getAllDatas()
    {
        // Empty until CleanData completes; CleanData and Clear both empty it again.
        return hitDataList;
    }

    public Dictionary<HitState, int> getPeakPositions()
    {
        return peakPositions;
    }

    /// <summary>
    /// Drops frames, markers, results and maybeP4Data; duplicateP1FrameCount, maybeP1Node and
    /// afterP7FrameCount keep their values, so a running count of static frames survives the reset
    /// EnqueueHitData performs on an empty queue.
    /// </summary>
    public void Clear()
    {
        this.swingDataQueue.Clear();
        this.peakDatas.Clear();
        this.peakPositions.Clear();
        this.hitDataList.Clear();

        this.maybeP4Data = null;
    }

    /// <summary>
    /// Needs Idle and ClubVertical to be marked, otherwise the whole swing is dropped. It re-picks
    /// the start frame, fixes the end frame, trims the queue to a lead-in before the start through
    /// the end, fills per-bone gaps, and copies the frames into hitDataList with time stamps and
    /// marker indices. Fewer than 10 frames left after trimming also drops everything.
    /// </summary>
    public void CleanData()
    {
        Debug.Log("提取有效数据");

        //1、获取P1峰值到P10峰值的数据，包括起始峰值和结束峰值。
        LinkedListNode<PNHitData> node, nodeecent, nodeBudge;
        // P1Node is a local copy; the search below may move it, but the Idle entry in peakDatas
        // keeps the detected node.
        LinkedListNode<PNHitData> P1Node = GetHitStateData(HitState.Idle);
        LinkedListNode<PNHitData> P7Node = GetHitStateData(HitState.ClubVertical);
        if (P7Node == null || P1Node == null)
        {
            Clear();
            return;
        }

        //预备动作从棒头的速度最大的位置前移一段距离，但速度如果有明显增加的话，判为开始上杆
        nodeecent = P7Node;
        node= nodeecent.Previous;
        nodeBudge = null;
        float lastPitch = 0; 
        float currentPitch=0;
        while(node!=null)
        {
            // Rule 1: the first frame met going backward in which the club counts as static and
            // vertical and its angular speed is below the start threshold (converted from degrees
            // to radians). If no frame qualifies, nodeBudge stays null and the detected start is
            // kept.
            if(Base.It.ConfigData.SwingHitDataQueue_CleanData_Type==1)
            {
                //速度上变化 不大或 明显增加
                if (
                HitDataCalculate.isClubStaticVertical(node.Value.hitData, Base.It.ConfigData.startAreaAngleThreshold, Base.It.ConfigData.startAngleSpeedThreshold / ratioOfPie)
                && node.Value.hitData.skeletonsData[(int)SkeletonType.Club].angleSpeed.magnitude < Base.It.ConfigData.startAngleSpeedThreshold / ratioOfPie
                )
                {
                    nodeBudge = node;
                    break;
                }
            }
            else if(Base.It.ConfigData.SwingHitDataQueue_CleanData_Type == 2)
            {
                // Rule 2: scans every earlier frame and keeps the one with the smallest club
                // angular speed; with the strict comparison a tie keeps the frame closer to
                // impact.
                if (nodeBudge == null)
                {
                    nodeBudge = node;
                }
                //求 棒头的速度的最小值
                else if (node.Value.hitData.skeletonsData[(int)SkeletonType.Club].angleSpeed.magnitude < nodeBudge.Value.hitData.skeletonsData[(int)SkeletonType.Club].angleSpeed.magnitude)
                {
                    nodeBudge = node;
                }
            }
            else
            {
                // Other rule values: keeps the frame whose club down-axis is furthest in angle
                // from its direction at impact, and stops once a frame falls back by at least
                // SwingHitDataQueue_CleanData_AngleGate degrees from that best angle. Example with
                // gate 30: best 120°, a frame at 95° continues the search, one at 89° ends it.
                if (nodeBudge == null)
                {
                    nodeBudge = node;
                }
                // lastPitch is the angle for the frame being examined and currentPitch the angle
                // for the best frame so far; on the first pass both refer to the same frame.
                lastPitch =Vector3.Angle( Quaternion.Euler(node.Value.hitData.skeletonsData[(int)SkeletonType.Club].rotation) * Vector3.down,
                    Quaternion.Euler(nodeecent.Value.hitData.skeletonsData[(int)SkeletonType.Club].rotation) * Vector3.down);

                currentPitch = Vector3.Angle( Quaternion.Euler(nodeBudge.Value.hitData.skeletonsData[(int)SkeletonType.Club].rotation) * Vector3.down,
                    Quaternion.Euler(nodeecent.Value.hitData.skeletonsData[(int)SkeletonType.Club].rotation) * Vector3.down);


                //求 相对于参考点 pitch差值为最大
                if (lastPitch > currentPitch)
                {
                    nodeBudge = node;
                }
                //如果差值超过 预置量 则认为当前已经远离的位置太多
                else if(currentPitch-lastPitch>=Base.It.ConfigData.SwingHitDataQueue_CleanData_AngleGate)
                {
                    break;
                }
            }

            node = node.Previous;
        }
        // Whichever rule found a frame replaces the start, which can lie before or after the
        // detected Idle frame.
        if(nodeBudge != null)
        {
            P1Node = nodeBudge;
        }

        //当上杆的下降高度达到最低时判为下杆开始（P4后两倍的下杆高度时）
        LinkedListNode<PNHitData> HeightEndMaxNode = GetHitStateData(HitState.ClubHeightEndMax);
        //棒头速度为0的位置为 下杆结束
        LinkedListNode<PNHitData> EndNode = GetHitStateData(HitState.End);
        // If either end marker is missing, the last queued frame becomes End and the one before it
        // ClubHeightEndMax.
        if (HeightEndMaxNode == null || EndNode == null)
        {
            EndNode = swingDataQueue.Last();
            HeightEndMaxNode = EndNode.Previous;
            addHitState(HitState.ClubHeightEndMax, HeightEndMaxNode);
            addHitState(HitState.End, EndNode);
        }
        //击球后继续 按照现有节奏 向前持续  MAX_FRAME_COUNT_AFTER_IMPACT=250
        node = P7Node;
        // Walks forward from impact; if a node 251 steps after impact exists, it becomes End and
        // its predecessor ClubHeightEndMax, overriding any end chosen before. Shorter tails keep
        // the end chosen above.
        afterP7FrameCount = 0;
        while (node != null)
        {
            // The count equals the number of steps taken from impact, so the test first passes on
            // the 251st node after it.
            if (afterP7FrameCount > MAX_FRAME_COUNT_AFTER_IMPACT)
            {
                HeightEndMaxNode = node.Previous;
                EndNode = node;
                addHitState(HitState.ClubHeightEndMax, HeightEndMaxNode);
                addHitState(HitState.End, EndNode);
                break;
            }
            afterP7FrameCount++;
            node = node.Next;

        }

        //去掉P10峰值后的所有数据
        swingDataQueue.RemoveNodeAfter(EndNode);

        //去掉P1峰值以前的所有数据
        LinkedListNode<PNHitData> nodeCleanStart = P1Node;
        // Frames after EndNode are already removed. This walk sets nodeCleanStart to
        // SwingHitDataQueue_PrepositiveLength - 1 frames before the start, stopping at the queue
        // head; with a length of 5 the four frames before the start are kept as lead-in, with 0 or
        // 1 only the start itself.
        nodeBudge = P1Node;
        for (int i = 0; i < Base.It.ConfigData.SwingHitDataQueue_PrepositiveLength; i++)
        {
            if (nodeBudge != null)
            {
                nodeCleanStart = nodeBudge;
                nodeBudge = nodeBudge.Previous;
            }
            else
            {
                break;
            }
        }
       
            // Everything before the lead-in is dropped, so the queue now runs from nodeCleanStart
            // to EndNode.
            swingDataQueue.RemoveNodeBefore(nodeCleanStart);


            //要估计一下丢包的数据是否太多，如果丢包的数据太多，有时间太短，则认为数据不可用
            if (swingDataQueue.Count < 10)
            {
                // Under 10 frames left counts as too short or too broken to use; the swing is
                // discarded and outputs stay empty.
                Clear();
                return;
            }

            //根据丢包信息对数据进行合理插值
            int skeletonCount = (int)SkeletonType.Club + 1;
            // Gap filling covers bone indices 0 through SkeletonType.Club. For each bone,
            // lossFrameBlockStartNode remembers the last frame whose flagDataNotMissed entry is
            // true; when the next such frame arrives, the totalIndex difference is the gap. For a
            // gap above 1 the following gap - 1 nodes get linear blends of accSpeed, angleSpeed,
            // position and speed and a slerped rotation. Example: good frames at totalIndex 10 and
            // 14 give weights 1/4, 2/4 and 3/4 to the three nodes after the first.
            int lossFrameBlockCount = 0;
            // Entries stay null until a bone's first good frame, so missing frames at the very
            // start of the span, and any after a bone's last good frame, are left unfilled.
            LinkedListNode<PNHitData>[] lossFrameBlockStartNode = new LinkedListNode<PNHitData>[skeletonCount];

            SkeletonData[] ringData, transData;//遍历node的list结构，与迭代node的数据对象
            bool[] lossFlagList = new bool[skeletonCount];
            node = swingDataQueue.First(); //从第一个开始

            while (node != null)
            {
                ringData = node.Value.hitData.skeletonsData; // 获取骨骼的数组
                // A true entry means that bone's data for this frame is present.
                lossFlagList = node.Value.flagDataNotMissed; // 指定帧的丢包状态

                for (int m = 0; m < skeletonCount; m++)
                {
                    if (lossFlagList[m])
                    {
                        if (lossFrameBlockStartNode[m] != null)
                        {
                            nodeBudge = lossFrameBlockStartNode[m];

                            // The gap comes from totalIndex values but the fill below steps
                            // through queue nodes, so the n-th node after the earlier good frame
                            // receives weight n / gap.
                            lossFrameBlockCount = node.Value.totalIndex - nodeBudge.Value.totalIndex;

                            if (lossFrameBlockCount > 1)
                            {
                                transData = nodeBudge.Value.hitData.skeletonsData;

                                for (int n = 1; n < lossFrameBlockCount; n++)
                                {
                                    nodeBudge = nodeBudge.Next;
                                    if (nodeBudge != null)
                                    {
                                        nodeBudge.Value.hitData.skeletonsData[m].accSpeed =
                                            transData[m].accSpeed + n * (ringData[m].accSpeed - transData[m].accSpeed) / lossFrameBlockCount;

                                        nodeBudge.Value.hitData.skeletonsData[m].angleSpeed =
                                            transData[m].angleSpeed + n * (ringData[m].angleSpeed - transData[m].angleSpeed) / lossFrameBlockCount;

                                        nodeBudge.Value.hitData.skeletonsData[m].position =
                                            transData[m].position + n * (ringData[m].position - transData[m].position) / lossFrameBlockCount;

                                        nodeBudge.Value.hitData.skeletonsData[m].speed =
                                            transData[m].speed + n * (ringData[m].speed - transData[m].speed) / lossFrameBlockCount;

                                        // Rotations are stored as Euler angles, so they are
                                        // blended as quaternions with Slerp and converted back
                                        // rather than interpolated per axis.
                                        nodeBudge.Value.hitData.skeletonsData[m].rotation =
                                            QuaternionHelper.Quaternion2Euler(Quaternion.Slerp(Quaternion.Euler(transData[m].rotation),
                                            Quaternion.Euler(ringData[m].rotation), n * 1.0f / lossFrameBlockCount));

                                    }
                                }
                            }

                        }

                        // Every good frame becomes the new anchor for its bone, whether or not a
                        // gap was filled.
                        lossFrameBlockStartNode[m] = node;
                    }
                }
                node = node.Next;

            }

            //把有效数据整理复制到结果列表
            peakPositions.Clear();
            // Results are rebuilt from scratch in queue order; i1 is the output index.
            hitDataList.Clear();

            // At 480 frames per second this is about 0.00208 s, so i1 = 960 gets time 2.0 s.
            float frameTime = 1.0f / frameCountPerSecond;
            node = swingDataQueue.First();
            int i1 = 0;

            while (node != null)
            {
                HitData tempData = node.Value.hitData;
                tempData.time = i1 * frameTime;
                // Splits the index by insertFrameCount: with a count of 4, i1 = 10 gives
                // frameIndex 2 and offsetIndex 2.
                tempData.frameIndex = i1 / Base.It.ConfigData.insertFrameCount;
                tempData.offsetIndex = i1 % Base.It.ConfigData.insertFrameCount;

                hitDataList.Add(tempData);

                // Only the first matching marker is recorded for a node, in the order start,
                // impact, midpoint, end; a marker whose node is shared with an earlier marker gets
                // no position.
                if (node == P1Node) // 起始
                {
                    peakPositions.Add(HitState.Idle, i1);
                }
                else if (node == P7Node)// 击球
                {
                    peakPositions.Add(HitState.ClubVertical, i1);
                }
                else if (node == HeightEndMaxNode)//下杆中点
                {
                    peakPositions.Add(HitState.ClubHeightEndMax, i1);
                }
                else if (node == EndNode)//下杆结束
                {
                    peakPositions.Add(HitState.End, i1);
                }

                node = node.Next;

                i1++;
            }
        }

        /// <summary>
        /// 通过一段坐标和初始方向、最终方向，计算出坐标数据从起点到终点最接近的方向的坐标值，主要使用于挥杆数据的清洗角度
        /// </summary>
        private LinkedListNode<PNHitData> GetNodeCloseToDirection(LinkedListNode<PNHitData> startNode, LinkedListNode<PNHitData> endNode, AxisType axis, bool calcReverse, SkeletonType calcSkeleton,
            UnityEngine.Vector3 initDirection, UnityEngine.Vector3 calcDirection, float threshold)
        {
            // Returns null for a missing endpoint. The first loop finds the first pair of
            // consecutive frames whose club movement passes the direction test, stopping before
            // endNode; the second continues while consecutive pairs keep passing and keeps
            // whichever frame IsSkeletonCloserDirection rates closer to calcDirection. Null is
            // returned when no pair passes, and endNode itself is never tested.
            if (startNode == null || endNode == null) return null;

            LinkedListNode<PNHitData> closestNode = null;
            LinkedListNode<PNHitData> tempNode = startNode;
            LinkedListNode<PNHitData> nextNode = tempNode.Next;
            while (nextNode != endNode && nextNode != null)
            {
                if (HitDataCalculate.IsSkeletonMatchDirection(tempNode.Value.hitData, nextNode.Value.hitData, calcSkeleton, initDirection, axis, calcDirection, calcReverse, threshold))
                {
                    closestNode = tempNode;
                    break;
                }
                tempNode = tempNode.Next;
                nextNode = nextNode.Next;
            }

            if (closestNode != null)
            {
                tempNode = closestNode;
                nextNode = tempNode.Next;
                while (nextNode != null && nextNode != endNode)
                {
                    if (!HitDataCalculate.IsSkeletonMatchDirection(tempNode.Value.hitData, nextNode.Value.hitData, calcSkeleton, initDirection, axis, calcDirection, calcReverse, threshold))
                    {
                        break;
                    }
                    if (HitDataCalculate.IsSkeletonCloserDirection(nextNode.Value.hitData, closestNode.Value.hitData, calcSkeleton, initDirection, axis,calcDirection))
                    {
                        closestNode = nextNode;
                    }
                    tempNode = tempNode.Next;
                    nextNode = nextNode.Next;
                }
            }

            return closestNode;
        }


        /// <summary>
        /// 获取击球的峰值数据
        /// </summary>
        public LinkedListNode<PNHitData> GetHitStateData(HitState state)
        {
            // Null when the state has not been recorded; callers test this to see which phases
            // were reached.
            if (peakDatas.ContainsKey(state))
            {
                return peakDatas[state];
            }
            return null;

        }

        public float getTotalTime()
        {
            // Based on the raw queue length, e.g. 960 frames at 480 per second give 2 s.
            return this.Count * 1f / frameCountPerSecond;
        }

        /// <summary>
        /// 满足挥杆数据的数据就添加进去，不满足挥杆数据的就提前退出。
        /// </summary>
        /// <returns>返回添加到队列的数据的状态</returns>
        public PNHitDataEnqueueResult EnqueueHitData(PNHitData data)
        {
            //添加到队列
            if (swingDataQueue.Count == 0)
            {
                // A frame entering an empty queue resets markers and results and is stored without
                // any detection. Because the None branch below empties the queue on every frame
                // that is not a start, while waiting only every second frame reaches getP1Data,
                // and duplicateP1FrameCount carries over since Clear leaves it alone.
                Clear();
                swingDataQueue.Enqueue(data);

                return PNHitDataEnqueueResult.Normal;
            }

            LinkedListNode<PNHitData> nodeBeforeLast, lastNode;

            // State is read before the new frame is added, and nodeBeforeLast is the old tail,
            // later used as the ClubHeightEndMax marker.
            HitState lastHitState = getLastHitState();

            nodeBeforeLast = swingDataQueue.Last();

            swingDataQueue.Enqueue(data);

            lastNode = swingDataQueue.Last();

            PNHitDataEnqueueResult result = PNHitDataEnqueueResult.Normal;

            switch (lastHitState)
            {
                case HitState.None:

                    // Waiting for a start: when getP1Data accepts this frame it becomes Idle, and
                    // the queue then holds only the previous and current frames; otherwise the
                    // queue is emptied.
                    peakDatas.Clear();

                    if (getP1Data(lastNode))
                    {
                        addHitState(HitState.Idle, lastNode);
                        result = PNHitDataEnqueueResult.P1;
                    }
                    else
                    {
                        swingDataQueue.Clear();
                    }
                    break;
                case HitState.Idle:
                    // After a start, a fresh still-then-moving sequence moves Idle to this frame;
                    // getP1Data runs first, so on a frame it accepts the impact check is skipped.
                    if (getP1Data(lastNode))
                    {
                        addHitState(HitState.Idle, lastNode);
                        result = PNHitDataEnqueueResult.P1;
                    }
                    else if (getP7Data(lastNode))
                    {
                        // Impact is signalled by the isTriggeredData flag; adjustP7Node may pick a
                        // different, earlier frame as the impact marker.
                        LinkedListNode<PNHitData> p7node = adjustP7Node(lastNode);

                        addHitState(HitState.ClubVertical, p7node);

                        result = PNHitDataEnqueueResult.P7;
                    }
                    break;
                case HitState.ClubVertical://击球后的预处理
                    // After impact, the frame flagged isLastBufferedData closes the swing: it
                    // becomes End and the previous frame ClubHeightEndMax. Other frames here, and
                    // every frame once End is set, are only appended.
                    if (data.isLastBufferedData)
                    {
                        Debug.Log("data.isLastBufferedData : " + data.isLastBufferedData);
                        addHitState(HitState.ClubHeightEndMax, nodeBeforeLast);
                        addHitState(HitState.End, lastNode);
                        result = PNHitDataEnqueueResult.P10;
                    }
                    break;
                default:
                    break;
            }

            return result;
        }


        /// <summary>
        /// Counts static-vertical club frames and returns true only for the first non-static frame
        /// that follows at least START_FRAME_COUNT_THRESHOLD counted static frames; static frames
        /// always return false, and any non-static frame resets the count.
        /// </summary>
        private bool getP1Data(LinkedListNode<PNHitData> data)
        {
            //识别连续若干帧的球杆处于水平位置
            if (HitDataCalculate.isClubStaticVertical(data.Value.hitData, Base.It.ConfigData.startAreaAngleThreshold, Base.It.ConfigData.startAngleSpeedThreshold / ratioOfPie))
            {
                this.duplicateP1FrameCount++;
                this.maybeP1Node = data;
                return false;
            }
            else
            {
                if (this.duplicateP1FrameCount >= START_FRAME_COUNT_THRESHOLD && this.maybeP1Node != null)
                {
                    this.duplicateP1FrameCount = 0;
                    maybeP1Node = null;
                    return true;
                }
                else
                {
                    this.duplicateP1FrameCount = 0;
                    maybeP1Node = null;
                    return false;
                }
            }
        }

        /// <summary>
        /// True when the club's movement from data1 to data2, measured about Z from its down-axis,
        /// matches the forward direction (right for a right-hander, left otherwise) within 30
        /// degrees.
        /// </summary>
        private bool getP2Data(LinkedListNode<PNHitData> data1, LinkedListNode<PNHitData> data2)
        {
            //球杆向前移动的水平方向角度。
            if (HitDataCalculate.IsSkeletonMatchDirection(data1.Value.hitData, data2.Value.hitData, SkeletonType.Club, Vector3.down, AxisType.Z, isRightHand ? Vector3.right : Vector3.left, !isRightHand, HORIZONTAL_ANGLE_THRESHOLD))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// The first call only stores a reference frame. Later calls measure the club's turn from
        /// that reference: a positive angle means still rising and replaces the reference, below
        /// -10 degrees reports the top, and anything in between returns false without moving the
        /// reference.
        /// </summary>
        private bool getP4Data(LinkedListNode<PNHitData> data)
        {
            if (this.maybeP4Data == null)
            {
                this.maybeP4Data = data;
                return false;
            }

            bool calcReverse = !isRightHand;
            float value = HitDataCalculate.getRotationAngle(this.maybeP4Data.Value.hitData, data.Value.hitData, SkeletonType.Club, Vector3.down, AxisType.Z, calcReverse);
            // 角度值大于零，正在上升，距离一直增大。
            if (value > 0)
            {
                this.maybeP4Data = data;
                return false;
            }

            if (value < -END_SWING_ANGLE_THRESHOLD)
            {
                return true;
            }
            return false;

        }

        /// <summary>
        /// Impact is taken from the isTriggeredData flag on the incoming frame, not computed from
        /// motion.
        /// </summary>
        private bool getP7Data(LinkedListNode<PNHitData> data)
        {
            if (data.Value.isTriggeredData)
            {
                Debug.Log("触发成功！");
                return true;
            }

            return false;
        }

        /// <summary>
        /// A frame already flagged isImpactData is used as is. Otherwise the frame with the largest
        /// club angular speed in the whole queue, the earliest on ties, is flagged as triggered and
        /// buffered and returned as the impact node.
        /// </summary>
        private LinkedListNode<PNHitData> adjustP7Node(LinkedListNode<PNHitData> p7node)
        {
            if (p7node.Value.isImpactData) return p7node;

            float maxSpeed = 0;
            float speed = 0;
            LinkedListNode<PNHitData> tempNode = swingDataQueue.First();
            LinkedListNode<PNHitData> speedMaxNode = null;
            while (tempNode != null)
            {
                speed = tempNode.Value.hitData.skeletonsData[(int)SkeletonType.Club].angleSpeed.magnitude;
                if (speed > maxSpeed)
                {
                    maxSpeed = speed;
                    speedMaxNode = tempNode;
                }

                tempNode = tempNode.Next;

            }

            speedMaxNode.Value.isImpactData = false;
            speedMaxNode.Value.isTriggeredData = true;
            speedMaxNode.Value.isBufferedData = true;

            return speedMaxNode;
        }

        /// <summary>
        /// Each call advances afterP7FrameCount; it reports the end after more than 250 calls, or
        /// when isClubStatic accepts the frame against END_SWING_ANGLE_SPEED_THRESHOLD.
        /// </summary>
        private bool getP10Data(LinkedListNode<PNHitData> data)
        {

            this.afterP7FrameCount++;
            if (afterP7FrameCount > MAX_FRAME_COUNT_AFTER_IMPACT)
            {
                return true;
            }

            if (HitDataCalculate.isClubStatic(data.Value.hitData, SwingHitDataQueue.END_SWING_ANGLE_SPEED_THRESHOLD))
            {
                return true;
            }

            return false;

        }

    /// <summary>
    /// 调整人体建模的手臂数据，使两手握住球杆
    /// </summary>
    public static void adjustIKSwingData(HitData hitdata, UserInfo userInfo, Transform[] transformList, bool isMotion = true)
    {
        // When grasp_ClubeStyle is true the variables named left and lei refer to left-side bones;
        // otherwise they refer to right-side bones and the x signs of the offsets and side vectors
        // flip, so the code below treats the lei group and tou group the same way in both cases.
        SkeletonType leftShoudlerType;
        SkeletonType rightShoudlerType;
        SkeletonType leftHandType;
        SkeletonType rightHandType;
        SkeletonType leftForearmType;
        SkeletonType rightForearmType;
        SkeletonType leftArmType;
        SkeletonType rightArmType;
        Vector3 leidaRight;      //表示左肩还是右肩与x轴平行的单位向量
        Vector3 toudaRight;
        Vector3 leidaOffset;     //表示从左手相对于棒头的偏移
        Vector3 toudaOffset;

        if (userInfo.userBaseInfo.grasp_ClubeStyle)
        {
            leftShoudlerType = SkeletonType.LeftShoulder;
            rightShoudlerType = SkeletonType.RightShoulder;
            leftHandType = SkeletonType.LeftHand;
            rightHandType = SkeletonType.RightHand;
            leftForearmType = SkeletonType.LeftForeArm;
            rightForearmType = SkeletonType.RightForeArm;
            leftArmType = SkeletonType.LeftArm;
            rightArmType = SkeletonType.RightArm;

            leidaRight = Vector3.left;
            toudaRight = Vector3.right;
            leidaOffset = new Vector3(-MonoSingleton<PeopleMag>.Instance.OFFSET_CLUB_TO_LEADHAND, -MonoSingleton<PeopleMag>.Instance.OFFSET_HAND_THICKNESS, 0);
            toudaOffset = new Vector3(MonoSingleton<PeopleMag>.Instance.OFFSET_CLUB_TO_LEADHAND, -MonoSingleton<PeopleMag>.Instance.OFFSET_HAND_THICKNESS, 0);
        }
        else
        {
            leftShoudlerType = SkeletonType.RightShoulder;
            rightShoudlerType = SkeletonType.LeftShoulder;
            leftHandType = SkeletonType.RightHand;
            rightHandType = SkeletonType.LeftHand;
            leftForearmType = SkeletonType.RightForeArm;
            rightForearmType = SkeletonType.LeftForeArm;
            leftArmType = SkeletonType.RightArm;
            rightArmType = SkeletonType.LeftArm;

            leidaRight = Vector3.right;
            toudaRight = Vector3.left;
            leidaOffset = new Vector3(MonoSingleton<PeopleMag>.Instance.OFFSET_CLUB_TO_LEADHAND, -MonoSingleton<PeopleMag>.Instance.OFFSET_HAND_THICKNESS, 0);
            toudaOffset = new Vector3(-MonoSingleton<PeopleMag>.Instance.OFFSET_CLUB_TO_LEADHAND, -MonoSingleton<PeopleMag>.Instance.OFFSET_HAND_THICKNESS, 0);
        }

        // These SkeletonData objects are the ones stored in hitdata; adjustSkeletonData assigns to
        // their fields through the list, which requires a reference type, so the arm adjustments
        // land directly in hitdata.
        var leidianS = hitdata.skeletonsData[(int)leftShoudlerType];
        var toudianS = hitdata.skeletonsData[(int)rightShoudlerType];
        var leishouS = hitdata.skeletonsData[(int)leftHandType];
        var toushouS = hitdata.skeletonsData[(int)rightHandType];
        var leiqianS = hitdata.skeletonsData[(int)leftForearmType];
        var touqianS = hitdata.skeletonsData[(int)rightForearmType];
        var leibiS = hitdata.skeletonsData[(int)leftArmType];
        var toubiS = hitdata.skeletonsData[(int)rightArmType];
        var bangtouS = hitdata.skeletonsData[(int)SkeletonType.Club];

        // Rotations are captured before any adjustment, so every offset computed from leishouQ,
        // toushouQ and bangtouQ below, including the final club position, uses the incoming hand
        // rotations.
        var leidianQ = Quaternion.Euler(leidianS.rotation);
        var toudianQ = Quaternion.Euler(toudianS.rotation);
        var leishouQ = Quaternion.Euler(leishouS.rotation);
        var toushouQ = Quaternion.Euler(toushouS.rotation);
        var leiqianQ = Quaternion.Euler(leiqianS.rotation);
        var touqianQ = Quaternion.Euler(touqianS.rotation);
        var leibiQ = Quaternion.Euler(leibiS.rotation);
        var toubiQ = Quaternion.Euler(toubiS.rotation);
        var bangtouQ = Quaternion.Euler(bangtouS.rotation);

        var leidianT = transformList[(int)leftShoudlerType];
        var toudianT = transformList[(int)rightShoudlerType];
        var leishouT = transformList[(int)leftHandType];
        var toushouT = transformList[(int)rightHandType];
        var leiqianT = transformList[(int)leftForearmType];
        var touqianT = transformList[(int)rightForearmType];
        var leibiT = transformList[(int)leftArmType];
        var toubiT = transformList[(int)rightArmType];
        var bangtouT = transformList[(int)SkeletonType.Club];

        // 左臂与左前臂的角度
        float leadArmAngle = Vector3.Angle(leibiQ * leidaRight * -1, leiqianQ * leidaRight);
        // 右臂与右前臂的角度
        float trailArmAngle = Vector3.Angle(toubiQ * toudaRight * -1, touqianQ * toudaRight);
        // 左肩与左臂的角度
        float leadShoulderArmAngle = Vector3.Angle(leidianQ * leidaRight * -1, leibiQ * leidaRight);
        // 右肩与右臂的角度
        float trailShoulderArmAngle = Vector3.Angle(toudianQ * toudaRight * -1, toubiQ * toudaRight);
        // 左臂与竖直方向角度
        float leadArmUpAngle = Vector3.Angle(Vector3.up, leibiQ * leidaRight);
        // 右臂与竖直方向角度
        float trailArmUpAngle = Vector3.Angle(Vector3.up, toubiQ * toudaRight);

        // ikValue sums weighted ratios of lei-side to tou-side angles, and powValue = 1 /
        // (ikValue^RATION_POWER + 1) maps it into (0, 1] for non-negative ikValue: ikValue 1 gives
        // 0.5 whatever the power, ikValue 3 with power 1 gives 0.25. A larger ikValue therefore
        // pulls the shared grip point toward the lei hand's estimate.
        float ikValue = leadShoulderArmAngle * MonoSingleton<PeopleMag>.Instance.RATIO_IK_SHOUDLER_ARM_ANGLE / trailShoulderArmAngle
            + leadArmUpAngle * MonoSingleton<PeopleMag>.Instance.RATIO_IK_SHOULDER_UP_ANGLE / trailArmUpAngle
            + leadArmAngle * MonoSingleton<PeopleMag>.Instance.RATIO_IK_ARMS_ANGLE / trailArmAngle;
        float powValue = 1 / ((float)Math.Pow(ikValue, MonoSingleton<PeopleMag>.Instance.RATION_POWER) + 1);

        // position1 and position2 are the club points implied by each hand: hand position plus its
        // rotated grip offset, with the tou hand also shifted along the club's axis by
        // OFFSET_CLUB_TO_TRAILHAND.
        Vector3 position1 = leishouS.position + leishouQ * leidaOffset;

        Vector3 position2 = toushouS.position + toushouQ * toudaOffset - bangtouQ * Vector3.down * MonoSingleton<PeopleMag>.Instance.OFFSET_CLUB_TO_TRAILHAND;

        // target1 blends the two estimates; target2 and target3 undo each hand's offset, so both
        // hands are driven toward the same club point.
        Vector3 target1 = position1 + (position2 - position1) * powValue;

        Vector3 target2 = target1 - leishouQ * leidaOffset;

        Vector3 target3 = target1 - toushouQ * toudaOffset + bangtouQ * Vector3.down * MonoSingleton<PeopleMag>.Instance.OFFSET_CLUB_TO_TRAILHAND;

        bool flag;

        // Chain order matters: shoulder, upper arm, forearm, hand, with the hand last as the end
        // point adjustSkeletonData moves toward target2.
        List<SkeletonData> skeletonList = new List<SkeletonData>();
        skeletonList.Add(leidianS);
        skeletonList.Add(leibiS);
        skeletonList.Add(leiqianS);
        skeletonList.Add(leishouS);

        flag = adjustSkeletonData(skeletonList, target2, MonoSingleton<PeopleMag>.Instance.maxTries, MonoSingleton<PeopleMag>.Instance.maxDistance);

        // With isMotion the adjusted bones are copied to the scene transforms at the same
        // SkeletonType indices; otherwise only hitdata changes.
        if (isMotion)
        {
            leidianT.position = leidianS.position;
            leidianT.eulerAngles = leidianS.rotation;
            leibiT.position = leibiS.position;
            leibiT.eulerAngles = leibiS.rotation;
            leiqianT.position = leiqianS.position;
            leiqianT.eulerAngles = leiqianS.rotation;
            leishouT.position = leishouS.position;
            leishouT.eulerAngles = leishouS.rotation;
        }

        skeletonList.Clear();
        skeletonList.Add(toudianS);
        skeletonList.Add(toubiS);
        skeletonList.Add(touqianS);
        skeletonList.Add(toushouS);

        flag = adjustSkeletonData(skeletonList, target3, MonoSingleton<PeopleMag>.Instance.maxTries, MonoSingleton<PeopleMag>.Instance.maxDistance);

        if (isMotion)
        {
            toudianT.position = toudianS.position;
            toudianT.eulerAngles = toudianS.rotation;
            toubiT.position = toubiS.position;
            toubiT.eulerAngles = toubiS.rotation;
            touqianT.position = touqianS.position;
            touqianT.eulerAngles = touqianS.rotation;
            toushouT.position = toushouS.position;
            toushouT.eulerAngles = toushouS.rotation;

            bangtouT.eulerAngles = bangtouS.rotation;
            // The club transform is placed at the lei hand's grip point, computed from the
            // adjusted hand position and the original hand rotation.
            bangtouT.position = leishouS.position + leishouQ * leidaOffset;
        }

        //重新对球杆的位置赋值
        bangtouS.position = leishouS.position + leishouQ * leidaOffset;
    }

    /// <summary>
    /// 根据球杆的位置调整两臂的人体建模数据
    /// </summary>
    public static void adjustIKSwingDataByClubPosition(HitData hitdata,UserInfo userInfo, Vector3 clubPosition)
    {
        // Same side mapping as adjustIKSwingData, but the target comes from a given club position
        // instead of a blend of the hands, and no transforms are written; only the arm bones in
        // hitdata are moved, the club bone is not.
        SkeletonType leftShoudlerType;
        SkeletonType rightShoudlerType;
        SkeletonType leftHandType;
        SkeletonType rightHandType;
        SkeletonType leftForearmType;
        SkeletonType rightForearmType;
        SkeletonType leftArmType;
        SkeletonType rightArmType;
        Vector3 leidaOffset;     //表示从左手相对于棒头的偏移
        Vector3 toudaOffset;


        if (userInfo.userBaseInfo.grasp_ClubeStyle)
        {
            leftShoudlerType = SkeletonType.LeftShoulder;
            rightShoudlerType = SkeletonType.RightShoulder;
            leftHandType = SkeletonType.LeftHand;
            rightHandType = SkeletonType.RightHand;
            leftForearmType = SkeletonType.LeftForeArm;
            rightForearmType = SkeletonType.RightForeArm;
            leftArmType = SkeletonType.LeftArm;
            rightArmType = SkeletonType.RightArm;

            leidaOffset = new Vector3(-MonoSingleton<PeopleMag>.Instance.OFFSET_CLUB_TO_LEADHAND, -MonoSingleton<PeopleMag>.Instance.OFFSET_HAND_THICKNESS, 0);
            toudaOffset = new Vector3(MonoSingleton<PeopleMag>.Instance.OFFSET_CLUB_TO_LEADHAND, -MonoSingleton<PeopleMag>.Instance.OFFSET_HAND_THICKNESS, 0);
        }
        else
        {
            leftShoudlerType = SkeletonType.RightShoulder;
            rightShoudlerType = SkeletonType.LeftShoulder;
            leftHandType = SkeletonType.RightHand;
            rightHandType = SkeletonType.LeftHand;
            leftForearmType = SkeletonType.RightForeArm;
            rightForearmType = SkeletonType.LeftForeArm;
            leftArmType = SkeletonType.RightArm;
            rightArmType = SkeletonType.LeftArm;

            leidaOffset = new Vector3(MonoSingleton<PeopleMag>.Instance.OFFSET_CLUB_TO_LEADHAND, -MonoSingleton<PeopleMag>.Instance.OFFSET_HAND_THICKNESS, 0);
            toudaOffset = new Vector3(-MonoSingleton<PeopleMag>.Instance.OFFSET_CLUB_TO_LEADHAND, -MonoSingleton<PeopleMag>.Instance.OFFSET_HAND_THICKNESS, 0);
        }

      var  leidianS = hitdata.skeletonsData[(int)leftShoudlerType];
     var   toudianS = hitdata.skeletonsData[(int)rightShoudlerType];
     var   leishouS = hitdata.skeletonsData[(int)leftHandType];
     var   toushouS = hitdata.skeletonsData[(int)rightHandType];
     var   leiqianS = hitdata.skeletonsData[(int)leftForearmType];
     var   touqianS = hitdata.skeletonsData[(int)rightForearmType];
     var   leibiS = hitdata.skeletonsData[(int)leftArmType];
     var   toubiS = hitdata.skeletonsData[(int)rightArmType];
     var   bangtouS = hitdata.skeletonsData[(int)SkeletonType.Club];

     var leishouQ = Quaternion.Euler(leishouS.rotation);
     var toushouQ = Quaternion.Euler(toushouS.rotation);
    var bangtouQ = Quaternion.Euler(bangtouS.rotation);


        // Each hand target is clubPosition with that hand's grip offset removed, using rotations
        // read before adjustment.
        Vector3 leishouTarget = clubPosition - leishouQ * leidaOffset;
        Vector3 toushouTarget = clubPosition - toushouQ * toudaOffset + bangtouQ * Vector3.down * MonoSingleton<PeopleMag>.Instance.OFFSET_CLUB_TO_TRAILHAND;



        bool flag;

        List<SkeletonData> skeletonList = new List<SkeletonData>();
        skeletonList.Add(leidianS);
        skeletonList.Add(leibiS);
        skeletonList.Add(leiqianS);
        skeletonList.Add(leishouS);

        flag = adjustSkeletonData(skeletonList, leishouTarget, MonoSingleton<PeopleMag>.Instance.maxTries, MonoSingleton<PeopleMag>.Instance.maxDistance);

        skeletonList.Clear();
        skeletonList.Add(toudianS);
        skeletonList.Add(toubiS);
        skeletonList.Add(touqianS);
        skeletonList.Add(toushouS);


        flag = adjustSkeletonData(skeletonList, toushouTarget, MonoSingleton<PeopleMag>.Instance.maxTries, MonoSingleton<PeopleMag>.Instance.maxDistance);
    }

    /// <summary>
    /// Adjust the skeleton list by handGoalPoint. (transfer N:render)
    /// </summary>
    /// <param name="boneList"></param>
    /// <param name="endPosition"></param>
    /// <param name="maxTries"></param>
    /// <param name="maxDistance"></param>
    /// <returns></returns>
    public static bool adjustSkeletonData(List<SkeletonData> boneList, Vector3 endPosition, int maxTries, float maxDistance)
    {
        // Cyclic adjustment: each try, if the last bone is further than maxDistance from
        // endPosition, the bone at adjustBoneIndex - 1 is turned about its own position so the
        // direction to the last bone points at the goal, carrying all later bones with it. Pivots
        // cycle 0, 1, ..., Count - 2, so the last bone is never a pivot; with four bones they go
        // 0, 1, 2, 0. Fewer than two bones returns false.
        if (boneList == null || boneList.Count < 2) return false;

        Vector3 startPosition, currentPosition, goalPosition;
        Vector3 toCurrentVector, toGoalVector;
        Quaternion adjustQuat;

        int numTries = 0;
        int adjustBoneIndex = 1;
        goalPosition = endPosition;
        currentPosition = boneList[boneList.Count - 1].position;
        do
        {
            startPosition = boneList[adjustBoneIndex - 1].position;
            // currentPosition is read before this try's rotation, so the loop test below sees the
            // distance from before the last adjustment and needs one more try to notice success.
            currentPosition = boneList[boneList.Count - 1].position;
            goalPosition = endPosition;

            if (Vector3.Distance(currentPosition, goalPosition) > maxDistance)
            {
                toCurrentVector = (currentPosition - startPosition).normalized;
                toGoalVector = (goalPosition - startPosition).normalized;
                adjustQuat = Quaternion.FromToRotation(toCurrentVector, toGoalVector);
                adjustBoneQuatAndPosition(boneList, adjustBoneIndex - 1, Vector3.zero, adjustQuat);

                adjustBoneIndex++;
                if (adjustBoneIndex > boneList.Count - 1)
                {
                    adjustBoneIndex = 1;
                }
            }
            numTries++;
        } while (numTries < maxTries && Vector3.Distance(currentPosition, goalPosition) > maxDistance);

        // Reaching maxTries counts as failure even if the last rotation happened to reach the
        // goal; stopping earlier returns true.
        if (numTries == maxTries)
        {
            return false;
        }

        return true;
    }

    /// <summary>
    /// 调整骨骼的四元数和位置 同时改变其子骨骼的四元数和位置
    /// </summary>
    /// <param name="boneList"></param>
    /// <param name="adjustBoneIndex"></param>
    /// <param name="adjustPosition"></param>
    /// <param name="adjustQuat"></param>
    public static void adjustBoneQuatAndPosition(List<SkeletonData> boneList, int adjustBoneIndex, Vector3 adjustPosition, Quaternion adjustQuat)
    {
        // Moves the chosen bone by adjustPosition and pre-multiplies its rotation by adjustQuat;
        // each later bone's offset from the bone's old position is rotated by adjustQuat and
        // re-attached at its new position, so the chain stays rigid. Earlier bones are untouched.
        // Example: with zero shift and a 90° turn about Vector3.up, a child one unit along +x ends
        // one unit along -z from the pivot.
        Vector3 startPosition = boneList[adjustBoneIndex].position;
        boneList[adjustBoneIndex].position = boneList[adjustBoneIndex].position + adjustPosition;
        boneList[adjustBoneIndex].rotation = QuaternionHelper.Quaternion2Euler(adjustQuat * Quaternion.Euler(boneList[adjustBoneIndex].rotation));

        for (int i = adjustBoneIndex + 1; i < boneList.Count; i++)
        {
            boneList[i].position = boneList[adjustBoneIndex].position + (adjustQuat * (boneList[i].position - startPosition));
            boneList[i].rotation = QuaternionHelper.Quaternion2Euler(adjustQuat * Quaternion.Euler(boneList[i].rotation));
        }
    }

    /// <summary>
    /// For every frame where the two bones' directions are between 20 and 160 degrees apart, takes
    /// the rotation from bone1 to bone2, Inverse(boneQ1) * boneQ2, as axis and angle; it then
    /// averages the angles and the axes arithmetically and rebuilds one rotation. Fewer than two
    /// frames return identity.
    /// </summary>
    public static Quaternion boneAxisRelativeQuaternion(List<HitData> dataList, SkeletonType bone1, Vector3 bone1InitDirection, SkeletonType bone2, Vector3 bone2InitDirection)
    {
        if (dataList == null || dataList.Count < 2) return Quaternion.identity;

        Quaternion q1 = new Quaternion();
        Quaternion resultQuat = new Quaternion();
        List<Vector3> axisList = new List<Vector3>();
        Vector3 maxAxis = new Vector3();
        List<float> angleList = new List<float>();
        float maxAngle = 0;

        Vector3 bone1Direction;
        Vector3 bone2Direction;
        Vector3 cross;
        Quaternion boneQ1 = new Quaternion(), boneQ2 = new Quaternion();
        float cosValue = 0;
        for (int i = 0; i < dataList.Count; i++)
        {
            boneQ1 = Quaternion.Euler(dataList[i].skeletonsData[(int)bone1].rotation);
            boneQ2 = Quaternion.Euler(dataList[i].skeletonsData[(int)bone2].rotation);
            bone1Direction = (boneQ1 * bone1InitDirection).normalized;
            bone2Direction = (boneQ2 * bone2InitDirection).normalized;
            // cosValue holds the angle in degrees returned by Vector3.Angle.
            cosValue = Vector3.Angle(bone1Direction, bone2Direction);
            if (cosValue >= 20 && cosValue <= 160)
            {
                cross = Vector3.Cross(bone2Direction, bone1Direction);

                resultQuat = Quaternion.Inverse(boneQ1) * boneQ2;
                // Angle = 2·acos(w) in radians and axis = (x, y, z) / sin(angle/2); a 90° turn
                // about y has w ≈ 0.7071, giving π/2 and axis (0, 1, 0). w is used as is, so the
                // angle ranges from 0 to 2π.
                maxAngle = Mathf.Acos(resultQuat.w) * 2; //注意：这里是弧度制
                maxAxis = new Vector3(resultQuat.x / Mathf.Sin(maxAngle / 2), resultQuat.y / Mathf.Sin(maxAngle / 2), resultQuat.z / Mathf.Sin(maxAngle / 2)).normalized;

                angleList.Add(maxAngle);
                axisList.Add(maxAxis);
            }
        }
        maxAngle = 0;
        maxAxis = Vector3.zero;
        for (int i = 0; i < angleList.Count; i++)
        {
            maxAngle += angleList[i];
            maxAxis += axisList[i];
        }
        // The summed axis is divided and then normalised, so it acts as an average direction; the
        // angle is converted back to degrees for AngleAxis.
        maxAngle /= angleList.Count;
        maxAxis /= angleList.Count;

        q1 = Quaternion.AngleAxis(maxAngle * Mathf.Rad2Deg, maxAxis.normalized);
        return q1;
    }


}
