/*
 * Keeps the app's user accounts and recorded swing, blank and test histories, both in memory and
 * on disk. The constructor loads the users file, or builds one default coach user if nothing can
 * be read. initialize() then scans three persistent folders into in-memory lists and broadcasts a
 * Messenger event after each scan. Most readers share one pattern: they prefer a plain .txt JSON
 * file and otherwise read the encrypted, zipped .ts file. When the stored DataVersionCode differs
 * from ClientConfig.DataVersionCode, the reader stamps the current code, rewrites the data as .ts
 * and deletes the .txt. Writers always produce .ts, and mapping writes upsert the matching list by
 * sync id so the lists stay in step with disk without a rescan.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using MiniJSON;
using Client.Utils;
using Client.MiniJson.Extension;
using System.Threading;
using Client.MiniJson;
using System.Xml;
using Client.TableConversion;
using zalroVex.UI.Pad;
using zalroVex.Utls;

namespace zalroVex.Data
{
    /// <summary>
    /// Other code reaches this manager through Client.Utils.Singleton&lt;DataManager&gt;.Instance,
    /// as Destroy and ReadTestConfigListProcess do themselves. User data is available as soon as
    /// the instance exists, but the three history lists stay empty until initialize() has run.
    /// </summary>
    public class DataManager : Singleton<DataManager>
    {

        public delegate void CallBack();
        public string userToken = string.Empty;
        /// <summary>
        /// After LoadUserDatas this holds either the parsed users file or the default coach set, so
        /// it is not null once construction finishes; the current-user properties still guard
        /// against null.
        /// </summary>
        public UsersData usersData;
        /// <summary>
        /// Nothing in this class assigns this document; GetTableText hands it unchanged to
        /// Utils.GetTableText, so it has to be filled elsewhere before text lookups work.
        /// </summary>
        public XmlDocument tableXmlDoc;
        //数据处理线程
        public Thread swingDataListProcessThread;
        /// <summary>
        /// Event names broadcast by StopHitHistoryProcess, StopTestHistoryProcess and
        /// StopBlankHistoryProcess once the matching folder scan has finished, telling listeners
        /// the corresponding list is ready.
        /// </summary>
        public const string M_EVT_HITDATACONIFGLIST_READEND = "m_evt_hitdataconfiglist_readend";
        public const string M_EVT_TESTDATACONIFGLIST_READEND = "m_evt_testdataconfiglist_readend";
        public const string M_EVT_BLANKDATACONIFGLIST_READEND = "m_evt_blankdataconfiglist_readend";

        /// <summary>
        /// 击球数据保存的集合
        /// </summary>
        List<HitConfigData> hitConfigDataList = new List<HitConfigData>();
        /// <summary>
        /// Blank-session entries use the same HitConfigData type as the hit list but are loaded
        /// from PersistentBlankDataPath; like the hit list they are keyed by swingVersion.id.
        /// </summary>
        List<HitConfigData> blankConfigDataList = new List<HitConfigData>();

        /// <summary>
        /// Step-test entries, keyed by testDataVersion.id rather than a swing version.
        /// </summary>
        List<TestConfigData> testConfigDataList = new List<TestConfigData>();

        #region
        /// <summary>
        /// Loading happens here, so CurrentUser and the related properties work before initialize()
        /// is ever called.
        /// </summary>
        public DataManager()
        {
            LoadUserDatas();
        }

        /// <summary>
        /// 当前申请用户(带数据的用户)
        /// </summary>
        public UserInfo CurrentApplyUser
        {
            get
            {
                // Returns null instead of throwing while usersData is missing; CurrentBagInfo and
                // CurrentClubInfo build on this property.
                return usersData == null ? null: usersData.CurrentApplyUser;
            }
        }
        /// <summary>
        /// 当前用户
        /// </summary>
        public UserInfo CurrentUser
        {
            get
            {
                // CurrentUser and CurrentApplyUser are resolved from separate ids inside
                // UsersData, so they can be different people; the default setup in LoadUserDatas
                // points both at the coach.
                return usersData == null ? null : usersData.CurrentUser;
            }
        }
        /// <summary>
        /// 当前用户的球包
        /// </summary>
        public BagInfo CurrentBagInfo
        {
            get
            {
                // The bag belongs to the apply user, not to CurrentUser, so switching CurrentUser
                // alone does not change which clubs are used.
                return CurrentApplyUser == null ? null  : CurrentApplyUser.bagInfo;                   
            }
        }
        /// <summary>
        /// 当前选择击球器具
        /// </summary>
        public ClubInfo CurrentClubInfo
        {
            get
            {
                // Each link in this chain returns null when the previous one is null, so callers
                // only need one null check on the final club.
                return CurrentBagInfo == null ? null : CurrentBagInfo.GetCurrentClub();  
            }
        }

        /// <summary>
        /// Reads the users file through ReadUsersData. If nothing usable comes back, it builds a
        /// one-user set holding a coach with a default bag. In both cases it then resets every
        /// user's selected club.
        /// </summary>
        public void LoadUserDatas()
        {
            // Null here means neither the .txt nor the .ts users file produced a JSON dictionary.
            usersData = ReadUsersData();
            if (usersData == null)
            {
                /***********************************
                 * 1:初始化第一个Coach 账户
                 * 2:初始化Coach ClubList数据
                 */
                usersData = new UsersData();
                UserInfo coachUser = new UserInfo();

                // The default coach gets fixed placeholder names; these values are only used when
                // no users file can be read.
                coachUser.userBaseInfo.firstName = "Test";
                coachUser.userBaseInfo.lastName = "Test";
                coachUser.userBaseInfo.email = "coach@demo.example";
                // The coach ID is the email string itself, so the email acts as this user's
                // identifier throughout the default setup.
                coachUser.userBaseInfo.coachID = coachUser.userBaseInfo.email;
                // 初始化球包
                BagInfo bagInfo = new BagInfo();
                // The default club set is created first, and club number 1 is selected before the
                // bag is attached to the user.
                bagInfo.CreateDefaultClubs();
                bagInfo.setCurrentClubByClubNum(1);
                coachUser.bagInfo = bagInfo;               
                // The default user ID, the current user ID and the apply user ID are all set to
                // the same email, so every lookup resolves to this single coach.
                usersData.DefalutUserID = coachUser.userBaseInfo.email;
                coachUser.userBaseInfo.userType = UserType.Coach;
                // 初始化当前用户
                usersData.userList.Add(coachUser);
                usersData.CurrentUserID = coachUser.userBaseInfo.email;
                usersData.CurrentApplyUserID = coachUser.userBaseInfo.email;
            }
            // On every load, whether the data was read or freshly built, each user's selected club
            // is forced back to club number 1. Users whose club list is empty are left untouched.
            for (int i = 0; i < usersData.userList.Count; i++)
            {
                UserInfo item = usersData.userList[i];
                BagInfo bg = item.bagInfo;
                if (bg.clubs.Count > 0)
                {
                    usersData.userList[i].bagInfo.setCurrentClubByClubNum(1);
                }
            }
        }
        #endregion

        /// <summary>
        /// Fills the three ref strings from the security key file, copying that file into place
        /// first if it is absent. If the read yields null or the JSON is not an object, the
        /// callers' values are left as they were. When the JSON is an object, the keys email,
        /// firstname and lastname must all be present, or the dictionary indexer throws
        /// KeyNotFoundException.
        /// </summary>
        public void InitialCoachUser(ref string email, ref string firstName, ref string lastName)
        {
            string path = CommonVariable.SecurityKeyPath;
            if (!File.Exists(path))
            {
                FileHelper.CopySecurityKey(path);
            }
            // The key file is read as one encrypted, zipped string and parsed with MiniJSON
            // afterwards, not read as a JSON object directly.
            string data = MonoSingleton<FileManager>.Instance.ReadEncryptZipString(path);
            if (data != null)
            {
                Dictionary<string, object> jsonDictionary = Json.Deserialize(data) as Dictionary<string, object>;
                if (jsonDictionary != null)
                {
                    email = jsonDictionary["email"].ToString();
                    firstName = jsonDictionary["firstname"].ToString();
                    lastName = jsonDictionary["lastname"].ToString();
                }
            }
        }

#region test history
        /// <summary>
        /// Runs base.initialize() first, then loads all three histories with isClear set to true,
        /// so each list is rebuilt from disk. The hit and blank scans go through
        /// Common.StartCoroutine, whose bodies contain no yield before their final yield break, so
        /// each finishes in one step. The test scan is an ordinary method call.
        /// </summary>
        public override void initialize()
        {
            base.initialize();
            ReadHitHistoryConfig(true);     //used for History Test
            ReadTestConfigList(true);      //used for Step Test History Data
            ReadBlankHistoryConfig(true);  //used for Blank History Test
        }
#region user data
        /// <summary>
        /// Saves the users file first and then broadcasts the hit-list read-end event. Despite its
        /// name, StopHitHistoryProcess only sends that event.
        /// </summary>
        public void Destroy()
        {
            Client.Utils.Singleton<DataManager>.Instance.SaveUserData();
            StopHitHistoryProcess();
        }
        /// <summary>
        /// Returns null when no JSON can be read. Otherwise it returns a UsersData built from the
        /// dictionary, migrating the file to the current DataVersionCode along the way.
        /// </summary>
        public UsersData ReadUsersData()
        {
            Dictionary<string, object> jsonDictionary = null;
            // Both candidate files share the base name UsersDataFileName in
            // PersistentUserDataPath: the .txt holds plain JSON and the .ts holds encrypted,
            // zipped JSON.
            string path = string.Format("{0}/{1}.txt",
                CommonVariable.PersistentUserDataPath, CommonVariable.UsersDataFileName);
            string path_ts = string.Format("{0}/{1}.ts",
                CommonVariable.PersistentUserDataPath, CommonVariable.UsersDataFileName);
            // The path is logged at error level on every read, so this line shows up in error logs
            // even when nothing has failed.
            Debug.LogError(path);
            // The plain .txt file wins whenever it exists, even if a .ts file exists alongside it.
            if (File.Exists(path))
            {
                jsonDictionary = MonoSingleton<FileManager>.Instance.ReadJsonObject(path);
            }
            else
            {
                jsonDictionary = MonoSingleton<FileManager>.Instance.ReadEncryptZipJsonObject(path_ts);
            }

            if (jsonDictionary != null)
            {
                int dataVersionCode = jsonDictionary.GetInteger("DataVersionCode");
                if (dataVersionCode != ClientConfig.DataVersionCode)
                {
                    // The old key is removed before Add, because Dictionary.Add throws
                    // ArgumentException when the key is already present.
                    if (jsonDictionary.ContainsKey("DataVersionCode"))
                    {
                        jsonDictionary.Remove("DataVersionCode");
                    }

                    jsonDictionary.Add("DataVersionCode", ClientConfig.DataVersionCode);
                    // The rewrite always targets .ts, and the .txt is then deleted, so the next
                    // read takes the encrypted path.
                    MonoSingleton<FileManager>.Instance.WriteEncryptZipJsonObject(path_ts, jsonDictionary);
                    if (File.Exists(path))
                    {
                        File.Delete(path);
                    }
                }
                // The object is built with the version read from the file, not the current one.
                // For example, with a stored code of 3 and a current code of 5, the file is
                // rewritten carrying 5 while UsersData receives 3, so its constructor can still
                // parse the older layout.
                return new UsersData(jsonDictionary, dataVersionCode);
            }
            return null;
        }
        /// <summary>
        /// 写入并加密User数据
        /// </summary>
        /// <param name="data"></param>
        /// <param name="fileName"></param>
        /// <returns></returns>
        public bool WriteUsersData(UsersData data, string fileName)
        {
            // Only the encrypted .ts form is written; a .txt with the same name, if one exists, is
            // not removed here, and ReadUsersData would keep preferring it.
            string path_ts = string.Format("{0}/{1}.ts", CommonVariable.PersistentUserDataPath, fileName);
            // Serialize is given the current version code, so anything written here reads back
            // without triggering a migration.
            Dictionary<string, object> jsonDic = data.Serialize(ClientConfig.DataVersionCode);
            System.Console.WriteLine("[[[[[ Save: current user json_data = " + jsonDic.ToString());
            MonoSingleton<FileManager>.Instance.WriteEncryptZipJsonObject(path_ts, jsonDic);
            // Returns true whatever WriteEncryptZipJsonObject reports.
            return true;
        }

        /// <summary>
        /// Writes under UsersDataFileName, the same base name ReadUsersData looks for, so a save
        /// followed by a read round-trips.
        /// </summary>
        public void SaveUserData()
        {
            WriteUsersData(usersData, CommonVariable.UsersDataFileName);
        }

        /// <summary>
        /// Returns the in-memory usersData field; no file is touched.
        /// </summary>
        public UsersData ReadDataFromUserinfotxt() { return usersData; }
#endregion
#region HitData
        /// <summary>
        /// The bool overload starts the full folder scan as a coroutine, while the string overload
        /// further down reads a single swing folder's mapping.
        /// </summary>
        public void ReadHitHistoryConfig(bool isClear = false)
        {
            Common.StartCoroutine(ReadHitHistoryProcess(isClear));
        }
        /// <summary>
        /// Hands out the live list, not a snapshot; the scans and upserts in this class change it
        /// in place.
        /// </summary>
        public List<HitConfigData> HitConfigDataList
        { get { return hitConfigDataList; } }

        /// <summary>
        /// 获取数据
        /// </summary>
        public IEnumerator ReadHitHistoryProcess(bool isClear)
        {
            // Any exception is logged and ends the scan. Because StopHitHistoryProcess sits inside
            // the try block, listeners get no read-end event after a failure.
            try
            {
                // Without clearing, entries that are already loaded are never re-read, because the
                // existence check skips them. A non-clearing scan therefore only adds new folders
                // and drops vanished ones; it does not pick up changes made on disk to mappings
                // already in the list.
                if (isClear)
                {
                    hitConfigDataList.Clear();
                }
                // The folder is created on first run so the scan below simply finds no entries.
                if (!Directory.Exists(CommonVariable.PersistentHitDataPath))
                {
                    Directory.CreateDirectory(CommonVariable.PersistentHitDataPath);
                }
                DirectoryInfo dirinfo = new DirectoryInfo(CommonVariable.PersistentHitDataPath);
                List<string> swingidlist = new List<string>();
                if (dirinfo != null)
                {
                    DirectoryInfo[] dirs = dirinfo.GetDirectories();
                    foreach (DirectoryInfo item in dirs)
                    {
                        //hittaker_name_swingid_unixtimsep
                        string[] swingInfos = Utils.GetSwingDataBaseInfo(item.Name);
                        // Only folder names that Utils.GetSwingDataBaseInfo splits into at least
                        // four parts count as swing folders, and the third part is taken as the
                        // swing id. Folders that fail this test never reach swingidlist, so any
                        // list entry tied to them is pruned below.
                        if (swingInfos != null && swingInfos.Length >= 4)
                        {
                            string swingid = swingInfos[2];
                            // The id is recorded before the DELETE check. A folder whose mapping
                            // is marked DELETE therefore still counts as present, and an entry
                            // with that id that is already in the list survives the prune.
                            swingidlist.Add(swingid);
                            if (!isExistHitConfigDataList(swingid))
                            {
                                HitConfigData hitConfigData = ReadHitHistoryConfig(item.Name);
                                if (hitConfigData != null)
                                {
                                    // Mappings in the DELETE sync state are left out of the list
                                    // but remain on disk.
                                    if (hitConfigData.swingVersion.state == SyncDataProcesState.DELETE)
                                    {
                                        continue;
                                    }
                                    hitConfigDataList.Add(hitConfigData);
                                }
                            }
                        }
                    }
                }
                //列表同步
                List<HitConfigData> deleteSwingHitConfigDataList = new List<HitConfigData>();
                // This prune removes entries whose id matches no folder found on disk. For
                // example, if the list holds ids A, B and C and the folders yield A and C, then B
                // is removed. Removal happens in a second loop because changing a List<T> inside
                // foreach throws InvalidOperationException.
                foreach (HitConfigData item in hitConfigDataList)
                {
                    bool bHas = swingidlist.Contains(item.swingVersion.id);
                    if (!bHas)
                    {
                        deleteSwingHitConfigDataList.Add(item);
                    }
                }
                foreach (HitConfigData item in deleteSwingHitConfigDataList)
                {
                    hitConfigDataList.Remove(item);
                }
                StopHitHistoryProcess();
            }
            catch(System.Exception e)
            {
                Debug.LogError("ReadHitHistoryProcess Exception:"+e.ToString());
            }


            // No yield comes before this point, so the whole scan completes in the coroutine's
            // first step.
            yield break;
        }

#region blank
        /// <summary>
        /// Same flow as the hit scan, but it reads PersistentBlankDataPath and BlankMappingFileName
        /// and fills blankConfigDataList.
        /// </summary>
        public void ReadBlankHistoryConfig(bool isClear = false)
        {
            Common.StartCoroutine(ReadBlankHistoryProcess(isClear));
        }



        public List<HitConfigData> BlankConfigDataList
        { get { return blankConfigDataList; } }

        /// <summary>
        /// 获取数据
        /// </summary>
        public IEnumerator ReadBlankHistoryProcess(bool isClear)
        {
            // Exceptions are logged, and the blank read-end event is then not broadcast.
            try
            {
                if (isClear)
                {
                    blankConfigDataList.Clear();
                }
                if (!Directory.Exists(CommonVariable.PersistentBlankDataPath))
                {
                    Directory.CreateDirectory(CommonVariable.PersistentBlankDataPath);
                }
                DirectoryInfo dirinfo = new DirectoryInfo(CommonVariable.PersistentBlankDataPath);
                List<string> swingidlist = new List<string>();
                if (dirinfo != null)
                {
                    DirectoryInfo[] dirs = dirinfo.GetDirectories();
                    foreach (DirectoryInfo item in dirs)
                    {
                        //hittaker_name_swingid_unixtimsep
                        string[] swingInfos = Utils.GetSwingDataBaseInfo(item.Name);
                        if (swingInfos != null && swingInfos.Length >= 4)
                        {
                            string swingid = swingInfos[2];
                            swingidlist.Add(swingid);
                            // Folders whose ids are already in the blank list are skipped, so with
                            // isClear false, changes on disk to those mappings are not reloaded.
                            if (!isExistBlankConfigDataList(swingid))
                            {
                                HitConfigData hitConfigData = ReadBlankHistoryConfig(item.Name);
                                if (hitConfigData != null)
                                {
                                    // Blank mappings in the DELETE state are skipped, but their
                                    // ids were already added to swingidlist, so loaded entries
                                    // with those ids are kept.
                                    if (hitConfigData.swingVersion.state == SyncDataProcesState.DELETE)
                                    {
                                        continue;
                                    }
                                    blankConfigDataList.Add(hitConfigData);
                                }
                            }
                        }
                    }
                }
                //列表同步
                List<HitConfigData> deleteSwingHitConfigDataList = new List<HitConfigData>();
                // Prunes blank entries with no matching folder, collecting them first and removing
                // them afterwards for the same foreach reason as the hit scan.
                foreach (HitConfigData item in blankConfigDataList)
                {
                    bool bHas = swingidlist.Contains(item.swingVersion.id);
                    if (!bHas)
                    {
                        deleteSwingHitConfigDataList.Add(item);
                    }
                }
                foreach (HitConfigData item in deleteSwingHitConfigDataList)
                {
                    blankConfigDataList.Remove(item);
                }
                StopBlankHistoryProcess();
            }
            catch (System.Exception e)
            {
                Debug.LogError("ReadBlankHistoryProcess Exception:" + e.ToString());
            }

            // Like the hit scan, the body has no earlier yield and completes in one coroutine
            // step.
            yield break;
        }
#endregion

        public void RefreashAddHitData()
        {
            
        }
        /// <summary>
        /// Upsert by swingVersion.id: the first entry with the same id is replaced and the method
        /// returns; otherwise the data is appended. This is a linear scan, so the cost grows with
        /// the list size.
        /// </summary>
        public void UpdateHitConfigData(HitConfigData _hitConfigData)
        {
            //在列表中的则更新,不在则插入
            for (int i = 0; i < hitConfigDataList.Count; i++)
            {
                if (hitConfigDataList[i].swingVersion.id.Equals(_hitConfigData.swingVersion.id))
                {
                    hitConfigDataList[i] = _hitConfigData;
                    return;
                }
            }
            hitConfigDataList.Add(_hitConfigData);
        }

        /// <summary>
        /// Blank-list counterpart of UpdateHitConfigData, matching on swingVersion.id in the same
        /// way.
        /// </summary>
        public void Blank_UpdateHitConfigData(HitConfigData _hitConfigData)
        {
            for (int i = 0; i < blankConfigDataList.Count; i++)
            {
                if (blankConfigDataList[i].swingVersion.id.Equals(_hitConfigData.swingVersion.id))
                {
                    blankConfigDataList[i] = _hitConfigData;
                    return;
                }
            }
            blankConfigDataList.Add(_hitConfigData);
        }

        /// <summary>
        /// Linear search of the hit list by swingVersion.id; it returns false when the list is
        /// empty.
        /// </summary>
        public bool isExistHitConfigDataList(string swingid)
        {
            for (int i = 0; i < hitConfigDataList.Count; i++)
            {
                if (swingid.Equals(hitConfigDataList[i].swingVersion.id))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Same linear search, over the blank list.
        /// </summary>
        public bool isExistBlankConfigDataList(string swingid)
        {
            for (int i = 0; i < blankConfigDataList.Count; i++)
            {
                if (swingid.Equals(blankConfigDataList[i].swingVersion.id))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// These three methods halt nothing; each only broadcasts its read-end event, with
        /// MessengerMode.DONT_REQUIRE_LISTENER passed.
        /// </summary>
        public void StopHitHistoryProcess()
        {
            Messenger.Broadcast(M_EVT_HITDATACONIFGLIST_READEND, MessengerMode.DONT_REQUIRE_LISTENER);
        }
        public void StopTestHistoryProcess()
        {
            Messenger.Broadcast(M_EVT_TESTDATACONIFGLIST_READEND, MessengerMode.DONT_REQUIRE_LISTENER);
        }
        public void StopBlankHistoryProcess()
        {
            Messenger.Broadcast(M_EVT_BLANKDATACONIFGLIST_READEND, MessengerMode.DONT_REQUIRE_LISTENER);
        }

        /// <summary>
        ///读取单个摆次的描述
        /// </summary>
        /// <param name="dirname"></param>
        /// <returns></returns>
        public HitConfigData ReadHitHistoryConfig(string dirname)
        {
            // Reads one swing folder's mapping from PersistentHitDataPath/dirname using
            // SwingMappingFileName, trying the .txt first and the .ts second, with the same
            // version migration as ReadUsersData.
            Dictionary<string, object> jsonDictionary = null;
            string path = string.Format("{0}/{1}/{2}.txt",
                CommonVariable.PersistentHitDataPath, dirname, CommonVariable.SwingMappingFileName);
            string path_ts = string.Format("{0}/{1}/{2}.ts",
                CommonVariable.PersistentHitDataPath, dirname, CommonVariable.SwingMappingFileName);
            if (File.Exists(path))
            {
                jsonDictionary = MonoSingleton<FileManager>.Instance.ReadJsonObject(path);
            }
            else
            {
                jsonDictionary = MonoSingleton<FileManager>.Instance.ReadEncryptZipJsonObject(path_ts);
            }

            if (jsonDictionary != null)
            {
                int dataVersionCode = jsonDictionary.GetInteger("DataVersionCode");
                // On a version mismatch the current code is stamped, the data is rewritten as .ts
                // and the .txt is deleted, so the folder holds only the encrypted mapping
                // afterwards.
                if (dataVersionCode != ClientConfig.DataVersionCode)
                {
                    if (jsonDictionary.ContainsKey("DataVersionCode"))
                    {
                        jsonDictionary.Remove("DataVersionCode");
                    }
                    jsonDictionary.Add("DataVersionCode", ClientConfig.DataVersionCode);

                    MonoSingleton<FileManager>.Instance.WriteEncryptZipJsonObject(path_ts, jsonDictionary);
                    if (File.Exists(path))
                    {
                        File.Delete(path);
                    }
                }
                // As with users, the object is built with the version code that was read from the
                // file, so its constructor can handle an older layout.
                return new HitConfigData(jsonDictionary, dataVersionCode);
            }
            return null;
        }
        /// <summary>
        ///读取单个摆次的描述
        /// </summary>
        /// <param name="dirname"></param>
        /// <returns></returns>
        public HitConfigData ReadBlankHistoryConfig(string dirname)
        {
            // Same procedure as the hit overload, under PersistentBlankDataPath with
            // BlankMappingFileName.
            Dictionary<string, object> jsonDictionary = null;
            string path = string.Format("{0}/{1}/{2}.txt",
                CommonVariable.PersistentBlankDataPath, dirname, CommonVariable.BlankMappingFileName);
            string path_ts = string.Format("{0}/{1}/{2}.ts",
                CommonVariable.PersistentBlankDataPath, dirname, CommonVariable.BlankMappingFileName);
            if (File.Exists(path))
            {
                jsonDictionary = MonoSingleton<FileManager>.Instance.ReadJsonObject(path);
            }
            else
            {
                jsonDictionary = MonoSingleton<FileManager>.Instance.ReadEncryptZipJsonObject(path_ts);
            }

            if (jsonDictionary != null)
            {
                int dataVersionCode = jsonDictionary.GetInteger("DataVersionCode");
                if (dataVersionCode != ClientConfig.DataVersionCode)
                {
                    if (jsonDictionary.ContainsKey("DataVersionCode"))
                    {
                        jsonDictionary.Remove("DataVersionCode");
                    }
                    jsonDictionary.Add("DataVersionCode", ClientConfig.DataVersionCode);

                    MonoSingleton<FileManager>.Instance.WriteEncryptZipJsonObject(path_ts, jsonDictionary);
                    if (File.Exists(path))
                    {
                        File.Delete(path);
                    }
                }
                return new HitConfigData(jsonDictionary, dataVersionCode);
            }
            return null;
        }
        /// <summary>
        /// 写入并加密
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        public bool WriteSwingMapping(HitConfigData data)
        {
            // The target path comes from the HitConfigData itself. The hit list is upserted only
            // when the write succeeds, so the list never gains an entry that failed to reach disk
            // here.
            string path_ts = data.getEncryptSwingMappingFileName();
            Dictionary<string, object> jsonDic = data.Serialize(ClientConfig.DataVersionCode);
            bool result = MonoSingleton<FileManager>.Instance.WriteEncryptZipJsonObject(path_ts, jsonDic);
            if (result)
            {
                UpdateHitConfigData(data);
            }
            return result;
        }
        /// <summary>
        /// 写入并加密
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        public bool WriteBlankSwingMapping(HitConfigData data)
        {
            // Blank counterpart of WriteSwingMapping: it uses the blank mapping path and upserts
            // the blank list only on success.
            string path_ts = data.getEncryptBlankMappingFileName();
            Dictionary<string, object> jsonDic = data.Serialize(ClientConfig.DataVersionCode);
            bool result = MonoSingleton<FileManager>.Instance.WriteEncryptZipJsonObject(path_ts, jsonDic);
            if (result)
            {
                Blank_UpdateHitConfigData(data);
            }
            return result;
        }
        #region
        #region 真正的挥杆数据 SwingClubData
        /// <summary>
        /// 读取击球数据
        /// </summary>
        /// <param name="configData"></param>
        /// <returns></returns>
        public SwingClubData ReadSwingClubData(HitConfigData configData)
        {
            // Reads the full swing data file for one mapping, with paths supplied by configData;
            // the .txt-then-.ts lookup and version migration match the other readers.
            Dictionary<string, object> jsonDictionary = null;
            string path = configData.GetSwingDataFileName();
            string path_ts = configData.GetEncryptSwingDataFileName();

            if (File.Exists(path))
            {
                jsonDictionary = MonoSingleton<FileManager>.Instance.ReadJsonObject(path);
            }
            else
            {
                jsonDictionary = MonoSingleton<FileManager>.Instance.ReadEncryptZipJsonObject(path_ts);
            }

            if (jsonDictionary != null)
            {
                int dataVersionCode = jsonDictionary.GetInteger("DataVersionCode");
                if (dataVersionCode != ClientConfig.DataVersionCode)
                {
                    if (jsonDictionary.ContainsKey("DataVersionCode"))
                    {
                        jsonDictionary.Remove("DataVersionCode");
                    }
                    jsonDictionary.Add("DataVersionCode", ClientConfig.DataVersionCode);

                    MonoSingleton<FileManager>.Instance.WriteEncryptZipJsonObject(path_ts, jsonDictionary);
                    if (File.Exists(path))
                    {
                        File.Delete(path);
                    }
                }
                // SwingClubData is built with the stored version code, the same pattern as the
                // other readers.
                return new SwingClubData(jsonDictionary, dataVersionCode);
            }
            return null;
        }

        /// <summary>
        /// The asynchronous path does no version migration. The handler receives whatever
        /// dictionary the FileManager reads, and a .txt file is neither rewritten nor deleted.
        /// </summary>
        public void AsyncReadSwingClubData(HitConfigData configData, FileReadTaskEventHandler handler)
        {
            string path = configData.GetSwingDataFileName();
            if (File.Exists(path))
            {
                MonoSingleton<FileManager>.Instance.AsyncReadJsonObject(path, handler);
            }
            else
            {
                path = configData.GetEncryptSwingDataFileName();
                MonoSingleton<FileManager>.Instance.AsyncReadEncryptZipJsonObject(path, handler);
            }
        }


        /// <summary>
        /// This method's body is the same as AsyncReadBlankClubData further down: it reads the
        /// blank data file, preferring the .txt, with no migration.
        /// </summary>
        public void AsyncReadBlankData(HitConfigData configData, FileReadTaskEventHandler handler)
        {
            string path = configData.GetBlankDataFileName();
            if (File.Exists(path))
            {
                MonoSingleton<FileManager>.Instance.AsyncReadJsonObject(path, handler);
            }
            else
            {
                path = configData.GetEncryptBlankDataFileName();
                MonoSingleton<FileManager>.Instance.AsyncReadEncryptZipJsonObject(path, handler);
            }
        }
        /// <summary>
        /// 读取SwingData数据文件
        /// </summary>
        /// <param name="configData"></param>
        /// <returns></returns>
        public string ReadSwingClubDataFromFile(HitConfigData configData)
        {
            // Goes through ReadSwingClubData, so migration can happen as a side effect; it returns
            // null when no data file yields JSON.
            SwingClubData swingClubData = ReadSwingClubData(configData);
            if (swingClubData != null)
            {
                return Json.Serialize(swingClubData);
            }
            return null;
        }

        /// <summary>
        /// Writes only the swing data file; neither the mapping nor hitConfigDataList is touched.
        /// </summary>
        public bool WriteSwingClubData(SwingClubData data, HitConfigData _hitConfigData)
        {
            string path_ts = _hitConfigData.GetEncryptSwingDataFileName();
            Dictionary<string, object> jsonDic = data.Serialize(ClientConfig.DataVersionCode);
            bool result = MonoSingleton<FileManager>.Instance.WriteEncryptZipJsonObject(path_ts, jsonDic);
            return result;
        }


        /// <summary>
        /// 异步存储真正的击球数据 停一次后需要保存真正的数据
        /// </summary>
        /// <returns></returns>
        public HitConfigData AsyncSaveSwingClubData(OpenDataType _openDataType, List<HitData> hitBufferDatas, Dictionary<HitState, int> hitStates, UserInfo userInfo, string title, string desc, string max_club_angle_speed, string max_thorax_turn_angle, string max_club_head_speed, FileWriteTaskEventHandler handler)
        {
            // Builds a new history entry from a finished recording and queues four asynchronous
            // writes: swing data, comment, snapshot and mapping. It returns the new HitConfigData
            // straight away, before those writes complete, and the same handler is passed to all
            // four writes.
            string path_ts;
            SwingClubData swingClubData = new SwingClubData();
            // The caller's list is assigned by reference. AsyncSaveBlankData, by contrast, builds
            // a new list.
            swingClubData.hitData = hitBufferDatas;

            Debug.LogErrorFormat("1#################grasp_ClubeStyle:{0}\thitter_Handedness:{1}\tpitcher_Handedness:{2}", userInfo.userBaseInfo.grasp_ClubeStyle, userInfo.userBaseInfo.hitter_Handedness, userInfo.userBaseInfo.pitcher_Handedness);
            // The handedness and bag changes below are made on the object FileSave.Copy returns,
            // not on userInfo.
            UserInfo tempUserInfo = FileSave.Copy(userInfo);
            // Clubs removed by DeleteUnengagedClubs are dropped only from the stored user, not
            // from the caller's.
            tempUserInfo.bagInfo.DeleteUnengagedClubs();
            // The same user object is assigned here and to the mapping later. The grip change
            // below happens before serialization, so both the swing data and the mapping store the
            // adjusted grip.
            swingClubData.userInfo = tempUserInfo;
            HitConfigData hitConfigData = new HitConfigData();
            hitConfigData.currentSwingType = _openDataType;
            hitConfigData.time = System.DateTime.Now;
            // time keeps the local clock, while swingDataCreateTime is a Unix timestamp taken from
            // the UTC equivalent of that same moment.
            hitConfigData.swingDataCreateTime = Utils.DateTimeToUnixTimestamp(hitConfigData.time.ToUniversalTime());

            // Pitcher recordings take the grip from pitcher_Handedness; every other OpenDataType
            // takes it from hitter_Handedness.
            if (_openDataType == OpenDataType.Pitcher)
            {
                tempUserInfo.userBaseInfo.grasp_ClubeStyle = tempUserInfo.userBaseInfo.pitcher_Handedness;
            }
            else
            {
                tempUserInfo.userBaseInfo.grasp_ClubeStyle = tempUserInfo.userBaseInfo.hitter_Handedness;
            }

            Debug.LogErrorFormat("2#################grasp_ClubeStyle:{0}\thitter_Handedness:{1}\tpitcher_Handedness:{2}", tempUserInfo.userBaseInfo.grasp_ClubeStyle, tempUserInfo.userBaseInfo.hitter_Handedness, tempUserInfo.userBaseInfo.pitcher_Handedness);

            hitConfigData.userInfo = tempUserInfo;
            // The UTC offset is stored in hours. For example, an offset of +330 minutes gives 5.5,
            // and -300 minutes gives -5.
            hitConfigData.time_zone = (float)(System.TimeZone.CurrentTimeZone.GetUtcOffset(System.DateTime.Now).TotalMinutes) / 60F;
            hitConfigData.swingDescTitle = title;
            hitConfigData.swingDesc = desc;
            // The mapping shares the swing data's syncVersion, so both carry the same id. That id
            // is what the list upsert, the existence checks and the folder scan compare against.
            hitConfigData.swingVersion = swingClubData.syncVersion;

            path_ts = hitConfigData.GetEncryptSwingDataFileName();
            // Serialize runs immediately, so the dictionary reflects the user and hit data as they
            // stand at this call; only the file write is asynchronous.
            MonoSingleton<FileManager>.Instance.AsyncWriteEncryptZipJsonObject(path_ts, swingClubData.Serialize(ClientConfig.DataVersionCode), handler);

            // The three grade values are stored as the strings passed in, each with a fixed name
            // and unit; nothing here parses or validates them.
            SwingGrade _swingGrade = new SwingGrade();

            SwingGradeObject sgc1 = new SwingGradeObject("angle_speed", max_club_angle_speed, "deg/s");
            _swingGrade.gradeList.Add(sgc1);

            SwingGradeObject sgc2 = new SwingGradeObject("turn_angle", max_thorax_turn_angle, "deg");
            _swingGrade.gradeList.Add(sgc2);

            SwingGradeObject sgc3 = new SwingGradeObject("speed", max_club_head_speed, "km/hr");
            _swingGrade.gradeList.Add(sgc3);

            hitConfigData.swingGrade = _swingGrade;

            // A new, empty comment is saved so the comment file exists from the start, and its
            // syncVersion is recorded on the mapping.
            SwingComment swingComment = new SwingComment();
            hitConfigData.swingCommentVersion = swingComment.syncVersion;
            path_ts = hitConfigData.GetEncryptCommentFileName();
            MonoSingleton<FileManager>.Instance.AsyncWriteEncryptZipJsonObject(path_ts, swingComment.Serialize(ClientConfig.DataVersionCode), handler);

            SnapShotData snapShotData = new SnapShotData();
            hitConfigData.snapShotVersion = snapShotData.syncVersion;

            // The mapping records the snapshot object's version plus one version per entry in its
            // snapshot list, which starts as whatever a new SnapShotData holds.
            hitConfigData.snapShotVersionList = snapShotData.snapShotList.Select(f => f.syncVersion).ToList();
            // The snapshot file is written synchronously through WriteSnapShotData here, and then
            // again asynchronously to the same path just below.
            WriteSnapShotData(snapShotData, hitConfigData);
            path_ts = hitConfigData.GetEncryptSnapshotFileName();
            MonoSingleton<FileManager>.Instance.AsyncWriteEncryptZipJsonObject(path_ts, snapShotData.Serialize(ClientConfig.DataVersionCode), handler);

            // The mapping is serialized last, after swingGrade and every version field have been
            // set, so the mapping file carries all of them.
            path_ts = hitConfigData.getEncryptSwingMappingFileName();
            MonoSingleton<FileManager>.Instance.AsyncWriteEncryptZipJsonObject(path_ts, hitConfigData.Serialize(ClientConfig.DataVersionCode), handler);
            // The hit list is upserted immediately, without waiting for the asynchronous writes.
            // WriteSwingMapping, by contrast, upserts only after a successful write.
            UpdateHitConfigData(hitConfigData);
            return hitConfigData;
        }

        /// <summary>
        /// 保存RadarRawData
        /// </summary>
        /// <param name="str"></param>
        /// <returns></returns>
        public bool WriteRadarRawData(string str, HitConfigData _hitCofigData)
        {
            // Raw radar data is stored as an encrypted, zipped plain string, not as JSON, so it
            // carries no DataVersionCode.
            string path_ts = _hitCofigData.GetEncryptRadarRawDataFileName();
            bool result = MonoSingleton<FileManager>.Instance.WriteEncryptZipString(path_ts, str);
            return result;
        }

        public bool WriteFlightScopeData(RadarRealData data, HitConfigData _hitCofigData)
        {
            // Flight-scope data is serialized with the current version code, so
            // ReadFlightScopeData reads it back without migrating.
            string path_ts = _hitCofigData.GetEncryptFlightScopeFileName();
            Dictionary<string, object> jsonDic = data.Serialize(ClientConfig.DataVersionCode);
            bool result = MonoSingleton<FileManager>.Instance.WriteEncryptZipJsonObject(path_ts, jsonDic);
            return result;
        }

        public RadarRealData ReadFlightScopeData(HitConfigData _hitCofigData)
        {
            // Same .txt-then-.ts lookup and version migration as the other readers, using the
            // flight-scope file names from the mapping.
            Dictionary<string, object> jsonDictionary = null;
            string path = _hitCofigData.GetFlightScopeFileName();
            string path_ts = _hitCofigData.GetEncryptFlightScopeFileName();

            if (File.Exists(path))
            {
                jsonDictionary = MonoSingleton<FileManager>.Instance.ReadJsonObject(path);
            }
            else
            {
                jsonDictionary = MonoSingleton<FileManager>.Instance.ReadEncryptZipJsonObject(path_ts);
            }

            if (jsonDictionary != null)
            {
                int dataVersionCode = jsonDictionary.GetInteger("DataVersionCode");
                if (dataVersionCode != ClientConfig.DataVersionCode)
                {
                    if (jsonDictionary.ContainsKey("DataVersionCode"))
                    {
                        jsonDictionary.Remove("DataVersionCode");
                    }
                    jsonDictionary.Add("DataVersionCode", ClientConfig.DataVersionCode);

                    MonoSingleton<FileManager>.Instance.WriteEncryptZipJsonObject(path_ts, jsonDictionary);
                    if (File.Exists(path))
                    {
                        File.Delete(path);
                    }
                }
                return new RadarRealData(jsonDictionary, dataVersionCode);
            }
            return null;
        }

        public bool WriteSwingComment(SwingComment data, HitConfigData _hitCofigData)
        {
            // Returns true whatever WriteEncryptZipJsonObject reports, unlike the snapshot and
            // flight-scope writers, which pass the result on.
            string path_ts = _hitCofigData.GetEncryptCommentFileName();
            Dictionary<string, object> jsonDic = data.Serialize(ClientConfig.DataVersionCode);
            MonoSingleton<FileManager>.Instance.WriteEncryptZipJsonObject(path_ts, jsonDic);
            return true;
        }

        public SwingComment ReadSwingComment(HitConfigData _hitCofigData)
        {
            Dictionary<string, object> jsonDictionary = null;
            // Comment files follow the shared reader pattern: the .txt is preferred, and a version
            // mismatch moves the data to .ts.
            string path = _hitCofigData.GetCommentFileName();
            string path_ts = _hitCofigData.GetEncryptCommentFileName();

            if (File.Exists(path))
            {
                jsonDictionary = MonoSingleton<FileManager>.Instance.ReadJsonObject(path);
            }
            else
            {
                jsonDictionary = MonoSingleton<FileManager>.Instance.ReadEncryptZipJsonObject(path_ts);
            }

            if (jsonDictionary != null)
            {
                int dataVersionCode = jsonDictionary.GetInteger("DataVersionCode");
                if (dataVersionCode != ClientConfig.DataVersionCode)
                {
                    if (jsonDictionary.ContainsKey("DataVersionCode"))
                    {
                        jsonDictionary.Remove("DataVersionCode");
                    }
                    jsonDictionary.Add("DataVersionCode", ClientConfig.DataVersionCode);

                    MonoSingleton<FileManager>.Instance.WriteEncryptZipJsonObject(path_ts, jsonDictionary);
                    if (File.Exists(path))
                    {
                        File.Delete(path);
                    }
                }
                return new SwingComment(jsonDictionary, dataVersionCode);
            }
            return null;
        }

        public bool WriteSnapShotData(SnapShotData data, HitConfigData _hitCofigData)
        {
            // The snapshot data goes to the path the mapping provides; the returned bool is the
            // FileManager's own result.
            string path_ts = _hitCofigData.GetEncryptSnapshotFileName();
            Dictionary<string, object> jsonDic = data.Serialize(ClientConfig.DataVersionCode);
            bool result = MonoSingleton<FileManager>.Instance.WriteEncryptZipJsonObject(path_ts, jsonDic);
            return result;
        }

        public SnapShotData ReadSnapShotData(HitConfigData _hitCofigData)
        {
            Dictionary<string, object> jsonDictionary = null;
            // Reads the snapshot index with the same .txt-then-.ts lookup and migration used
            // throughout this class.
            string path = _hitCofigData.GetSnapshotFileName();
            string path_ts = _hitCofigData.GetEncryptSnapshotFileName();

            if (File.Exists(path))
            {
                jsonDictionary = MonoSingleton<FileManager>.Instance.ReadJsonObject(path);
            }
            else
            {
                jsonDictionary = MonoSingleton<FileManager>.Instance.ReadEncryptZipJsonObject(path_ts);
            }

            if (jsonDictionary != null)
            {
                int dataVersionCode = jsonDictionary.GetInteger("DataVersionCode");
                if (dataVersionCode != ClientConfig.DataVersionCode)
                {
                    if (jsonDictionary.ContainsKey("DataVersionCode"))
                    {
                        jsonDictionary.Remove("DataVersionCode");
                    }
                    jsonDictionary.Add("DataVersionCode", ClientConfig.DataVersionCode);

                    MonoSingleton<FileManager>.Instance.WriteEncryptZipJsonObject(path_ts, jsonDictionary);
                    if (File.Exists(path))
                    {
                        File.Delete(path);
                    }
                }
                return new SnapShotData(jsonDictionary, dataVersionCode);
            }
            return null;
        }

        public byte[] ReadSnapShotImage(SnapShotObject _snapShotObject, HitConfigData _hitCofigData)
        {
            // Snapshot images are read as plain .jpg bytes from a SnapShot subfolder of the
            // swing's folder, with no encryption. For example, imageName "img1" resolves to
            // "<dir>/SnapShot/img1.jpg". The method returns null when Utils.GetSwingDataDirName
            // gives null.
            string dirName = Utils.GetSwingDataDirName(_hitCofigData);
            if (dirName != null)
            {
                string path = string.Format("{0}/SnapShot/{1}.jpg", dirName, _snapShotObject.imageName);
                byte[] buffer = FileHelper.GetNormalBuffer(path);
                return buffer;
            }
            return null;
        }
 #endregion
        #region Test History-Positive
        /// <summary>
        /// 保存步骤测试数据
        /// </summary>
        /// <param name="testConfigData"></param>
        /// <param name="step"></param>
        /// <param name="_swingClubData"></param>
        /// <param name="handler"></param>
        public void AsyncSaveTestHitData(TestConfigData testConfigData, int step, SwingClubData _swingClubData, FileWriteTaskEventHandler handler)
        {
            // Each test step gets its own data file, with its path derived from the step index by
            // TestConfigData; the write is queued asynchronously with the caller's handler.
            string path_ts = testConfigData.GetEncryptTestStepDataFileName(step);
            Dictionary<string, object> jsonDic = _swingClubData.Serialize(ClientConfig.DataVersionCode);
            MonoSingleton<FileManager>.Instance.AsyncWriteEncryptZipJsonObject(path_ts, jsonDic, handler);
        }

        /// <summary>
        /// 异步读取hit和grade的数据
        /// </summary>
        /// <param name="configData"></param>
        /// <param name="step"></param>
        /// <param name="handler"></param>
        public void AsyncReadTestData(TestConfigData configData, int step, FileReadTaskEventHandler handler)
        {
            // Prefers the plain .txt for the step and falls back to .ts. As with the other
            // asynchronous readers, no version migration happens.
            string path = configData.GetTestStepDataFileName(step);
            string path_ts = configData.GetEncryptTestStepDataFileName(step);

            if (File.Exists(path))
            {
                MonoSingleton<FileManager>.Instance.AsyncReadJsonObject(path, handler);
            }
            else
            {
                MonoSingleton<FileManager>.Instance.AsyncReadEncryptZipJsonObject(path_ts, handler);
            }
        }

        public bool WriteTestGaugeData(TestGaugeData data, TestConfigData _testCofigData)
        {
            // The test mapping is written first, which also upserts testConfigDataList on success.
            // The gauge data follows, and only the gauge write's result is returned.
            WriteTestMapping(_testCofigData);
            string path_ts = _testCofigData.GetEncryptTestGaugeDataFileName();
            Dictionary<string, object> jsonDic = data.Serialize(ClientConfig.DataVersionCode);
            bool result = MonoSingleton<FileManager>.Instance.WriteEncryptZipJsonObject(path_ts, jsonDic);
            return result;
        }

        public TestGaugeData ReadTestGaugeData(TestConfigData _testCofigData)
        {
            Dictionary<string, object> jsonDictionary = null;
            // Gauge data uses the shared .txt-then-.ts reader with migration.
            string path = _testCofigData.GetTestGaugeDataFileName();
            string path_ts = _testCofigData.GetEncryptTestGaugeDataFileName();

            if (File.Exists(path))
            {
                jsonDictionary = MonoSingleton<FileManager>.Instance.ReadJsonObject(path);
            }
            else
            {
                jsonDictionary = MonoSingleton<FileManager>.Instance.ReadEncryptZipJsonObject(path_ts);
            }

            if (jsonDictionary != null)
            {
                int dataVersionCode = jsonDictionary.GetInteger("DataVersionCode");
                if (dataVersionCode != ClientConfig.DataVersionCode)
                {
                    if (jsonDictionary.ContainsKey("DataVersionCode"))
                    {
                        jsonDictionary.Remove("DataVersionCode");
                    }
                    jsonDictionary.Add("DataVersionCode", ClientConfig.DataVersionCode);

                    MonoSingleton<FileManager>.Instance.WriteEncryptZipJsonObject(path_ts, jsonDictionary);
                    if (File.Exists(path))
                    {
                        File.Delete(path);
                    }
                }
                return new TestGaugeData(jsonDictionary, dataVersionCode);
            }
            return null;
        }


        //------------testHistory
        public void ReadTestConfigList(bool isClear = false)
        {
            // Unlike the hit and blank loads, this runs synchronously on the caller's thread, with
            // no coroutine.
            ReadTestConfigListProcess(isClear);
        }

        /// <summary>
        /// Reads one test folder's mapping from PersistentTestDataPath/dirName using
        /// TestMappingFileName, with the same migration as the other readers.
        /// </summary>
        public TestConfigData ReadTestMapping(string dirName)
        {
            Dictionary<string, object> jsonDictionary = null;
            string path = string.Format("{0}/{1}/{2}.txt",
                CommonVariable.PersistentTestDataPath, dirName, CommonVariable.TestMappingFileName);
            string path_ts = string.Format("{0}/{1}/{2}.ts",
                CommonVariable.PersistentTestDataPath, dirName, CommonVariable.TestMappingFileName);
            if (File.Exists(path))
            {
                jsonDictionary = MonoSingleton<FileManager>.Instance.ReadJsonObject(path);
            }
            else
            {
                jsonDictionary = MonoSingleton<FileManager>.Instance.ReadEncryptZipJsonObject(path_ts);
            }
            if (jsonDictionary != null)
            {
                int dataVersionCode = jsonDictionary.GetInteger("DataVersionCode");
                if (dataVersionCode != ClientConfig.DataVersionCode)
                {
                    if (jsonDictionary.ContainsKey("DataVersionCode"))
                    {
                        jsonDictionary.Remove("DataVersionCode");
                    }
                    jsonDictionary.Add("DataVersionCode", ClientConfig.DataVersionCode);

                    MonoSingleton<FileManager>.Instance.WriteEncryptZipJsonObject(path_ts, jsonDictionary);

                    if (File.Exists(path))
                    {
                        File.Delete(path);
                    }
                }
                return new TestConfigData(jsonDictionary, dataVersionCode);
            }
            return null;
        }

        public bool WriteTestMapping(TestConfigData data)
        {
            // The folder comes from Utils.GetTestDataDirName rather than from a name passed in.
            // Only the .ts mapping is written, and the test list is upserted only on success.
            string dirName = Utils.GetTestDataDirName(data);
            string path_ts = string.Format("{0}/{1}.ts",
                dirName, CommonVariable.TestMappingFileName);
            Dictionary<string, object> jsonDic = data.Serialize(ClientConfig.DataVersionCode);
            bool result = MonoSingleton<FileManager>.Instance.WriteEncryptZipJsonObject(path_ts, jsonDic);
            if (result)
            {
                UpdateTestConfigData(data);
            }
            return result;
        }

        /// <summary>
        /// Rebuilds or refreshes the test list from PersistentTestDataPath. It follows the same
        /// steps as the hit scan, but splits folder names directly on '_'.
        /// </summary>
        public void ReadTestConfigListProcess(bool isClear)
        {

            try
            {
                if (isClear)
                {
                    testConfigDataList.Clear();
                }
                if (!Directory.Exists(CommonVariable.PersistentTestDataPath))
                {
                    Directory.CreateDirectory(CommonVariable.PersistentTestDataPath);
                }
                DirectoryInfo dirinfo = new DirectoryInfo(CommonVariable.PersistentTestDataPath);
                List<string> swingidlist = new List<string>();
                if (dirinfo != null)
                {
                    DirectoryInfo[] dirs = dirinfo.GetDirectories();
                    foreach (DirectoryInfo item in dirs)
                    {
                        //hittaker_name_swingid_unixtimsep
                        string[] swingInfos = item.Name.Split(new char[] { '_' });
                        // For a folder named "a_b_c_d" the parts are a, b, c and d, and the test
                        // id is "c". "x_y_z" has only three parts and is skipped. With an extra
                        // underscore, as in "a_x_b_c_d", the id becomes "b".
                        if (swingInfos != null && swingInfos.Length >= 4)
                        {
                            string testid = swingInfos[2];
                            swingidlist.Add(testid);
                            if (!isExitTestConfigDataList(testid))
                            {
                                // The read goes through the singleton instance rather than calling
                                // ReadTestMapping on this object directly.
                                TestConfigData hitCode = Client.Utils.Singleton<DataManager>.Instance.ReadTestMapping(item.Name);
                                if (hitCode != null)
                                {
                                    // Test mappings in the DELETE state stay out of the list, but
                                    // their ids still count as present for the prune step.
                                    if (hitCode.testDataVersion.state == SyncDataProcesState.DELETE)
                                    {
                                        continue;
                                    }
                                    testConfigDataList.Add(hitCode);
                                }
                            }
                        }
                    }
                }
                //列表同步
                List<TestConfigData> deleteTestConfigDataList = new List<TestConfigData>();
                // Test entries whose ids no longer match any folder are collected here and removed
                // afterwards, for the same foreach reason as in the hit scan.
                foreach (TestConfigData item in testConfigDataList)
                {
                    bool bHas = swingidlist.Contains(item.testDataVersion.id);
                    if (!bHas)
                    {
                        deleteTestConfigDataList.Add(item);
                    }
                }
                foreach (TestConfigData item in deleteTestConfigDataList)
                {
                    testConfigDataList.Remove(item);
                }

                // The test read-end event fires only when the scan completes without an exception.
                StopTestHistoryProcess();
            }
            catch (System.Exception e)
            {
                Debug.LogError("ReadHitHistoryProcess Exception:" + e.ToString());
            }
            

        }

        /// <summary>
        /// Exposes the live test list, which ReadTestConfigListProcess, WriteTestMapping and
        /// UpdateTestConfigData change in place.
        /// </summary>
        public List<TestConfigData> TestConfigDataList
        { get { return testConfigDataList; } }


        /// <summary>
        /// Upsert keyed on testDataVersion.id: the first match is replaced, and an unknown id is
        /// appended.
        /// </summary>
        public void UpdateTestConfigData(TestConfigData _testConfigData)
        {
            //在列表中的则更新,不在则插入
            for (int i = 0; i < testConfigDataList.Count; i++)
            {
                if (testConfigDataList[i].testDataVersion.id.Equals(_testConfigData.testDataVersion.id))
                {
                    testConfigDataList[i] = _testConfigData;
                    return;
                }
            }
            testConfigDataList.Add(_testConfigData);
        }

        /// <summary>
        /// Linear search of the test list by testDataVersion.id; it returns false when the list is
        /// empty.
        /// </summary>
        public bool isExitTestConfigDataList(string testid)
        {
            for (int i = 0; i < testConfigDataList.Count; i++)
            {
                if (testid.Equals(testConfigDataList[i].testDataVersion.id))
                {
                    return true;
                }
            }
            return false;
        }
        #endregion
        #region Blank Test
        /// <summary>
        /// Uses the same files and steps as ReadBlankData below: the blank data file, with the .txt
        /// preferred and migration to .ts.
        /// </summary>
        public SwingClubData ReadBlankClubData(HitConfigData configData)
        {
            Dictionary<string, object> jsonDictionary = null;
            string path = configData.GetBlankDataFileName();
            string path_ts = configData.GetEncryptBlankDataFileName();

            if (File.Exists(path))
            {
                jsonDictionary = MonoSingleton<FileManager>.Instance.ReadJsonObject(path);
            }
            else
            {
                jsonDictionary = MonoSingleton<FileManager>.Instance.ReadEncryptZipJsonObject(path_ts);
            }

            if (jsonDictionary != null)
            {
                int dataVersionCode = jsonDictionary.GetInteger("DataVersionCode");
                if (dataVersionCode != ClientConfig.DataVersionCode)
                {
                    if (jsonDictionary.ContainsKey("DataVersionCode"))
                    {
                        jsonDictionary.Remove("DataVersionCode");
                    }
                    jsonDictionary.Add("DataVersionCode", ClientConfig.DataVersionCode);

                    MonoSingleton<FileManager>.Instance.WriteEncryptZipJsonObject(path_ts, jsonDictionary);
                    if (File.Exists(path))
                    {
                        File.Delete(path);
                    }
                }
                return new SwingClubData(jsonDictionary, dataVersionCode);
            }
            return null;
        }
        
        /// <summary>
        /// Asynchronous blank read: the .txt is used when it exists, otherwise the .ts, and no
        /// migration is done.
        /// </summary>
        public void AsyncReadBlankClubData(HitConfigData configData, FileReadTaskEventHandler handler)
        {
            string path = configData.GetBlankDataFileName();
            if (File.Exists(path))
            {
                MonoSingleton<FileManager>.Instance.AsyncReadJsonObject(path, handler);
            }
            else
            {
                path = configData.GetEncryptBlankDataFileName();
                MonoSingleton<FileManager>.Instance.AsyncReadEncryptZipJsonObject(path, handler);
            }
        }
        /// <summary>
        /// 读取blank数据文件
        /// </summary>
        /// <param name="configData"></param>
        /// <returns></returns>
        public string ReadBlankDataFromFile(HitConfigData configData)
        {
            // Goes through ReadBlankData, so a version migration may happen as a side effect; it
            // returns null when no blank data file is readable.
            SwingClubData swingClubData = ReadBlankData(configData);
            if (swingClubData != null)
            {
                return Json.Serialize(swingClubData);
            }
            return null;
        }

        public SwingClubData ReadBlankData(HitConfigData configData)
        {
            Dictionary<string, object> jsonDictionary = null;
            string path = configData.GetBlankDataFileName();
            string path_ts = configData.GetEncryptBlankDataFileName();

            if (File.Exists(path))
            {
                jsonDictionary = MonoSingleton<FileManager>.Instance.ReadJsonObject(path);
            }
            else
            {
                jsonDictionary = MonoSingleton<FileManager>.Instance.ReadEncryptZipJsonObject(path_ts);
            }

            if (jsonDictionary != null)
            {
                int dataVersionCode = jsonDictionary.GetInteger("DataVersionCode");
                if (dataVersionCode != ClientConfig.DataVersionCode)
                {
                    if (jsonDictionary.ContainsKey("DataVersionCode"))
                    {
                        jsonDictionary.Remove("DataVersionCode");
                    }
                    jsonDictionary.Add("DataVersionCode", ClientConfig.DataVersionCode);

                    MonoSingleton<FileManager>.Instance.WriteEncryptZipJsonObject(path_ts, jsonDictionary);
                    if (File.Exists(path))
                    {
                        File.Delete(path);
                    }
                }
                return new SwingClubData(jsonDictionary, dataVersionCode);
            }
            return null;
        }

        /// <summary>
        /// Writes only the blank data file; the blank list and the mapping are left untouched.
        /// </summary>
        public bool WriteBlankData(SwingClubData data, HitConfigData _hitConfigData)
        {
            string path_ts = _hitConfigData.GetEncryptBlankDataFileName();
            Dictionary<string, object> jsonDic = data.Serialize(ClientConfig.DataVersionCode);

            bool result = MonoSingleton<FileManager>.Instance.WriteEncryptZipJsonObject(path_ts, jsonDic);
            return result;
        }

        /// <summary>
        /// 异步存储真正的击球数据
        /// </summary>
        /// <returns></returns>
        public HitConfigData AsyncSaveBlankData(List<HitData> hitBufferDatas, Dictionary<HitState, int> hitStates, UserInfo userInfo, string title, string desc, string max_club_angle_speed, string max_thorax_turn_angle, string max_club_head_speed, FileWriteTaskEventHandler handler)
        {
            // Saves a blank session as two asynchronous writes, the data file and then the
            // mapping, using the caller's handler for both. No comment or snapshot files are
            // created, unlike in AsyncSaveSwingClubData.
            string path_ts;
            SwingClubData swingClubData = new SwingClubData();
            List<HitData> temphitBufferDatas = new List<HitData>();
            // A new list is built from the caller's items, so later adds or removes on
            // hitBufferDatas do not change what is stored; the HitData items themselves are
            // shared.
            foreach (HitData item in hitBufferDatas)
            {
                temphitBufferDatas.Add(item);
            }
            swingClubData.hitData = temphitBufferDatas;

            UserInfo tempUserInfo = FileSave.Copy(userInfo);
            // Blank sessions always take the grip from hitter_Handedness.
            tempUserInfo.userBaseInfo.grasp_ClubeStyle = tempUserInfo.userBaseInfo.hitter_Handedness;
            // When no current club is set, the first club's uid is used. This assumes the bag
            // holds at least one club, because FirstOrDefault yields null on an empty list.
            if (string.IsNullOrEmpty(tempUserInfo.bagInfo.currentClubId))
            {
                tempUserInfo.bagInfo.currentClubId = tempUserInfo.bagInfo.clubs.FirstOrDefault().uid;
            }
            // Unengaged clubs are removed only after the current club id has been settled.
            tempUserInfo.bagInfo.DeleteUnengagedClubs();
            swingClubData.userInfo = tempUserInfo;
            HitConfigData hitConfigData = new HitConfigData();
            hitConfigData.currentSwingType = OpenDataType.Blank;
            hitConfigData.time = System.DateTime.Now;
            // As in the swing save, time is local while swingDataCreateTime is a Unix timestamp of
            // the UTC equivalent.
            hitConfigData.swingDataCreateTime = Utils.DateTimeToUnixTimestamp(hitConfigData.time.ToUniversalTime());
            hitConfigData.userInfo = tempUserInfo;
            // The stored offset is in hours; for example, an offset of -480 minutes gives -8.
            hitConfigData.time_zone = (float)(System.TimeZone.CurrentTimeZone.GetUtcOffset(System.DateTime.Now).TotalMinutes) / 60F;
            hitConfigData.swingDescTitle = title;
            hitConfigData.swingDesc = desc;
            // The mapping's swingVersion is the data's syncVersion, so the blank list's upserts
            // and scans match on that shared id.
            hitConfigData.swingVersion = swingClubData.syncVersion;

            path_ts = hitConfigData.GetEncryptBlankDataFileName();
            MonoSingleton<FileManager>.Instance.AsyncWriteEncryptZipJsonObject(path_ts, swingClubData.Serialize(ClientConfig.DataVersionCode), handler);

            path_ts = hitConfigData.getEncryptBlankMappingFileName();
            MonoSingleton<FileManager>.Instance.AsyncWriteEncryptZipJsonObject(path_ts, hitConfigData.Serialize(ClientConfig.DataVersionCode), handler);

            // The blank list is updated immediately, before either asynchronous write has
            // finished.
            Blank_UpdateHitConfigData(hitConfigData);
            return hitConfigData;
        }
        #endregion
#endregion
        #endregion
#endregion
        /// <summary>
        /// Delegates to Utils.GetTableText with tableXmlDoc as it stands, since no document is
        /// loaded here.
        /// </summary>
        public string GetTableText(string text)
        {
            return Utils.GetTableText(text, tableXmlDoc);
        }
        /// <summary>
        /// Builds the service URLs from the URL table. The row with key 1 supplies the base, and
        /// each row's Url is appended to that base. The row's Type picks which UrlConfig field
        /// receives the result, and types without a branch are ignored. For example, a base B and a
        /// type-10 row with path P give LoginUrl = B + P. If several rows share a Type, the last
        /// one in iteration order wins.
        /// </summary>
        public void SetUrlConfig()
        {
            MT_Data_UrlConfig data = TableManager.Instance.TableUrlConfig.GetElement(1);
            UrlConfig.baseUrl = data.Url;

            // The base row itself is also visited, so it sets a field too if its Type matches one
            // of the branches.
            foreach (var item in TableManager.Instance.TableUrlConfig.Datas())
            {
                MT_Data_UrlConfig itemData = item.Value;
                string currentUtl = UrlConfig.baseUrl + itemData.Url;
                if (itemData.Type == 10)
                {
                    UrlConfig.LoginUrl = currentUtl;
                }
                else if (itemData.Type == 11)
                {
                    UrlConfig.LogoutUrl = currentUtl;
                }
                else if (itemData.Type == 12)
                {
                    UrlConfig.UserDataCheckUrl = currentUtl;
                }
                else if (itemData.Type == 15)
                {
                    UrlConfig.UpLoadSwingDataCheckUrl = currentUtl;
                }
                else if (itemData.Type == 16)
                {
                    UrlConfig.UpLoadSwingDataUrl = currentUtl;
                }
                else if (itemData.Type == 20)
                {
                    UrlConfig.UpLoadCommentDataUrl = currentUtl;
                }
                else if (itemData.Type == 25)
                {
                    UrlConfig.UpLoadSnapShotUrl = currentUtl;
                }
            }
        }
    }
}
