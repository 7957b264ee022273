/*
 * Makes a transform hierarchy follow the manager's default avatar each frame. Start picks that
 * avatar as source and can start its real-time run. Update then applies its pose to this player's
 * 21 bone transforms, passing hipMove and boneMove.
 */
using UnityEngine;
using System.Collections.Generic;
using PnMobile;

public class NcTransfromPlayer : MonoBehaviour
{
    public bool autoRealTime = false;
    public bool boneMove = false;
    public bool hipMove = true;
    public List<Transform> ncTransforms = new List<Transform>(21);

    private NcAvatar avatarSource = null;

    private void Start()
    {
        SetNcAvatarSource(NcAvatarManager.Instance.DefaultNcAvatar);
        if (autoRealTime)
        {
            NcAvatarManager.Instance.DefaultNcAvatar.StartRealTime(null);
        }

        // Auto-binding runs only when the list is empty or its first slot is null, so a list
        // filled in by hand keeps its entries.
        if (ncTransforms.Count == 0 || ncTransforms[0] == null)
        {
            NcAvatarBindHelper.BindAvatar(transform, ref ncTransforms);
        }
    }

    private void SetNcAvatarSource(NcAvatar src)
    {
        avatarSource = src;
    }

    private void Update()
    {
        if (avatarSource != null)
        {
            avatarSource.ApplyToTransformAvatar(this, hipMove, boneMove, false);
        }
    }
}
