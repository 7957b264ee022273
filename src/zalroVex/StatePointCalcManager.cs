/*
 * Detects swing key points in a stream of motion frames. Start resets all state and registers
 * handles and an ordered flow list for the mode. Calc is then called once per frame: it buffers
 * the frame with a sequential index and runs only the handle at the current flow position, moving
 * on when that handle reports true. After the last frame, End copies the buffer to a list and
 * fills in the start, finish, impact, club-height-max and release points. Results go into
 * statePointsIndex as frame indices.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace zalroVex
{
    public class StatePointCalcManager : Client.Utils.Singleton<StatePointCalcManager>
    {
        private CalcMode calcMode;
        /// <summary>
        /// Position in current_flow_list. It only increases, and each step follows one detected
        /// point.
        /// </summary>
        private int flow_index;
        /// <summary>
        /// Index given to the most recently buffered frame. The first frame gets 0 and each later
        /// frame gets one more.
        /// </summary>
        private int receive_count;
        Dictionary<StatePointEnum, IPointCalcHandle> _handleDic = new Dictionary<StatePointEnum, IPointCalcHandle>();
        /// <summary>
        /// Frame index per detected point. Later detections of the same point overwrite earlier
        /// ones.
        /// </summary>
        public Dictionary<StatePointEnum, int> statePointsIndex = new Dictionary<StatePointEnum, int>();
        Com.Torvafen.Utils.LinkedQueue<zalroVex.Data.HitData> _bufferDatas = new Com.Torvafen.Utils.LinkedQueue<zalroVex.Data.HitData>();

        private List<zalroVex.Data.HitData> _all_motion_data = new List<zalroVex.Data.HitData>();
        List<StatePointEnum> current_flow_list = new List<StatePointEnum>();

        /// <summary>
        /// Returns -1 for a point that has not been recorded.
        /// </summary>
        public int GetStatePointIndex(StatePointEnum type)
        {
            if (statePointsIndex.ContainsKey(type))
            {
                return statePointsIndex[type];
            }
            return -1;
        }
        /// <summary>
        /// Must run before Calc and End because it clears everything from the previous recording.
        /// grasp_ClubeStyle is passed to the handles as their right-hand flag.
        /// </summary>
        public void Start(CalcMode _calc, zalroVex.Data.UserInfo userInfo)
        {
            Clear();
            calcMode = _calc;
            // Bat mode registers the impact and release handles but leaves them out of the flow
            // list; they run only in End, over the whole recording.
            if (calcMode == CalcMode.Bat)
            {
                _handleDic.Add(StatePointEnum.Bat_Idle, new BatIdlePointCalcHandle(StatePointEnum.Bat_Idle));
                Debug.LogError("userInfo.userBaseInfo.grasp_ClubeStyle:" + userInfo.userBaseInfo.grasp_ClubeStyle);
                _handleDic.Add(StatePointEnum.Bat_ClubHeightMax, new BatHeightMaxPointCalcHandle(StatePointEnum.Bat_ClubHeightMax, userInfo.userBaseInfo.grasp_ClubeStyle));
                _handleDic.Add(StatePointEnum.Bat_Impact, new BatImpactPointCalcHandle(StatePointEnum.Bat_Impact));
                _handleDic.Add(StatePointEnum.Bat_ReleaseHand, new BatReleaseHandPointCalcHandle(StatePointEnum.Bat_ReleaseHand, userInfo.userBaseInfo.grasp_ClubeStyle));
                current_flow_list.Add(StatePointEnum.Bat_Idle);
                current_flow_list.Add(StatePointEnum.Bat_ClubHeightMax);

            }
            else if (calcMode == CalcMode.Pitching)
            {
                _handleDic.Add(StatePointEnum.Bat_Idle, new BatIdlePointCalcHandle(StatePointEnum.Bat_Idle));
                _handleDic.Add(StatePointEnum.Bat_ClubHeightMax, new BatHeightMaxPointCalcHandle(StatePointEnum.Bat_ClubHeightMax, userInfo.userBaseInfo.grasp_ClubeStyle));
                current_flow_list.Add(StatePointEnum.Bat_Idle);
                current_flow_list.Add(StatePointEnum.Bat_ClubHeightMax);
            }
        }

        /// <summary>
        /// The first frame is only buffered as index 0, and no handle sees it. Example: frames A, B
        /// and C get indices 0, 1 and 2, and handles run on B and C.
        /// </summary>
        public StatePointEnum Calc(zalroVex.Data.HitData _data)
        {
            if (_bufferDatas.Count == 0)
            {
                _data.frameIndex = receive_count;
                _bufferDatas.Enqueue(_data);
                return StatePointEnum.None;
            }

            var lastNode = _bufferDatas.Last();
            receive_count++;
            _data.frameIndex = receive_count;
            _bufferDatas.Enqueue(_data);
            var currentNode = _bufferDatas.Last();
            // Once every flow entry has been found, later frames are only buffered.
            if (flow_index < current_flow_list.Count)
            {
                StatePointEnum current_state = current_flow_list[flow_index];
                // Only one handle runs per frame. The height-max handle therefore receives nothing
                // until idle is found and never sees the frame that ended idle.
                var isOk = _handleDic[current_state].CalcState(currentNode);
                if (isOk)
                {
                    // Records the frame that made the handle fire; for idle, this is the first
                    // moving frame after the still run.
                    addStatePoint(current_state, currentNode.Value.frameIndex);
                    flow_index++;
                    return _handleDic[current_state].pointState;
                }
            }
            return StatePointEnum.None;
        }

        public void Calc(CalcMode _calc, zalroVex.Data.UserInfo userInfo, zalroVex.Data.SwingClubData swingClubData)
        {
        }

        private void addStatePoint(StatePointEnum state, int frame_index)
        {
            if (!statePointsIndex.ContainsKey(state))
            {
                statePointsIndex.Add(state, frame_index);
            }
            else
            {
                statePointsIndex[state] = frame_index;
            }
        }

        /// <summary>
        /// Must be called after the last Calc. Calc numbers frames 0, 1, 2 and so on in buffer
        /// order, so the frame indices used below also serve as list positions. Whatever Calc
        /// detected, Bat_Idle is recorded as frame 0 here.
        /// </summary>
        public void End()
        {
            _all_motion_data = _bufferDatas.ToList();
            int startIdleFrameIndex = -1;
            if (statePointsIndex.ContainsKey(StatePointEnum.Bat_Idle))
            {
                startIdleFrameIndex = statePointsIndex[StatePointEnum.Bat_Idle];
            }
            if (startIdleFrameIndex == -1)
            {
                startIdleFrameIndex = 0;
            }
            startIdleFrameIndex = 0;
            addStatePoint(StatePointEnum.Bat_Idle, startIdleFrameIndex);
            int endFrameIndex = -1;
            // With an empty buffer this is -1.
            endFrameIndex = _all_motion_data.Count - 1;
            addStatePoint(StatePointEnum.Bat_ClubHeightEndMax, endFrameIndex);
            if (calcMode == CalcMode.Bat)
            {

                int clubHeightMaxIndex = -1;
                if (_handleDic.ContainsKey(StatePointEnum.Bat_ClubHeightMax))
                {
                    if (statePointsIndex.ContainsKey(StatePointEnum.Bat_ClubHeightMax))
                    {
                        clubHeightMaxIndex = statePointsIndex[StatePointEnum.Bat_ClubHeightMax];
                    }
                    if (startIdleFrameIndex > clubHeightMaxIndex)
                    {
                        startIdleFrameIndex = 0;
                        addStatePoint(StatePointEnum.Bat_Idle, startIdleFrameIndex);
                    }
                }

                int impactFrameIndex = -1;
                if (_handleDic.ContainsKey(StatePointEnum.Bat_Impact))
                {
                    // The impact search starts at the detected club-height-max frame, or at frame
                    // 0 when none was found, and runs to the last frame. Example: with 200 frames,
                    // max at 80 and no peak above the threshold, the window is 80 to 199 and the
                    // fallback is 80 + 119/2 = 139.
                    var Bat_Start_IdleData_IIndex = clubHeightMaxIndex != -1 ? clubHeightMaxIndex : startIdleFrameIndex;
                    int search_start_index = Bat_Start_IdleData_IIndex;
                    int search_end_index = endFrameIndex;
                    int impact_index = (_handleDic[StatePointEnum.Bat_Impact] as BatImpactPointCalcHandle).CalcState(_all_motion_data, search_start_index, search_end_index);
                    if (impact_index != -1)
                    {
                        var impact_data = _all_motion_data[impact_index];
                        impactFrameIndex = impact_data.frameIndex;
                    }
                    else
                    {
                        impactFrameIndex = search_start_index + (search_end_index - search_start_index) / 2;
                    }
                    addStatePoint(StatePointEnum.Bat_Impact, impactFrameIndex);
                }

                // Without a detected height max, the midpoint between start and impact is used.
                // Example: start 0 and impact 139 give 69.
                if (clubHeightMaxIndex == -1)
                {
                    clubHeightMaxIndex = startIdleFrameIndex + (impactFrameIndex - startIdleFrameIndex) / 2;
                }
                addStatePoint(StatePointEnum.Bat_ClubHeightMax, clubHeightMaxIndex);
                if (_handleDic.ContainsKey(StatePointEnum.Bat_ReleaseHand))
                {
                    // The handle returns a list position, which is converted to the frame's own
                    // index before it is stored.
                    int releaseIndex = (_handleDic[StatePointEnum.Bat_ReleaseHand] as BatReleaseHandPointCalcHandle).CalcState(_all_motion_data);
                    if (releaseIndex != -1)
                    {
                        var release_data = _all_motion_data[releaseIndex];
                        addStatePoint(StatePointEnum.Bat_ReleaseHand, release_data.frameIndex);
                    }
                }
            }

        }
        /// <summary>
        /// _all_motion_data is not cleared here; End replaces it as a whole.
        /// </summary>
        private void Clear()
        {
            calcMode = CalcMode.None;
            flow_index = 0;
            receive_count = 0;
            _handleDic.Clear();
            _bufferDatas.Clear();
            current_flow_list.Clear();
            statePointsIndex.Clear();
        }
    }
}
