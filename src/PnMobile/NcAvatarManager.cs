/*
 * Keeps one shared registry of NcAvatar objects: each avatar made by CreateNcAvatar or
 * CreateShadowNcAvatar is added to a list, found by id in GetAvatar, and advanced when Update
 * runs. Instance creates a manager lazily, but any constructor call replaces the shared one.
 */
using System;
using System.Collections.Generic;

namespace PnMobile
{
    public class NcAvatarManager
    {
        private static NcAvatarManager instance = null;
        private NcAvatar defaultNcAvatar;
        private List<NcAvatar> ncAvatars = new List<NcAvatar>();


        public NcAvatarManager()
        {
            // Every new manager overwrites the static instance, so after a second construction
            // Instance returns the newer object.
            instance = this;
        }

        ~NcAvatarManager()
        {
            // Runs NclibAdapter.Release when the garbage collector finalizes this manager.
            NclibAdapter.Release();
        }

        public static NcAvatarManager Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new NcAvatarManager();
                }
                return instance;
            }
        }

        public NcAvatar DefaultNcAvatar
        {
            get
            {
                if (defaultNcAvatar == null)
                {
                    // Built on first access and registered in the list like any other avatar.
                    defaultNcAvatar = CreateNcAvatar();
                }
                return defaultNcAvatar;
            }
        }

        public NcAvatar GetAvatar(int avatarId)
        {
            // Linear scan: with duplicate ids the earliest-registered avatar wins, and null comes
            // back when nothing matches.
            for (int i = 0; i < ncAvatars.Count; i++)
            {
                if (ncAvatars[i].GetAvatarId() == avatarId)
                {
                    return ncAvatars[i];
                }
            }

            return null;
        }
        /// <summary>
        ///  shadow 는 view 에서 media 받을 수 있게 하려고.. 
        /// </summary>
        /// <returns>shadow ncavatar</returns>
        public NcAvatar CreateShadowNcAvatar(NcAvatar na)
        {
            NcAvatar avatar = new NcAvatar();
            avatar.Init(na);
            // Registering the shadow lets GetAvatar and Update reach it too.
            ncAvatars.Add(avatar);
            NLog.Log("create ncavatar , total count :" + ncAvatars.Count, null);

            return avatar;
        }
        public NcAvatar CreateNcAvatar()
        {
            NcAvatar avatar = new NcAvatar();
            avatar.Init();
            ncAvatars.Add(avatar);
            NLog.Log("create ncavatar , total count :" + ncAvatars.Count, null);

            return avatar;
        }

        public void Update()
        {
            for (int i = 0; i < ncAvatars.Count; i++)
            {
                NcAvatar avatar = ncAvatars[i];
                // Null entries are skipped rather than updated.
                if (avatar != null)
                {
                    avatar.Update();
                }
            }
        }
    }
}
