/*
 * Enables or disables body-display options according to the data model in use: the full skeleton
 * leaves every option on, upper body turns off one fixed set of positions, and kinematic sequence
 * (arm only) turns off a larger set. The upper-body set is a subset of the arm-only set. The model
 * comes from ClientConfig.modelType on the Swing page, from the current person's swing on Review,
 * and from the more limited of the two compared swings on Compare. Filt(IList<Toggle>) changes the
 * live toggles' interactable flags in place. Filt(bool[]) returns a filtered visibility array and
 * handles only Swing and Review.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System.Collections.Generic;
using System.Linq;
using Client.Utils;
using zalroVex.UI.Pad;
namespace UI.Pad.Swing
{
    
    public class ShowBodySettingFilter
    {
        public ShowBodySettingFilter()
        {
        }

        /// <summary>
        /// 根据版本锁定渲染的数据
        /// </summary>
        public void Filt(IList<Toggle> toggles)
        {
            // A null or empty list is ignored. Any non-empty list must hold at least 44 toggles,
            // because the filters index up to 43 through ElementAt, which throws past the end.
            if (toggles == null || toggles.Count <= 0)
                return;
            // Every toggle is re-enabled first because the filters only ever disable. Without
            // this, moving from an arm-only swing to a full-body one would leave the old toggles
            // locked.
            foreach (var toggle in toggles)
                toggle.interactable = true;
            //arm
            if ((ClientConfig.modelType == EnumModelType.KinematicSequence &&
                MonoSingleton<MainUIContext>.Instance.currentPage == PageType.Swing) ||
                (MonoSingleton<MainUIContext>.Instance.currentPage == PageType.Review &&
                PeopleMag.CurrentPeolpe.CurrentSwingClubData != null &&
                PeopleMag.CurrentPeolpe.CurrentSwingClubData.modelType == EnumModelType.KinematicSequence)
                )
            {
                // Swing uses the client's configured model. Review uses the model stored with the
                // current person's swing. A Review with no swing loaded falls through to no
                // filtering.
                FiltArmOnly(toggles);
            }
            else if ((ClientConfig.modelType == EnumModelType.UpperBody &&
                MonoSingleton<MainUIContext>.Instance.currentPage == PageType.Swing) ||
                (MonoSingleton<MainUIContext>.Instance.currentPage == PageType.Review &&
                PeopleMag.CurrentPeolpe.CurrentSwingClubData != null &&
                PeopleMag.CurrentPeolpe.CurrentSwingClubData.modelType == EnumModelType.UpperBody)
                )
            {
                // Upper body is tested only after kinematic sequence, so a state matching both
                // would get the stricter arm-only filter.
                FiltUpperBody(toggles);
            }
            else if (MonoSingleton<MainUIContext>.Instance.currentPage == PageType.Compare)
            {
                //如果有数据，只显示模型数据最小的
                EnumModelType modeltype = EnumModelType.FullBody;
                // On Compare a full-body swing on either side, or no swing on both sides, keeps
                // every option; otherwise the more limited model wins, so kinematic sequence (arm
                // only) is checked before upper body.
                if ((MonoSingleton<PeopleMag>.Instance.G_PeopleList[0].CurrentSwingClubData == null &&
                    MonoSingleton<PeopleMag>.Instance.G_PeopleList[1].CurrentSwingClubData == null)
                    ||
                    MonoSingleton<PeopleMag>.Instance.G_PeopleList[0].CurrentSwingClubData != null &&
                    MonoSingleton<PeopleMag>.Instance.G_PeopleList[0].CurrentSwingClubData.modelType == EnumModelType.FullBody ||
                    MonoSingleton<PeopleMag>.Instance.G_PeopleList[1].CurrentSwingClubData != null &&
                    MonoSingleton<PeopleMag>.Instance.G_PeopleList[1].CurrentSwingClubData.modelType == EnumModelType.FullBody
                    )
                {
                    // Because && binds tighter than ||, each side is tested as a null check paired
                    // with its model type. One null side plus one full-body side therefore still
                    // keeps everything.
                    modeltype = EnumModelType.FullBody;
                }
                else if (MonoSingleton<PeopleMag>.Instance.G_PeopleList[0].CurrentSwingClubData != null &&
                    MonoSingleton<PeopleMag>.Instance.G_PeopleList[0].CurrentSwingClubData.modelType == EnumModelType.KinematicSequence ||
                    MonoSingleton<PeopleMag>.Instance.G_PeopleList[1].CurrentSwingClubData != null &&
                    MonoSingleton<PeopleMag>.Instance.G_PeopleList[1].CurrentSwingClubData.modelType == EnumModelType.KinematicSequence
                    )
                {
                    // Example: side 0 UpperBody and side 1 KinematicSequence reaches this branch
                    // and gets the arm-only filter, not the upper-body one.
                    modeltype = EnumModelType.KinematicSequence;
                }
                else if (MonoSingleton<PeopleMag>.Instance.G_PeopleList[0].CurrentSwingClubData != null &&
                    MonoSingleton<PeopleMag>.Instance.G_PeopleList[0].CurrentSwingClubData.modelType == EnumModelType.UpperBody ||
                    MonoSingleton<PeopleMag>.Instance.G_PeopleList[1].CurrentSwingClubData != null &&
                    MonoSingleton<PeopleMag>.Instance.G_PeopleList[1].CurrentSwingClubData.modelType == EnumModelType.UpperBody
                    )
                {
                    // A single swing on one side with the other side empty lands here when that
                    // swing is upper body. If no branch matches, modeltype stays FullBody and
                    // nothing is disabled.
                    modeltype = EnumModelType.UpperBody;
                }

                // FullBody needs no call, since the reset above already enabled every toggle.
                if (modeltype == EnumModelType.UpperBody)
                    FiltUpperBody(toggles);
                else if (modeltype == EnumModelType.KinematicSequence)
                    FiltArmOnly(toggles);
            }

        }

        /// <summary>
        /// UpperBody
        /// </summary>
        /// <param name="toggles"></param>
        private void FiltUpperBody(IList<Toggle> toggles)
        {
            // Disables positions 11 through 16 inclusive, then the six single positions below.
            for (int i = 11; i <= 16; i++)
                toggles.ElementAt(i).interactable = false;
            toggles.ElementAt(20).interactable = false;
            toggles.ElementAt(21).interactable = false;
            toggles.ElementAt(25).interactable = false;
            toggles.ElementAt(26).interactable = false;
            toggles.ElementAt(42).interactable = false;
            toggles.ElementAt(43).interactable = false;
        }

        /// <summary>
        /// Arm only
        /// </summary>
        /// <param name="toggles"></param>
        private void FiltArmOnly(IList<Toggle> toggles)
        {
            // The arm-only set covers every upper-body position plus 0, 3, 4, 6, 8, 10, 18, 23,
            // 28, 30, 37 and 41.
            toggles.ElementAt(0).interactable = false;
            toggles.ElementAt(3).interactable = false;
            toggles.ElementAt(4).interactable = false;
            toggles.ElementAt(6).interactable = false;
            toggles.ElementAt(8).interactable = false;
            for (int i = 10; i <= 16; i++)
                toggles.ElementAt(i).interactable = false;
            toggles.ElementAt(18).interactable = false;
            toggles.ElementAt(20).interactable = false;
            toggles.ElementAt(21).interactable = false;
            toggles.ElementAt(23).interactable = false;
            toggles.ElementAt(25).interactable = false;
            toggles.ElementAt(26).interactable = false;
            toggles.ElementAt(28).interactable = false;
            toggles.ElementAt(30).interactable = false;
            toggles.ElementAt(37).interactable = false;
            toggles.ElementAt(41).interactable = false;
            toggles.ElementAt(42).interactable = false;
            toggles.ElementAt(43).interactable = false;
        }

        /// <summary>
        /// Filts the.
        /// </summary>
        /// <param name="toggles">Toggles.</param>
        public bool[] Filt(bool[] toggles)
        {
            // A null or empty array is returned as is. Any other array must be at least 44 long,
            // or the display filters throw IndexOutOfRangeException.
            if (toggles == null || toggles.Length <= 0)
                return toggles;
            // Same page and model test as the toggle overload, but there is no Compare branch, so
            // Compare input comes back unchanged.
            if ((ClientConfig.modelType == EnumModelType.KinematicSequence &&
                MonoSingleton<MainUIContext>.Instance.currentPage == PageType.Swing) ||
                (MonoSingleton<MainUIContext>.Instance.currentPage == PageType.Review &&
                PeopleMag.CurrentPeolpe.CurrentSwingClubData != null &&
                PeopleMag.CurrentPeolpe.CurrentSwingClubData.modelType == EnumModelType.KinematicSequence)
                )
            {
                return FiltArmOnlyDisplay(toggles);
            }
            else if ((ClientConfig.modelType == EnumModelType.UpperBody &&
                MonoSingleton<MainUIContext>.Instance.currentPage == PageType.Swing) ||
                (MonoSingleton<MainUIContext>.Instance.currentPage == PageType.Review &&
                PeopleMag.CurrentPeolpe.CurrentSwingClubData != null &&
                PeopleMag.CurrentPeolpe.CurrentSwingClubData.modelType == EnumModelType.UpperBody)
                )
            {
                return FiltUpperBodyDisplay(toggles);
            }
            // This path returns the caller's own array instance, while the filtered paths return a
            // new array. Callers cannot rely on always getting a copy.
            return toggles;
        }

        public bool[] FiltUpperBodyDisplay(bool[] toggles)
        {
            // Copying into a new array leaves the caller's flags untouched. Only positions in the
            // upper-body set turn false; true and false elsewhere are kept.
            var result = new bool[toggles.Length];
            System.Array.Copy(toggles, result, result.Length);
            for (int i = 11; i <= 16; i++)
                result[i] = false;
            result[20] = false;
            result[21] = false;
            result[25] = false;
            result[26] = false;
            result[42] = false;
            result[43] = false;
            return result;
        }

        /// <summary>
        /// Same copy-then-clear pattern with the arm-only position set, matching FiltArmOnly index
        /// for index.
        /// </summary>
        public bool[] FiltArmOnlyDisplay(bool[] toggles)
        {
            var result = new bool[toggles.Length];
            System.Array.Copy(toggles, result, result.Length);
            result[0] = false;
            result[3] = false;
            result[4] = false;
            result[6] = false;
            result[8] = false;
            for (int i = 10; i <= 16; i++)
                result[i] = false;
            result[18] = false;
            result[20] = false;
            result[21] = false;
            result[23] = false;
            result[25] = false;
            result[26] = false;
            result[28] = false;
            result[30] = false;
            result[37] = false;
            result[41] = false;
            result[42] = false;
            result[43] = false;
            return result;
        }
    }
}
