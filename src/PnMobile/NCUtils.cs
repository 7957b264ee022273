/*
 * Models a skeleton as a tree of NcBone nodes and binds scene transforms to its 21 main bone slots
 * by name. Each bone keeps a world rotation and position and derives from them its local rotation,
 * a world-to-local rotation and a world-to-local matrix, built from the parent's cached values.
 * The recursive Set methods start at a root and update a parent before they descend to its
 * children, so a child always reads its parent's values from the same pass. SetWorldPosition
 * builds its matrix from localQ, so the matrices hold the current frame's rotation only when
 * rotations are set before positions. A bone with no sensor mapping, or one with bad data, usually
 * copies its parent's pose.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

namespace PnMobile
{
    /// <summary>
    /// Node of the bone tree; it stores its parent and its children and the transforms derived for
    /// this frame.
    /// </summary>
    public class NcBone
    {
        private NcBone parent = null;
        public NcBone Parent { get { return parent; } }
        public string fakeName = "";

        private List<NcBone> childBones = new List<NcBone>();
        public List<NcBone> ChildBones { get { return childBones; } }


        private Vector3 defaultOffsetFromParent = Vector3.zero;
        private bool allowPosition = false;
        private bool allowRotation = true;
        /// <summary>
        /// Index into the per-bone input arrays (qs[boneId], qs[boneId*4], ps[boneId*3]) and into
        /// NcLibDef.NcBoneIdToSensorTable; the value 999 makes the bone copy its parent in every
        /// Set method.
        /// </summary>
        public uint boneId;

        //rotation of bone in world space.
        public Vector3 worldP = Vector3.zero;
        public Quaternion worldQ = Quaternion.identity;

        /// <summary>
        /// Rotation relative to the parent, equal to parent.WolrdToLocalQ * worldQ, or to worldQ
        /// itself for a root.
        /// </summary>
        private Quaternion localQ;
        public Quaternion LocalQ { get { return localQ; } }
        private Vector3 localP;
        public Vector3 LocalP { get { return localP; } }

        /// <summary>
        /// Inverse of this bone's world rotation, built down the chain as Inverse(localQ) *
        /// parent.WolrdToLocalQ; children use it to turn their own world rotation into a local one.
        /// </summary>
        private Quaternion wolrdToLocalQ = Quaternion.identity;
        public Quaternion WolrdToLocalQ { get { return wolrdToLocalQ; } }

        /// <summary>
        /// Maps a world point into this bone's frame; SetWorldPosition of each child multiplies
        /// through it, so it has to be current before any child is positioned.
        /// </summary>
        private Matrix4x4 worldToLocalMatrix = new Matrix4x4();
        public Matrix4x4 WorldToLocalMatrix { get { return worldToLocalMatrix; } }

        public NcBone(uint boneId, string fakeName = "")
        {
            this.boneId = boneId;
            this.fakeName = fakeName;
        }

        public Vector3 DefaultOffsetFromParent
        {
            get { return defaultOffsetFromParent; }
            set
            {
                defaultOffsetFromParent = value;
            }
        }

        public bool AllowPosition
        {
            get { return allowPosition; }
            set
            {
                allowPosition = value;
            }
        }

        public bool AllowRotation
        {
            get { return allowRotation; }
            set
            {
                allowRotation = value;
            }
        }

        /// <summary>
        /// Set NC1.0 world rotation.
        /// </summary>
        /// <param name="worldQ">NC1.0 world rotation.</param>
        public void SetWorldRotation(Quaternion worldQ)
        {
            this.worldQ = worldQ;
            // A root has no parent frame, so its local rotation is its world rotation and only the
            // normalised inverse is cached.
            if (parent == null)
            {
                localQ = worldQ;
                wolrdToLocalQ = Quaternion.Inverse(localQ.NormallizeCustom());
            }
            else
            {
                // Example: a parent turned 90° about Y and this bone also at 90° about Y give
                // localQ = identity, and wolrdToLocalQ then equals the parent's.
                localQ = parent.WolrdToLocalQ * worldQ;
                wolrdToLocalQ = Quaternion.Inverse(localQ) * parent.WolrdToLocalQ;

                // This matrix holds rotation only; SetWorldPosition later replaces it with one
                // that includes the local translation.
                worldToLocalMatrix.SetTRS(Vector3.zero, Quaternion.Inverse(localQ.NormallizeCustom()), Vector3.one);
                worldToLocalMatrix = worldToLocalMatrix * parent.WorldToLocalMatrix;
            }
        }

        /// <summary>
        /// Copying the parent's world rotation makes localQ the identity; a root falls back to the
        /// identity rotation.
        /// </summary>
        public void SetWorldRotationAsParent()
        {
            if (parent != null)
            {
                SetWorldRotation(parent.worldQ);
            }
            else
            {
                SetWorldRotation(Quaternion.identity);
            }
        }

        /// <summary>
        /// Set Unity world postison
        /// </summary>
        public void SetWorldPosition(Vector3 worldP)
        {
            this.worldP = worldP;
            // For a root the local position equals the world position, and the matrix is the
            // inverse of TRS(worldP, localQ).
            if (parent == null)
            {
                localP = worldP;
                worldToLocalMatrix = new Matrix4x4();
                worldToLocalMatrix.SetTRS(localP, localQ.NormallizeCustom(), Vector3.one);
                worldToLocalMatrix = worldToLocalMatrix.inverse;
            }
            else
            {
                // Example: a parent at (0,1,0) with no rotation and worldP (0,2,0) give localP
                // (0,1,0).
                localP = parent.worldToLocalMatrix.MultiplyPoint(worldP);

                var myWorldMatrix = new Matrix4x4();
                myWorldMatrix.SetTRS(localP, localQ.NormallizeCustom(), Vector3.one);
                myWorldMatrix = myWorldMatrix.inverse;
                // Inverting this bone's local TRS and composing it after the parent's
                // world-to-local matrix gives a single world-to-local mapping for this bone's
                // children.
                worldToLocalMatrix = myWorldMatrix * parent.WorldToLocalMatrix;
            }
        }

        /// <summary>
        /// The bone takes its parent's world position, which gives a zero local offset; a root goes
        /// to the origin.
        /// </summary>
        public void SetWorldPositionAsParent()
        {
            if (parent != null)
            {
                SetWorldPosition(parent.worldP);
            }
            else
            {
                SetWorldPosition(Vector3.zero);
            }
        }

        /// <summary>
        /// The parent link is set again even when the child is already listed, but it is never
        /// added twice; a previous parent's child list is left unchanged.
        /// </summary>
        public void AddChild(NcBone child)
        {
            child.parent = this;
            if (!childBones.Contains(child))
            {
                childBones.Add(child);
            }
        }

        public void AddChild(params NcBone[] childs)
        {
            foreach (var child in childs)
            {
                child.parent = this;
                if (!childBones.Contains(child))
                {
                    childBones.Add(child);
                }
            }
        }

        /// <summary>
        /// Takes one Quaternion per bone, indexed by boneId. A mapped bone whose sample is NaN or
        /// zero keeps its previous rotation, while an unmapped bone copies its parent.
        /// </summary>
        public void SetWorldQuaternionsLhand(Quaternion[] qs)
        {
            if (boneId == 999u)
            {
                SetWorldRotationAsParent();
            }
            else
            {
                var q = qs[boneId];
                if (boneId < qs.Length && NcLibDef.NcBoneIdToSensorTable[boneId] > 0)
                {
                    if (!Math.IsNaN(q) && !q.IsZero())
                    {
                        SetWorldRotation(q);
                    }
                }
                else
                {
                    SetWorldRotationAsParent();
                }

            }

            for (int i = 0; i < childBones.Count; i++)
            {
                childBones[i].SetWorldQuaternionsLhand(qs);
            }
        }

        /// <summary>
        /// Set world rotation directly Base on NC 2.0 Result 
        /// </summary>
        /// <param name="qs">NC 2.0 Result</param>
        public void SetNcWorldRotation(float[] qs, Quaternion zerooutRotation)
        {
            if (boneId == 999u)
            {
                SetWorldRotationAsParent();
            }
            else if ((boneId * 4) < qs.Length)
            {
                Quaternion q = new Quaternion(qs[boneId * 4 + 0], qs[boneId * 4 + 1], qs[boneId * 4 + 2], qs[boneId * 4 + 3]);

                // The sample is flipped between left- and right-handed form before it is checked
                // and used.
                q = Math.FlipLRHandedRotation(q);
         
                if (boneId < NcLibDef.NcBoneIdToSensorTable.Length && NcLibDef.NcBoneIdToSensorTable[boneId] > 0)
                {
                    if (!Math.IsNaN(q) && !q.IsZero())
                    {
                        // zerooutRotation is multiplied on the left, so it turns the whole
                        // normalised result in world space. A NaN or zero sample makes the bone
                        // copy its parent, unlike SetWorldQuaternionsLhand, which keeps the old
                        // rotation.
                        SetWorldRotation(zerooutRotation * q.NormallizeCustom());
                    }
                    else
                    {
                        SetWorldRotationAsParent();
                    }
                }
                else
                {
                    SetWorldRotationAsParent();
                }
            }

            for (int i = 0; i < childBones.Count; i++)
            {
                childBones[i].SetNcWorldRotation(qs, zerooutRotation);
            }
        }

        /// <summary>
        /// Flat array of three floats per bone, flipped for handedness. zerooutRotation turns each
        /// position about the world origin, so 180° about Y takes (1,0,0) to (-1,0,0). NaN or
        /// unmapped bones take the parent's position.
        /// </summary>
        public void SetNcWorldPositions(float[] ps, Quaternion zerooutRotation)
        {
            if (boneId == 999u)
            {
                SetWorldPositionAsParent();
            }
            else if ((boneId * 3) < ps.Length)
            {
                var p = new Vector3(ps[boneId * 3 + 0], ps[boneId * 3 + 1], ps[boneId * 3 + 2]);
                p = Math.FlipLRHandedPosition(p);
                if (boneId < NcLibDef.NcBoneIdToSensorTable.Length && NcLibDef.NcBoneIdToSensorTable[boneId] > 0)
                {
                    if (!Math.IsNaN(p))
                    {
                        SetWorldPosition(zerooutRotation * p);
                    }
                    else
                    {
                        SetWorldPositionAsParent();
                    }
                }
                else
                {
                    SetWorldPositionAsParent();
                }

            }

            for (int i = 0; i < childBones.Count; i++)
            {
                childBones[i].SetNcWorldPositions(ps, zerooutRotation);
            }


        }

        /// <summary>
        /// Takes one Vector3 per bone and uses it as given, with no handedness flip and no zero-out
        /// rotation.
        /// </summary>
        public void SetNcWorldPositionsLhand(Vector3[] ps)
        {
            if (boneId == 999u)
            {
                SetWorldPositionAsParent();
            }
            else
            {
                var p = ps[boneId];

                if (boneId < NcLibDef.NcBoneIdToSensorTable.Length && NcLibDef.NcBoneIdToSensorTable[boneId] > 0)
                {
                    if (!Math.IsNaN(p))
                    {
                        SetWorldPosition(p);
                    }
                    else
                    {
                        SetWorldPositionAsParent();
                    }
                }
                else
                {
                    SetWorldPositionAsParent();
                }

            }

            for (int i = 0; i < childBones.Count; i++)
            {
                childBones[i].SetNcWorldPositionsLhand(ps);
            }
        }
    }

    public class NcAvatarBindHelper
    {
        /// <summary>
        /// A list shorter than 21 is cleared and refilled with 21 nulls, which drops any partial
        /// binding; a longer list keeps its extra entries. Each transform under the root, inactive
        /// ones and the root itself included, is tested against every NcBoneMain name from 0 to 20
        /// as a case-insensitive name suffix. A longer matching name replaces a shorter one, so for
        /// a bone named X, "Body_X" wins over "X".
        /// </summary>
        public static void BindAvatar(Transform tsRoot, ref List<Transform> tsList)
        {
            if (tsList.Count < 21)
            {
                tsList.Clear();
                for (int i = 0; i < 21; i++)
                {
                    tsList.Add(null);
                }
            }

            var _transfroms = tsRoot.gameObject.GetComponentsInChildren<Transform>(true);

            foreach (var tran in _transfroms)
            {
                for (int i = 0; i < 21; i++)
                {
                    var boneName = Enum.GetName(typeof(NcBoneMain), (NcBoneMain)i);
                    if (tran.name.EndsWith(boneName, StringComparison.OrdinalIgnoreCase))
                    {
                        if (tsList[i] == null)
                        {
                            tsList[i] = tran;
                        }
                        else if (tran.name.Length > tsList[i].name.Length)
                        {
                            tsList[i] = tran;
                        }

                    }
                }

            }

        }
    }
}
