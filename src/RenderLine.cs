/*
 * Draws polyline graphs with immediate-mode GL after the attached camera renders. SetData stores
 * one X/Y series and its colour, and OnPostRender redraws it. Extra drawing can hook in through
 * OnRender, which runs inside the same GL.LINES block. Clear drops the stored series, while
 * ClearAllLines drops only the event subscribers.
 */
using UnityEngine;

public class RenderLine : MonoBehaviour
    {
    public delegate void RenderLogic();
        public event RenderLogic OnRender;
        private float[] currentX;
        private float[] currenty;
        private Color color;
        [SerializeField]
        private bool isDebug;
    [SerializeField]
    private Material mat;

    [SerializeField]
    public int interval = 15;

    [SerializeField]
    private Vector3 addLineOffsize = new Vector3(-0.003f,0.003f,0.003f);

    [SerializeField]
    private int addLineSize = 3;

    
    void OnPostRender()
        {
        // Falls back to the shared Base.It line material; a pass must be set before GL.Begin.
        if (mat == null)
        {
            Base.It.RenderLineMat.SetPass(0);
           
        }
        else
        {
            mat.SetPass(0);
        }

            GL.Begin(GL.LINES);
            Render(currentX, currenty);
            if (OnRender != null)
            {
                OnRender();
            }

            GL.End();
        }

        public void ClearAllLines()
        {
            OnRender = null;
        }

        public void Render(float[] x,float[] y)
        {

            Render(x, y, color);
        }

        public void Render(float[] x, float[] y,Color c)
        {
            if (x != null && y != null)
            {
            GL.Color(c);
            // Draws only every interval-th sample. Example: 100 points at interval 15 give i =
            // 1..5, joining samples 0-15-30-45-60-75, and anything after 75 is not drawn. y is
            // indexed within x's bounds, so it needs at least as many entries. interval must not
            // be zero.
            for (int i = 1; i < x.Length/interval; i++)
                {
                Vector3 pre = new Vector3(x[i*interval-interval], y[i * interval - interval], 0) + transform.position;
                Vector3 next =new Vector3(x[i * interval], y[i * interval], 0) + transform.position;
                    GL.Vertex( pre);
                    GL.Vertex( next);
                if (Base.It.GraphLineSize > 0)
                {
                    // Extra copies shifted by addLineOffsize times 1 up to GraphLineSize thicken
                    // the line.
                    for (int j = 1; j < Base.It.GraphLineSize + 1; j++)
                    {
                        GL.Vertex(pre- addLineOffsize*j);
                        GL.Vertex(next - addLineOffsize*j);
                    }
                }

            }
            }
        }

        public void SetMat(Material m)
        {
            mat = m;
        }
        public void SetData(float[] x, float[] y, Color c)
        {
            currentX = x;
            currenty = y;
            color = c;
        }

        public void Clear()
        {
            currentX = null;
            currenty = null;
        }
    }
