/*
 * Keeps three lists of renderers and a visibility flag, and can grow the main list with scene
 * renderers that share a name with its entries.
 */
using System.Collections.Generic;
using UnityEngine;
using System;

[Serializable]
public class RenderItem
{
    public List<Renderer> render;
    public List<Renderer> boneRenders;
    public List<Renderer> jointRenders;
    public bool isShow = true;

    public RenderItem()
    {
        render = new List<Renderer>();
        boneRenders = new List<Renderer>();
        jointRenders = new List<Renderer>();
    }

    public void GetOther()
    {
        // The count is taken first, so renderers added during the scan are never searched
        // themselves; only names of the starting entries are matched.
        int count = render.Count;
        Renderer[] all = GameObject.FindObjectsOfType<Renderer>();
        for (int i = 0; i < count; i++)
        {
            // Every other active renderer whose object has the same name is added once.
            foreach (Renderer re in all)
            {
                if (re != render[i] && re.gameObject.name == render[i].gameObject.name && !render.Contains(re))
                    render.Add(re);
            }
        }
    }
    /// <summary>
    /// Each property returns the field's own list, so changes made through either are shared.
    /// </summary>
    public List<Renderer> Render
    {
        get { return render; }
    }

    public List<Renderer> BoneRenders
    {
        get { return boneRenders; }
    }
    public List<Renderer> JointRenders
    {
        get { return jointRenders; }
    }
}
