/*
 * Stores comments on a swing as a three-level tree and keeps a version counter for syncing. A
 * SwingComment holds CommentDataList entries keyed by email; each holds CommentData entries keyed
 * by frame; each of those holds CommentInfo items with text, positions and an ID. Every class
 * converts itself to and from nested string-keyed dictionaries, passing vercode to each child. The
 * lookup and edit methods walk the tree by email, then frame, then item, and take the tree to work
 * on as a parameter rather than using the instance they are called on. After a change they set the
 * root syncVersion.state to ADD, EDIT or DELETE and raise versionNumber by one.
 */
using Client.MiniJson.Extension;
using Client.Utils;
using UnityEngine;
using System.Linq;
using System.Collections.Generic;

namespace zalroVex.Data
{
    public class SwingComment : Json_BasicInfo
    {
        public string version = ClientConfig.DataVersion;
        public SyncVersion syncVersion;
        /// <summary>
        /// addNewCommnetinfo creates a list only when none matches the email, though the lookups
        /// still work if several share one.
        /// </summary>
        public List<CommentDataList> commentList;

        public SwingComment()
        {
            syncVersion = new SyncVersion();
            commentList = new List<CommentDataList>();
        }

        /// <summary>
        /// Leaves all setup to Deserialize, which assigns every field, so no empty sync version or
        /// list is created first.
        /// </summary>
        public SwingComment(Dictionary<string, object> json, int vercode)
        {
            Deserialize(json, vercode);
        }

        public override Dictionary<string, object> Serialize(int vercode)
        {
            var dict = new Dictionary<string, object>();
            dict.SetString("version", version);
            dict.Set("syncVersion", syncVersion.Serialize(vercode));
            var cmdList = commentList.Select(f => f.Serialize(vercode)).ToList();
            dict.Set("commentList", cmdList);
            return dict;
        }

        public override void Deserialize(Dictionary<string, object> json, int vercode)
        {
            version = json.GetString("version");
            syncVersion = new SyncVersion(json.Get<Dictionary<string, object>>("syncVersion"), vercode);
            var list = json.Get<List<object>>("commentList");
            commentList = list.Select(f => new CommentDataList(f as Dictionary<string, object>, vercode)).ToList();
        }

        /// <summary>
        /// Walks every list with a matching email and every entry with a matching frame without
        /// stopping early, so the last match is returned, or null when none match; for example, two
        /// entries for frame 40 under one email yield the second.
        /// </summary>
        public CommentData findCommentDataByFrame(SwingComment swingComment, string email, int frame)
        {
            CommentData cmdData = null;
            for (int i = 0; i < swingComment.commentList.Count; i++)
            {
                if (email == swingComment.commentList[i].email)
                {
                    for (int j = 0; j < swingComment.commentList[i].commentDataListData.Count; j++)
                    {
                        if (frame == swingComment.commentList[i].commentDataListData[j].frame)
                        {
                            cmdData = swingComment.commentList[i].commentDataListData[j];
                        }
                    }
                }
            }
            return cmdData;
        }

        /// <summary>
        /// Removes cmd from the comment list of each matching email and frame, finding it the way
        /// List&lt;T&gt;.Contains does, through Equals. A frame entry left with no comments is
        /// removed too, but the email's CommentDataList stays even if it ends up with no frames.
        /// </summary>
        public bool deleteSingleCommentInfo(SwingComment swingComment, string email, int frame, CommentInfo cmd)
        {
            bool isUpdated = false;
            for (int i = 0; i < swingComment.commentList.Count; i++)
            {
                if (email == swingComment.commentList[i].email)
                {
                    for (int j = 0; j < swingComment.commentList[i].commentDataListData.Count; j++)
                    {
                        if (frame == swingComment.commentList[i].commentDataListData[j].frame)
                        {
                            if (swingComment.commentList[i].commentDataListData[j].commentList.Contains(cmd))
                            {
                                swingComment.commentList[i].commentDataListData[j].commentList.Remove(cmd);
                                if (swingComment.commentList[i].commentDataListData[j].commentList.Count == 0)
                                {
                                    swingComment.commentList[i].commentDataListData.Remove(swingComment.commentList[i].commentDataListData[j]);
                                }

                                isUpdated = true;
                            }
                        }
                    }
                }
            }
            // The root version moves only when something was removed, and by one however many
            // items went; for example, versionNumber 4 becomes 5 with state DELETE.
            if (isUpdated)
            {
                swingComment.syncVersion.state = SyncDataProcesState.DELETE;
                swingComment.syncVersion.versionNumber += 1;
            }
            return isUpdated;
        }

        /// <summary>
        /// Edits items in place by matching commentInfoID strings rather than object identity,
        /// copying only the text, position and positionCommentUI; type, objectSize and the item's
        /// own syncVersion stay as they were. No item is added when nothing matches, and the method
        /// then returns false.
        /// </summary>
        public bool DataSubmit(SwingComment swingComment, string email, int frame, CommentInfo data)
        {
            bool isUpdated = false;
            for (int i = 0; i < swingComment.commentList.Count; i++)
            {
                if (email == swingComment.commentList[i].email)
                {
                    for (int j = 0; j < swingComment.commentList[i].commentDataListData.Count; j++)
                    {
                        if (frame == swingComment.commentList[i].commentDataListData[j].frame)
                        {
                            for (int k = 0; k < swingComment.commentList[i].commentDataListData[j].commentList.Count; k++)
                            {
                                if (data.commentInfoID == swingComment.commentList[i].commentDataListData[j].commentList[k].commentInfoID)
                                {
                                    swingComment.commentList[i].commentDataListData[j].commentList[k].commenttext = data.commenttext;
                                    swingComment.commentList[i].commentDataListData[j].commentList[k].position = data.position;
                                    swingComment.commentList[i].commentDataListData[j].commentList[k].positionCommentUI = data.positionCommentUI;
                                    isUpdated = true;
                                }
                            }
                        }
                    }
                }
            }
            if (isUpdated)
            {
                // Only the root syncVersion records the edit; the sync versions of the
                // CommentDataList and CommentData on the path are left unchanged.
                swingComment.syncVersion.state = SyncDataProcesState.EDIT;
                swingComment.syncVersion.versionNumber += 1;
            }
            return isUpdated;
        }

        /// <summary>
        /// Inserts cmd at the given email and frame, creating whatever is missing. With no list for
        /// the email it builds a new CommentDataList holding one frame entry; with a list but no
        /// entry for the frame it appends a new CommentData; otherwise it appends cmd to the
        /// existing frame. Every branch sets isUpdated, so the method always returns true and
        /// always bumps the root version. cmd is not checked for duplicates, so adding it twice
        /// stores it twice.
        /// </summary>
        public bool addNewCommnetinfo(SwingComment swingComment, string email, int frameID, CommentInfo cmd, HitConfigData currentHitConfigData)
        {
            bool isUpdated = false;
            CommentDataList cmdList = null;
            for (int i = 0; i < swingComment.commentList.Count; i++)
            {
                // There is no break here: with several lists for one email, the last one receives
                // the comment.
                if (email == swingComment.commentList[i].email)
                {
                    cmdList = swingComment.commentList[i];
                }
            }
            // currentHitConfigData is read only in this branch, to fill the new list's swing ID,
            // user type and coach ID from the current swing and user.
            if (cmdList == null)
            {
                var cmdData = new CommentData()
                {
                    frame = frameID,
                    syncVersion = new SyncVersion()
                };
                cmdData.commentList.Add(cmd);
                cmdList = new CommentDataList()
                {
                    swingClubDataID = currentHitConfigData.swingVersion.id,
                    syncVersion = new SyncVersion(),
                    email = email,
                    userType = currentHitConfigData.userInfo.userBaseInfo.userType,
                    coachID = currentHitConfigData.userInfo.userBaseInfo.coachID
                };
                // The list's syncVersion.id is set to the same swing ID as swingClubDataID.
                cmdList.syncVersion.id = currentHitConfigData.swingVersion.id;
                cmdList.commentDataListData.Add(cmdData);
                swingComment.commentList.Add(cmdList);

                cmdData = null;
                cmdList = null;
                isUpdated = true;
            }
            else if (cmdList != null)
            {
                CommentData cmdData = null;
                for (int j = 0; j < cmdList.commentDataListData.Count; j++)
                {
                    if (frameID == cmdList.commentDataListData[j].frame)
                    {
                        cmdData = cmdList.commentDataListData[j];
                    }
                }
                if (cmdData == null)
                {
                    cmdData = new CommentData()
                    {
                        frame = frameID,
                        syncVersion = new SyncVersion()
                    };
                    cmdData.commentList.Add(cmd);
                    cmdList.commentDataListData.Add(cmdData);
                    cmdData = null;
                    cmdList = null;
                    isUpdated = true;
                }
                else if (cmdData != null)
                {
                    cmdData.commentList.Add(cmd);
                    isUpdated = true;
                    cmdList = null;
                }
            }
            if (isUpdated)
            {
                // ADD is set even when cmd went into an existing frame entry, and it overwrites
                // whatever state an earlier edit or delete left.
                swingComment.syncVersion.state = SyncDataProcesState.ADD;
                swingComment.syncVersion.versionNumber += 1;
            }
            return isUpdated;
        }

        /// <summary>
        /// Returns the last list whose email matches, or null; unlike addNewCommnetinfo, it never
        /// creates one.
        /// </summary>
        public CommentDataList findCommentDataList(SwingComment swingComment, string email, HitConfigData currentHitConfigData)
        {
            CommentDataList cmdList = null;
            for (int i = 0; i < swingComment.commentList.Count; i++)
            {
                if (email == swingComment.commentList[i].email)
                {
                    cmdList = swingComment.commentList[i];
                }
            }
            return cmdList;
        }
    }

    /// <summary>
    /// Holds one email's comments: email is the key the SwingComment methods match on, and the
    /// other fields are copied from the current swing and user when addNewCommnetinfo creates the
    /// list.
    /// </summary>
    public class CommentDataList : Json_BasicInfo
    {
        public SyncVersion syncVersion;
        public string swingClubDataID;
        public string email;
        public UserType userType;
        public string coachID;
        public List<CommentData> commentDataListData;

        public CommentDataList()
        {
            syncVersion = new SyncVersion();
            commentDataListData = new List<CommentData>();
        }

        public CommentDataList(Dictionary<string, object> json, int vercode)
        {
            Deserialize(json, vercode);
        }

        public override Dictionary<string, object> Serialize(int vercode)
        {
            var dict = new Dictionary<string, object>();
            dict.Set("syncVersion", syncVersion.Serialize(vercode));
            dict.SetString("swingClubDataID", swingClubDataID);
            dict.SetString("email", email);
            // The enum is stored as its integer value and cast back in Deserialize, so renumbering
            // UserType would change how saved data loads.
            dict.SetInteger("userType", (int)userType);
            dict.SetString("coachID", coachID);
            var cmdList = commentDataListData.Select(f => f.Serialize(vercode)).ToList();
            dict.Set("commentDataListData", cmdList);
            return dict;
        }

        public override void Deserialize(Dictionary<string, object> json, int vercode)
        {
            syncVersion = new SyncVersion(json.Get<Dictionary<string, object>>("syncVersion"), vercode);
            swingClubDataID = json.GetString("swingClubDataID");
            email = json.GetString("email");
            userType = (UserType)json.GetInteger("userType");
            coachID = json.GetString("coachID");
            var list = json.Get<List<object>>("commentDataListData");
            commentDataListData = list.Select(f => new CommentData(f as Dictionary<string, object>, vercode)).ToList();
        }
    }
    /// <summary>
    /// One frame's comments: frame is the key the SwingComment methods match on, and
    /// deleteSingleCommentInfo removes the entry once its commentList is empty.
    /// </summary>
    public class CommentData : Json_BasicInfo
    {
        public int frame;
        public SyncVersion syncVersion;
        public List<CommentInfo> commentList;
        public CommentData()
        {
            syncVersion = new SyncVersion();
            commentList = new List<CommentInfo>();
        }
        public CommentData(Dictionary<string, object> json, int vercode)
        {
            Deserialize(json, vercode);
        }
        public override Dictionary<string, object> Serialize(int vercode)
        {
            var dict = new Dictionary<string, object>();
            dict.SetInteger("frame", frame);
            dict.Set("syncVersion", syncVersion.Serialize(vercode));
            var cmdList = commentList.Select(f => f.Serialize(vercode)).ToList();
            dict.Set("commentList", cmdList);
            return dict;
        }
        public override void Deserialize(Dictionary<string, object> json, int vercode)
        {
            frame = json.GetInteger("frame");
            syncVersion = new SyncVersion(json.Get<Dictionary<string, object>>("syncVersion"), vercode);
            var list = json.Get<List<object>>("commentList");
            commentList = list.Select(f => new CommentInfo(f as Dictionary<string, object>, vercode)).ToList();
        }
    }

    public class CommentInfo : Json_BasicInfo
    {
        public SyncVersion syncVersion;
        public string commenttext = string.Empty;
        public Vector3 position;
        /// <summary>
        /// The default ID is the current local time from DateTime.ToString(), whose format follows
        /// the current culture; Deserialize replaces it with the stored ID, and DataSubmit finds
        /// items by it.
        /// </summary>
        public string commentInfoID = System.DateTime.Now.ToString();
        public CommentType type;
        public CommentObjectSize objectSize;
        public Vector3 positionCommentUI = Vector3.zero;

        public CommentInfo()
        {
            syncVersion = new SyncVersion();
        }

        public CommentInfo(Dictionary<string, object> json, int vercode)
        {
            Deserialize(json, vercode);
        }

        public override Dictionary<string, object> Serialize(int vercode)
        {
            var dict = new Dictionary<string, object>();
            dict.Set("syncVersion", syncVersion.Serialize(vercode));
            dict.SetString("commenttext", commenttext);
            dict.SetInteger("type", (int)type);
            dict.SetInteger("objectSize", (int)objectSize);
            // Vectors are written as strings rather than numbers and read back with
            // GetVector3FromString under the same keys.
            dict.SetVector3String("position", position);
            dict.SetString("commentInfoID", commentInfoID);
            dict.SetVector3String("positionCommentUI", positionCommentUI);
            return dict;
        }

        public override void Deserialize(Dictionary<string, object> json, int vercode)
        {
            // Keys are read in a different order than Serialize writes them; only the key names
            // have to match.
            syncVersion = new SyncVersion(json.Get<Dictionary<string, object>>("syncVersion"), vercode);
            position = json.GetVector3FromString("position");
            commenttext = json.GetString("commenttext");
            type = (CommentType)json.GetInteger("type");
            objectSize = (CommentObjectSize)json.GetInteger("objectSize");
            commentInfoID = json.GetString("commentInfoID");
            positionCommentUI = json.GetVector3FromString("positionCommentUI");
        }
    }


}
