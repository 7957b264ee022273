/*
 * Drives DataManager across simulated restarts. Each test writes through the client's own calls,
 * flushes FileManager's queue, resets the scene and the DataManager singleton, and then checks
 * what the fresh instance reads back from the profile and swing files. The tests share one profile
 * file, so a test that needs a clean start deletes it first, and Dispose deletes it again
 * afterwards. ForgetUsers is also called from WebTests, so its reset has to leave no DataManager
 * behind for the next test class.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Client.Utils;
using UnityEngine;
using Xunit;
using zalroVex.Data;
using zalroVex.UI.Pad;
using DataUtils = zalroVex.Utls.Utils;

namespace zalroVex.Tests
{
    // The users job and the history save/load job through DataManager as the client uses it, and the rules they rest on:
    // data folder names, Unix time, a bad profile file, profile records with missing parts.
    public class DataJobsTests : IDisposable
    {
        /// <summary>
        /// Base path of the profile file. The .ts and .txt forms are made by appending those
        /// extensions, and the tamper test relies on both names.
        /// </summary>
        static readonly string UserFile = CommonVariable.PersistentUserDataPath + "/" + CommonVariable.UsersDataFileName;

        // A restart: queued writes land, the scene (FileManager, coroutine runner) goes, and a fresh DataManager reads the files.
        internal static DataManager Restart()
        {
            MonoSingleton<FileManager>.Instance.Flush();
            TestRun.NewScene();
            // GetField returns null if the private static field is renamed, and this line would
            // then throw NullReferenceException instead of resetting the singleton.
            typeof(Singleton<DataManager>).GetField("_instance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
            return Singleton<DataManager>.Instance;
        }

        /// <summary>
        /// The folder is created first because File.Delete throws DirectoryNotFoundException when
        /// the folder is absent. A missing file in an existing folder is no error, so both calls
        /// can run on a clean machine.
        /// </summary>
        internal static void DeleteUserFiles()
        {
            Directory.CreateDirectory(CommonVariable.PersistentUserDataPath);
            File.Delete(UserFile + ".ts");
            File.Delete(UserFile + ".txt");
        }

        /// <summary>
        /// xUnit makes a new instance for every test and disposes it afterwards, so every test in
        /// this class ends by forgetting the users.
        /// </summary>
        public void Dispose()
        {
            ForgetUsers();
        }

        // Later tests in this process start from no profile file and no DataManager.
        internal static void ForgetUsers()
        {
            MonoSingleton<FileManager>.Instance.Flush();
            DeleteUserFiles();
            typeof(Singleton<DataManager>).GetField("_instance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
        }

        /// <summary>
        /// Users are compared by their serialized form at the current data version, so a field lost
        /// in the round trip fails the test without being listed here.
        /// </summary>
        static string Json(Json_BasicInfo info)
        {
            return MiniJSON.Json.Serialize(info.Serialize(ClientConfig.DataVersionCode));
        }

        /// <summary>
        /// With no profile files, the fresh DataManager is expected to make a default coach with a
        /// bag, whose club 1 is current.
        /// </summary>
        [Fact]
        public void UsersJob_UserWithBodyAndBag_SavedReadBackFoundAppliedDeleted()
        {
            TestRun.NewScene();
            DeleteUserFiles();
            DataManager dm = Restart();
            UserInfo coach = dm.CurrentUser;
            Assert.Equal(UserType.Coach, coach.userBaseInfo.userType);
            Assert.NotEmpty(coach.bagInfo.clubs);
            Assert.Equal(1, dm.CurrentClubInfo.clubNum);

            // The body and club lengths 31.5, 47.25 and 33.5 are exact binary fractions, so exact
            // float equality holds after they pass through text.
            UserInfo user = new UserInfo();
            user.userBaseInfo.email = "ann_lee@example.com";
            user.userBaseInfo.firstName = "Ann";
            user.userBaseInfo.lastName = "Lee";
            user.userBaseInfo.coachID = coach.userBaseInfo.email;
            user.userBaseInfo.gender = GenderEnum.Female;
            user.userBaseInfo.hitter_Handedness = false;
            user.userBaseInfo.userHeightEnum = 5;
            user.bodyInfo.upperArm = 31.5f;
            user.bodyInfo.lowerLeg = 47.25f;
            user.bagInfo.Name = "Ann's bag";
            user.bagInfo.CreateDefaultClubs();
            user.bagInfo.clubs[0].clubLength = 33.5f;
            user.bagInfo.setCurrentClubByClubNum(1);
            dm.usersData.AddUser(user);
            dm.SaveUserData();

            // This restart reads the file written by SaveUserData; nothing of the in-memory user
            // is carried over.
            dm = Restart();
            UserInfo back = dm.usersData.GetUserInfoByID("ann_lee@example.com");
            Assert.NotNull(back);
            Assert.Equal(Json(user), Json(back));
            Assert.Equal(GenderEnum.Female, back.userBaseInfo.gender);
            Assert.False(back.userBaseInfo.hitter_Handedness);
            Assert.Equal(31.5f, back.bodyInfo.upperArm);
            Assert.Equal(47.25f, back.bodyInfo.lowerLeg);
            Assert.Equal(33.5f, back.bagInfo.clubs[0].clubLength);
            Assert.Equal(user.bagInfo.clubs.Count, back.bagInfo.clubs.Count);

            // Applied: the current bag and club follow the applied user, also after a restart.
            dm.usersData.CurrentApplyUser = back;
            Assert.Same(back, dm.CurrentApplyUser);
            Assert.Same(back.bagInfo, dm.CurrentBagInfo);
            Assert.Equal(back.bagInfo.GetCurrentClub().uid, dm.CurrentClubInfo.uid);
            // Applying a user leaves CurrentUser on the coach; only the applied user, bag and club
            // change.
            Assert.Equal(coach.userBaseInfo.email, dm.CurrentUser.userBaseInfo.email);
            dm.SaveUserData();
            dm = Restart();
            Assert.Equal("ann_lee@example.com", dm.CurrentApplyUser.userBaseInfo.email);

            // Deleted: marked DELETE with a new version, no longer found, the coach is applied; the same after a restart.
            long version = dm.CurrentApplyUser.syncVersion.versionNumber;
            // DelUser is given the applied user, so deleting it must also move the applied user
            // back to the coach.
            dm.usersData.DelUser(dm.CurrentApplyUser);
            Assert.Null(dm.usersData.GetUserInfoByID("ann_lee@example.com"));
            Assert.Equal(coach.userBaseInfo.email, dm.CurrentApplyUser.userBaseInfo.email);
            dm.SaveUserData();
            dm = Restart();
            Assert.Null(dm.usersData.GetUserInfoByID("ann_lee@example.com"));
            // The deleted record stays in userList, which look-ups by id skip. Single would throw
            // if it had been removed or saved twice.
            UserInfo gone = dm.usersData.userList.Single(u => u.userBaseInfo.email == "ann_lee@example.com");
            Assert.Equal(SyncDataProcesState.DELETE, gone.syncVersion.state);
            // The version is read before the delete, so a record at version 3 must come back at 4.
            Assert.Equal(version + 1, gone.syncVersion.versionNumber);
            Assert.Equal(coach.userBaseInfo.email, dm.CurrentApplyUser.userBaseInfo.email);
        }

        [Fact]
        public void HistoryJob_SavedSwingListedAfterRestart_SwingDataReadsBack()
        {
            TestRun.NewScene();
            DataManager dm = Restart();
            UserInfo user = dm.CurrentApplyUser;
            // The frame values change with i so that frames differ from each other, and a
            // read-back that shifted or reordered frames would fail the per-frame comparison
            // below.
            List<HitData> frames = new List<HitData>();
            for (int i = 0; i < 3; i++)
            {
                HitData frame = new HitData();
                frame.massCenter = new Vector3(i, 0.5f * i, -1.25f * i);
                frame.skeletonsData[(int)SkeletonType.Club].rotation = new Vector3(10f * i, 20.5f, -30f);
                frame.skeletonsData[(int)SkeletonType.LeftHand].angleSpeed = new Vector3(100f * i, -7.75f, 0.125f);
                frame.skeletonsData[(int)SkeletonType.Club].position = new Vector3(0.1f * i, 1.2f, 0.3f);
                frames.Add(frame);
            }
            List<FileTaskStatus> written = new List<FileTaskStatus>();
            // The callback records one status for each file written. Four are expected, all
            // Success.
            HitConfigData saved = dm.AsyncSaveSwingClubData(OpenDataType.Swing, frames, new Dictionary<HitState, int>(), user,
                "Title", "Desc", "1200", "45", "130", (name, type, status) => written.Add(status));
            // The status callbacks are delivered only through the player loop (FileManagerTests
            // shows none before a frame), so one frame must run after the flush before the count
            // is checked.
            MonoSingleton<FileManager>.Instance.Flush();
            UnityEngine.StandIn.PlayerLoop.RunFrame();
            Assert.Equal(4, written.Count);
            Assert.All(written, s => Assert.Equal(FileTaskStatus.Success, s));
            string swingFile = saved.GetEncryptSwingDataFileName();
            Assert.True(File.Exists(swingFile));
            // The coach's email must not appear in the file's text, so the swing file is not
            // stored as plain JSON.
            Assert.DoesNotContain(user.userBaseInfo.email, File.ReadAllText(swingFile));

            dm = Restart();
            // After the restart the swing must be found in the list by id alone; Single also fails
            // if the save was listed twice.
            HitConfigData listed = dm.HitConfigDataList.Single(c => c.swingVersion.id == saved.swingVersion.id);
            Assert.Equal("Title", listed.swingDescTitle);
            Assert.Equal("Desc", listed.swingDesc);
            Assert.Equal(OpenDataType.Swing, listed.currentSwingType);
            Assert.Equal(saved.swingDataCreateTime, listed.swingDataCreateTime);
            Assert.Equal(user.userBaseInfo.email, listed.userInfo.userBaseInfo.email);
            // The three grade strings passed to the save come back as the grade list, in the same
            // order.
            Assert.Equal(new[] { "1200", "45", "130" }, listed.swingGrade.gradeList.Select(g => g.value));
            Assert.Equal(swingFile, listed.GetEncryptSwingDataFileName());

            // Reading the frames needs the listed mapping, not the saved one, to prove the
            // reloaded config still points at the right file.
            SwingClubData data = dm.ReadSwingClubData(listed);
            Assert.Equal(saved.swingVersion.id, data.syncVersion.id);
            Assert.Equal(user.userBaseInfo.email, data.userInfo.userBaseInfo.email);
            Assert.Equal(frames.Count, data.hitData.Count);
            for (int i = 0; i < frames.Count; i++)
            {
                Assert.Equal(frames[i].massCenter, data.hitData[i].massCenter);
                Assert.Equal(frames[i].skeletonsData.Length, data.hitData[i].skeletonsData.Length);
                for (int k = 0; k < frames[i].skeletonsData.Length; k++)
                {
                    SkeletonData a = frames[i].skeletonsData[k], b = data.hitData[i].skeletonsData[k];
                    Assert.Equal(a.type, b.type);
                    Assert.Equal(a.position, b.position);
                    Assert.Equal(a.rotation, b.rotation);
                    Assert.Equal(a.angleSpeed, b.angleSpeed);
                }
            }
        }

        /// <summary>
        /// Unix time here is in milliseconds, so the 890 ms of the DateTime must survive both ways.
        /// </summary>
        [Fact]
        public void DataFolderNames_SplitBackIntoTakerNameIdTime_AndUnixTimeBothWays()
        {
            DateTime utc = new DateTime(2021, 3, 4, 5, 6, 7, 890, DateTimeKind.Utc);
            Assert.Equal(1614834367890L, DataUtils.DateTimeToUnixTimestamp(utc));
            // The converted value is compared in UTC, so the check does not depend on the
            // machine's time zone.
            Assert.Equal(utc, DataUtils.ConvertIntDateTime(1614834367890L).ToUniversalTime());

            // Underscores in the email or name must not shift the id out of part 2.
            HitConfigData config = new HitConfigData();
            config.userInfo = new UserInfo();
            config.userInfo.userBaseInfo.email = "a_b@x.com";
            config.userInfo.userBaseInfo.firstName = "Jo_e";
            config.swingDataCreateTime = 1614834367890L;
            string[] parts = DataUtils.GetSwingDataBaseInfo(Path.GetFileName(DataUtils.GetSwingDataDirName(config)));
            Assert.Equal(4, parts.Length);
            Assert.Equal(config.swingVersion.id, parts[2]);
            // Part 3 must be the create time set above, written in the same millisecond units as
            // DateTimeToUnixTimestamp.
            Assert.Equal(1614834367890L, long.Parse(parts[3]));

            // Without a create time the folder comes from the mapping's time, and must be the same after the mapping is read back.
            config.swingDataCreateTime = 0;
            config.time = new DateTime(2021, 3, 4, 5, 6, 7, 890, DateTimeKind.Local);
            // The config is serialized and rebuilt at the current data version, so the folder name
            // must be derivable from what the mapping stores, not from fields kept only in memory.
            HitConfigData back = new HitConfigData(config.Serialize(ClientConfig.DataVersionCode), ClientConfig.DataVersionCode);
            Assert.Equal(DataUtils.GetSwingDataDirName(config), DataUtils.GetSwingDataDirName(back));
        }

        /// <summary>
        /// The user name set to Kept must be lost: a damaged file is not partly read, and the
        /// restart builds the default coach again.
        /// </summary>
        [Fact]
        public void ProfileFile_TamperedFallsBackToCoach_PlainPartialRecordIsReadAndUpgraded()
        {
            TestRun.NewScene();
            DeleteUserFiles();
            DataManager dm = Restart();
            dm.usersData.userList[0].userBaseInfo.firstName = "Kept";
            dm.SaveUserData();
            byte[] bytes = File.ReadAllBytes(UserFile + ".ts");
            // Bits are flipped in a middle byte and in the last byte of the saved file, so a
            // reader that checks only the start or only the end still sees damage.
            bytes[bytes.Length / 2] ^= 0x5A;
            bytes[bytes.Length - 1] ^= 0x5A;
            File.WriteAllBytes(UserFile + ".ts", bytes);
            // ReadUsersData gives null for the damaged file; the DataManager already in memory is
            // not touched.
            Assert.Null(dm.ReadUsersData());
            dm = Restart();
            Assert.Equal("Test", dm.CurrentUser.userBaseInfo.firstName);
            Assert.Equal(UserType.Coach, dm.CurrentUser.userBaseInfo.userType);

            // A plain .txt profile wins over the .ts; missing keys and parts take their defaults; it is re-saved as .ts.
            File.WriteAllText(UserFile + ".txt",
                "{\"CurrentUserID\":\"p@x.com\",\"userList\":[{\"userBaseInfo\":{\"email\":\"p@x.com\",\"firstName\":\"Pat\"}}]}");
            // This restart reads a profile that lists one user with only an email and a first
            // name.
            dm = Restart();
            UserInfo pat = dm.CurrentUser;
            Assert.Equal("Pat", pat.userBaseInfo.firstName);
            // A missing lastName reads as an empty string, not null.
            Assert.Equal(string.Empty, pat.userBaseInfo.lastName);
            // A missing body part takes the skeleton config's default upper arm length.
            Assert.Equal(SkeletonLenghtConfig.UpperAramLength, pat.bodyInfo.upperArm);
            // A record without a bag gets an empty club list; no default clubs are created.
            Assert.Empty(pat.bagInfo.clubs);
            Assert.Same(pat, dm.CurrentApplyUser);
            // Once read, the profile is saved back as .ts and the plain .txt file is removed, so
            // the next start reads the .ts.
            Assert.False(File.Exists(UserFile + ".txt"));
            Assert.Equal("Pat", dm.ReadUsersData().CurrentUser.userBaseInfo.firstName);
        }
    }
}
