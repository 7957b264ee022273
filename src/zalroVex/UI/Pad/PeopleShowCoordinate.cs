/*
 * Shows or hides small coordinate-axis objects on body and club parts of one or two people.
 * showCoordinate takes a clicked object whose name starts with a digit and turns that digit into a
 * SkeletonTypeCoordinate. It then asks addCoordinate to act for person 1 and, in Compare state,
 * for person 2. addCoordinate finds the matching entries in the coordinates array and either
 * toggles an existing child named "coordinate" or builds one with singleItem.
 * synchronizationCoordination copies person 1's axis objects onto person 2, and addCoordinate1
 * toggles or builds axis objects from per-person object arrays and two prefabs.
 */
using System;
using Client.Utils;
using UnityEngine;

namespace zalroVex.UI.Pad
{
    public class PeopleShowCoordinate : MonoSingleton<PeopleShowCoordinate>
    {
        /// <summary>
        /// Each entry ties one skeleton part to its person-1 and person-2 anchor objects and to the
        /// prefab and local transform used for its axis object.
        /// </summary>
        [SerializeField]
        public Coordinate[] coordinates;
        [SerializeField]
        private GameObject coordinatePreb1;
        [SerializeField]
        private GameObject coordinatePreb2;
        [SerializeField]
        private GameObject[] bodyShowItemList1;
        [SerializeField]
        private GameObject[] bodyShowItemList2;
        /// <summary>
        /// Set by addCoordinate1 to the list for the person being handled; with any other person
        /// type it keeps the list from the previous call.
        /// </summary>
        private GameObject[] bodyShowItemList;
        private PeopleType peopleType = PeopleType.None;
        private int people2LyerIndex;

        [SerializeField]
        private Vector3[] offsetPos;

        /// <summary>
        /// Child name used to find an existing axis object; singleItem and addCoordinate1 name new
        /// objects "coordinate" so later lookups match.
        /// </summary>
        private string coordintateIconName = "coordinate";


        [ContextMenu("Change Font")]
        public void ResetPosition()
        {

        }

        void Start()
        {
            // Layer index resolved from the name "people2" and applied to person-2 objects built
            // in addCoordinate1; NameToLayer returns -1 if no such layer is defined.
            people2LyerIndex = LayerMask.NameToLayer(PeopleType.people2.ToString());
        }

        public void showCoordinate(GameObject currentObject, bool value)
        {
            // The name must start with a digit. For example, "2..." gives 2, which is ClubeHead. A
            // non-digit first character makes int.Parse throw FormatException, and an empty name
            // makes Substring throw.
            SkeletonTypeCoordinate SkeletonTypeCoordinate = getSequeceNumber(currentObject.name);
            //从第一个人开始显示
            addCoordinate(PeopleType.people1, SkeletonTypeCoordinate, value);
            if (PeopleMag.It.SystemState == SystemState.Compare)
            {
                addCoordinate(PeopleType.people2, SkeletonTypeCoordinate, value);
            }
            //是显示的是点击杆头，就显示所有的杆轨迹球
            if (SkeletonTypeCoordinate == SkeletonTypeCoordinate.ClubeHead)
            {
                // ClubeHead also toggles ClubeHead2 for the same people, so both club-head axes
                // change together.
                addCoordinate(PeopleType.people1, SkeletonTypeCoordinate.ClubeHead2, value);
                if (PeopleMag.It.SystemState == SystemState.Compare)
                {
                   addCoordinate(PeopleType.people2, SkeletonTypeCoordinate.ClubeHead2, value);
                }
            }
        }

        private SkeletonTypeCoordinate getSequeceNumber(string name)
        {
            return (SkeletonTypeCoordinate)(int.Parse(name.Substring(0, 1)));
        }

        private void addCoordinate(PeopleType peopleType, SkeletonTypeCoordinate skeletonType, bool value)
        {
            if (peopleType == PeopleType.people1)
            {
                if (coordinates.Length == 0)
                {
                    return;
                }
                for (int i = 0; i < coordinates.Length; i++)
                {
                    // Every entry with the requested type is handled, so one type can drive
                    // several anchors.
                    if (skeletonType == coordinates[i].skeletonTypeCoordinate && coordinates[i].CorretionObject1 != null)
                    {
                        if (coordinates[i].CorretionObject1.transform.Find(coordintateIconName) != null)
                        {
                            coordinates[i].CorretionObject1.transform.Find(coordintateIconName).gameObject.SetActive(value);
                        }
                        else
                        {
                            // When hiding and no axis object exists yet, the method returns at
                            // once, which also ends the scan over the remaining entries.
                            if (!value)
                            {
                                return;
                            }
                            // The object is created only on the first show; later calls toggle it
                            // through the Find branch.
                            singleItem(coordinates[i], 1);
                        }
                    }
                }
            }
            else if (peopleType == PeopleType.people2)
            {
                if (coordinates.Length == 0)
                {
                    return;
                }
                for (int i = 0; i < coordinates.Length; i++)
                {
                    if (skeletonType == coordinates[i].skeletonTypeCoordinate && coordinates[i].CorretionObject1 != null)
                    {
                        if (coordinates[i].CorretionObject2.transform.Find(coordintateIconName) != null)
                        {
                            coordinates[i].CorretionObject2.transform.Find(coordintateIconName).gameObject.SetActive(value);
                        }
                        else
                        {
                            if (!value)
                            {
                                return;
                            }
                            singleItem(coordinates[i], 2);
                        }
                    }
                }
            }
        }



        private void addCoordinate1(PeopleType peopleType, SkeletonTypeCoordinate skeletonType, bool value)
        {
            if (peopleType == PeopleType.people1)
            {
                bodyShowItemList = bodyShowItemList1;
            }
            else if (peopleType == PeopleType.people2)
            {
                bodyShowItemList = bodyShowItemList2;
            }
            // skeletonType is used as an array index, so bodyShowItemList and offsetPos need an
            // entry at every enum value used, up to 6 for ClubeHead2.
            if (bodyShowItemList[(int)skeletonType] != null)
            {
                //存在即可关闭显示
                if (bodyShowItemList[(int)skeletonType].transform.Find(coordintateIconName) != null)
                {
                    bodyShowItemList[(int)skeletonType].transform.Find(coordintateIconName).gameObject.SetActive(value);
                }
                else
                {
                    if (value == false)
                    {
                        return;
                    }
                    GameObject coordinatesGameObject = null;
                    //选择添加的坐标系
                    if (skeletonType == SkeletonTypeCoordinate.Head)
                    {
                        coordinatesGameObject = GameObject.Instantiate(coordinatePreb1.gameObject, Vector3.zero, Quaternion.identity);
                    }
                    else if (skeletonType == SkeletonTypeCoordinate.Spine || skeletonType == SkeletonTypeCoordinate.Hips || skeletonType == SkeletonTypeCoordinate.Back)
                    {
                        // Spine, Hips and Back use the second prefab; Head and every other type
                        // use the first.
                        coordinatesGameObject = GameObject.Instantiate(coordinatePreb2.gameObject, Vector3.zero, Quaternion.identity);
                    }
                    else
                    {
                        coordinatesGameObject = GameObject.Instantiate(coordinatePreb1.gameObject, Vector3.zero, Quaternion.identity);
                    }
                    //设置父类
                    coordinatesGameObject.transform.parent = bodyShowItemList[(int)skeletonType].transform;
                    // Only person-2 objects get a layer here; person-1 objects keep the prefab's
                    // layer.
                    if (peopleType == PeopleType.people2)
                    {
                        coordinatesGameObject.layer = people2LyerIndex;
                    }
                    //设置位置
                    coordinatesGameObject.transform.localPosition = offsetPos[(int)skeletonType];
                    //修改名称
                    coordinatesGameObject.name = "coordinate";

                    //坐标系做些特殊处理
                    if (skeletonType == SkeletonTypeCoordinate.Head)
                    {
                        // Per-type local rotation and scale: Head turns 90 degrees about Y, both
                        // club heads turn 180 degrees, and Hips, Back and Spine shrink to 0.2
                        // scale.
                        coordinatesGameObject.transform.localRotation = Quaternion.Euler(0, 90, 0);
                    }
                    if (skeletonType == SkeletonTypeCoordinate.Hips)
                    {
                        coordinatesGameObject.transform.localRotation = Quaternion.Euler(0, 0, 0);
                        coordinatesGameObject.transform.localScale = new Vector3(0.2f, 0.2f, 0.2f);
                    }
                    if (skeletonType == SkeletonTypeCoordinate.Back)
                    {
                        coordinatesGameObject.transform.localRotation = Quaternion.Euler(0, 0, 0);
                        coordinatesGameObject.transform.localScale =new Vector3(0.2f, 0.2f, 0.2f);
                    }
                    if (skeletonType == SkeletonTypeCoordinate.ClubeHead)
                    {
                        coordinatesGameObject.transform.localRotation = Quaternion.Euler(0, 180, 0);
                    }
                    if (skeletonType == SkeletonTypeCoordinate.ClubeHead2)
                    {
                        coordinatesGameObject.transform.localRotation = Quaternion.Euler(0, 180, 0);
                    }
                    //脊线是弯曲的球状
                    if (skeletonType == SkeletonTypeCoordinate.Spine)
                    {
                        coordinatesGameObject.transform.localScale = new Vector3(0.2f, 0.2f, 0.2f);
                    }
                }
            }
        }

        //同步检查点
        public void synchronizationCoordination()
        {
            // Mirrors person 1 onto person 2 by presence, not visibility. Transform.Find also
            // finds inactive children, so a hidden person-1 object still leads to a person-2
            // object being created, and an existing person-2 object is left in its current state.
            for (int i = 0; i < coordinates.Length; i++)
            {
                if (coordinates[i] != null)
                {
                    if (coordinates[i].CorretionObject1.transform.Find("coordinate") != null)
                    {

                        if (coordinates[i].CorretionObject2.transform.Find("coordinate") == null)
                        {
                            singleItem(coordinates[i], 2);
                        }

                    }
                    else
                    {
                        // With no person-1 object, any person-2 object is hidden rather than
                        // destroyed.
                        if (coordinates[i].CorretionObject2.transform.Find("coordinate") != null)
                        {
                            coordinates[i].CorretionObject2.transform.Find("coordinate").gameObject.SetActive(false);
                        }

                    }

                }
            }
        }

        private void singleItem(Coordinate c, int k)
        {
            // Assigning transform.parent keeps the world pose, so the local position, scale and
            // rotation are set afterwards from the entry; rotation holds Euler angles in degrees.
            GameObject obj = GameObject.Instantiate(c.CorretionCoordinate) as GameObject;
            obj.name = "coordinate";
            if (k == 1)
            {
                obj.transform.parent = c.CorretionObject1.transform;
                // Person-1 copies go to layer 10 and person-2 copies to layer 9; setLayer applies
                // the same layer to all descendants.
                obj.layer = 10;
                setLayer(obj.transform, 10);
            }
            else
            {
                obj.transform.parent = c.CorretionObject2.transform;
                obj.layer = 9;
                setLayer(obj.transform, 9);
            }
            //设置位置
            obj.transform.localPosition = c.offset;
            obj.transform.localScale = c.scale;
            obj.transform.localRotation = Quaternion.Euler(c.rotation);

        }

        private void setLayer(Transform P,int k)
        {
            // Walks the children recursively but leaves the root itself unchanged, which is why
            // singleItem sets obj.layer separately.
            foreach (Transform child in P)
            {
                child.gameObject.layer = k;
                if(child.childCount>=1)
                {
                    setLayer(child, k);
                }
            }
        }

        [Serializable]
        public class Coordinate
        {
            public SkeletonTypeCoordinate skeletonTypeCoordinate;
            public GameObject CorretionObject1;
            public GameObject CorretionObject2;
            public GameObject CorretionCoordinate;
            public Vector3 offset;
            public Vector3 scale;
            public Vector3 rotation;
        }

        /// <summary>
        /// The integer values matter: showCoordinate parses them from object names and
        /// addCoordinate1 uses them as array indexes, from None = 0 to ClubeHead2 = 6.
        /// </summary>
        public enum SkeletonTypeCoordinate
        {
            None,
            Head,
            ClubeHead,
            Spine,
            Hips,
            Back,
            ClubeHead2,
        }

        private enum PeopleType
        {
            None,
            people1,
            people2,
        }



    }



}
