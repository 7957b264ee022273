/*
 * Holds a player's club bag: a list of clubs, the id and type of the current club, and a sync
 * version. It converts to and from a string-keyed dictionary for JSON. Lookups match clubs by uid,
 * name, club number or type and number. CreateDefaultClubs fills the list from the club table, and
 * DeleteUnengagedClubs trims it back to the current club.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using zalroVex.Utls;
using Client.Language;
using Client.MiniJson.Extension;


namespace zalroVex.Data
{
    [Serializable]
    public class BagInfo : Json_BasicInfo
    {
        /// <summary>
        /// The parameterless constructor replaces this with a generated id, and Deserialize
        /// replaces it with the stored one.
        /// </summary>
        public string uid = "default";
        private string name = string.Empty;
        public SyncVersion syncVersion;
        public string currentClubId = string.Empty;
        public List<ClubInfo> clubs;
        public int currentClubType;

        /// <summary>
        /// With null json nothing is read, so syncVersion and clubs stay null and uid stays
        /// "default".
        /// </summary>
        public BagInfo(System.Collections.Generic.Dictionary<string, object> json, int vercode)
        {
            Deserialize(json, vercode);
        }


        /// <summary>
        /// A new bag gets a fresh id, an empty sync version and an empty club list.
        /// </summary>
        public BagInfo()
        {
            syncVersion = new SyncVersion();
            uid = Utils.GenerateId();
            clubs = new List<ClubInfo>();
        }

        public string Name
        {
            get { return name; }
            set { name = value; }
        }

        public override Dictionary<string, object> Serialize(int vercode)
        {
            Dictionary<string, object> dic = new System.Collections.Generic.Dictionary<string, object>();
            // The sync version is nested as its own dictionary and the clubs as a list of
            // dictionaries, so both fields must be non-null here.
            dic.Set("syncVersion", syncVersion.Serialize(vercode));
            dic.SetString("uid", uid);
            dic.SetString("name", name);
            dic.SetString("currentClubId", currentClubId);
            var clubsDic = clubs.Select(c => c.Serialize(vercode)).ToList();
            dic.Set("clubs", clubsDic);
            dic.SetInteger("currentClubType", currentClubType);
            return dic;
        }

        public override void Deserialize(System.Collections.Generic.Dictionary<string, object> json, int vercode)
        {
            if (json == null) return;
            syncVersion = new SyncVersion(json.Get<Dictionary<string, object>>("syncVersion"), vercode);
            uid = json.GetString("uid");
            name = json.GetString("name");
            currentClubId = json.GetString("currentClubId");
            var clubsObj = json.Get<List<object>>("clubs");
            // The club list is rebuilt from scratch and replaces any previous list.
            clubs = clubsObj.Select(o => new ClubInfo(o as Dictionary<string, object>, vercode)).ToList();
            currentClubType = json.GetInteger("currentClubType");
        }

        public ClubInfo GetCurrentClub()
        {
            // Returns null when there is no current id, no list, or no club with that uid.
            if (!String.IsNullOrEmpty(currentClubId) && clubs != null)
            {
                for (int i = 0; i < clubs.Count; i++)
                {
                    if (clubs[i].uid.Equals(currentClubId))
                    {
                        return clubs[i];
                    }
                }
            }
            return null;
        }
        public ClubInfo GetRealCurrentClub()
        {
            // Same lookup as GetCurrentClub.
            if (!String.IsNullOrEmpty(currentClubId) && clubs != null)
            {
                for (int i = 0; i < clubs.Count; i++)
                {
                    if (clubs[i].uid.Equals(currentClubId))
                        return clubs[i];
                }
            }
            return null;
        }
        public ClubInfo GetClubByID(string id)
        {
            // First club whose uid equals id, or null.
            foreach(ClubInfo info in clubs)
            {
                if(info.uid == id)
                    return info;
            }
            return null;
        }
        public void setCurrentClubByName(string name)
        {
            // There is no break, so if several clubs share the name the last one wins. Both the id
            // and the type are updated, and with no match nothing changes.
            foreach (ClubInfo info in clubs)
            {
                if (name == info.Name)
                {
                    currentClubId = info.uid;
                    currentClubType = info.clubNum;
                }
            }
        }

        public int GetCurrentClubNum()
        {
            // Only an exactly empty id gives -1. Otherwise the current id must match a club,
            // because the result is dereferenced.
            if (currentClubId == string.Empty)
            {
                return -1;
            }

            return GetClubByID(currentClubId).clubNum;
        }

        public void setCurrentClubByClubNum(int Num)
        {
            // Takes the first matching club and updates only the id; currentClubType is left as it
            // was.
            foreach (ClubInfo info in clubs)
            {
                if (Num == info.clubNum)
                {
                    currentClubId = info.uid;
                    break;
                }
            }
        }

        private string getCurrentLanguage_ClubName(string _name)
        {
            string clubName = string.Empty;
            // Maps a display name to a language key suffix. For example, "7 Iron" gives "7Iron"
            // and the key "PopWnd.SelectClub.7Iron". An unmatched name leaves the suffix empty.
            if (_name == "Driver") { clubName = "1Wood"; }
            else if (_name == "3 Wood") { clubName = "3Wood"; }
            else if (_name == "HyBrid") { clubName = "1HyBrid"; }
            else if (_name == "3 Iron") { clubName = "3Iron"; }
            else if (_name == "4 Iron") { clubName = "4Iron"; }
            else if (_name == "5 Iron") { clubName = "5Iron"; }
            else if (_name == "6 Iron") { clubName = "6Iron"; }
            else if (_name == "7 Iron") { clubName = "7Iron"; }
            else if (_name == "8 Iron") { clubName = "8Iron"; }
            else if (_name == "9 Iron") { clubName = "9Iron"; }
            else if (_name == "PW") { clubName = "1Wedge"; }
            else if (_name == "SW") { clubName = "2Wedge"; }

            return LocalLanguage.instance.GetValue("PopWnd.SelectClub." + clubName);
        }

        public string GetCurrentClubName()
        {
            if (currentClubId == string.Empty)
            {
                return string.Empty;
            }
            // Returns the stored ClubName, not a localized one, so it gives the same result as
            // GetCurrentClubNameEn.
            return GetClubByID(currentClubId).ClubName;
        }

        public string GetCurrentClubNameEn()
        {
            if (currentClubId == string.Empty)
            {
                return string.Empty;
            }
            return GetClubByID(currentClubId).ClubName;
        }

        public ClubInfo GetClubByTypeNumber(EnumClub type, string number)
        {
            foreach (ClubInfo info in clubs)
            {
                // Both type and number must match; number must not be null because Equals is
                // called on it.
                if (info.type == type && number.Equals(info.number))
                {
                    return info;
                }
            }
            return null;
        }

        public void RemoveClub(ClubInfo info)
        {
            // A null argument is ignored; List.Remove drops the first occurrence and does nothing
            // if the club is absent.
            if (info != null)

                clubs.Remove(info);

        }

        public void CreateDefaultClubs()
        {
            // Clears the existing list in place and adds one club with a fresh uid per non-null
            // table row. currentClubId is not reset, so it may no longer match any club.
            var list = clubs;
            list.Clear();

            MT_Table_Club tableClub = Client.TableConversion.TableManager.Instance.TableClub;
            foreach (var item in tableClub.Datas())
            {
                var key = item.Key;
                MT_Data_Club mtClubData = item.Value;
                if (mtClubData != null)
                {
                    var clubData = new ClubInfo(mtClubData);
                    list.Add(clubData);
                }
            }

        }
        public void DeleteUnengagedClubs()
        {
            // The ids are copied first so that clubs can be removed without changing the
            // collection being enumerated. Only the club whose uid equals currentClubId survives;
            // with an empty id every club is removed.
            var ids = clubs.Select(o => o.uid).ToList();
            foreach (var dbKey in ids)
            {
                if (dbKey.Equals(currentClubId))
                    continue;
                var removeClub = GetClubByID(dbKey);
                if (removeClub != null)
                {
                    RemoveClub(removeClub);
                }
            }
        }

    }
}
