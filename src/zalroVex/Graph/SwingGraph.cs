/*
 * Holds the layout state shared by the swing graphs: the origin, frame corners, axis end points
 * and lengths that subclass Initialize methods compute, plus the camera and render texture they
 * draw into. It also provides the Vectrosity camera setup, render-texture release and camera
 * toggling that subclasses call.
 */
using UnityEngine;

namespace zalroVex.Graph
{
    //图螺旋图形Base(坐标轴)
    public class SwingGraph : BaseGraph
    {
        //坐标系圆点
        public Vector3 origin;

        //左上零界点
        public Vector3 leftTopPoint;

        //右下零界点
        public Vector3 rightBottomPoint;

        //Y轴终点
        public Vector3 YAxisEndPoint;

        //X轴终点
        public Vector3 XAxisEndPoint;

        //Y轴长度
        public float YAxisLenght;

        //X轴长度
        public float XAxisLenght;

        //纹理目标
        public RenderTexture renderTex;

        //左端△
        public const float leftPivot = 0.03f;

        //下端△
        public const float bottomPivot = 0.03f;

        //左上端▽
        public const float leftTopPivot = 0.95f;

        //右下端▽
        public const float rightBottomPivot = 0.95f;

        //左上终点轴端△
        public const float leftTopEndPivot = 0.9f;

        //右下终点轴端□
        public const float rightBottomEndPivot = 0.9f;

        //渲染目标画布分辨率
        public Vector2 RenderTexSize = new Vector2(500, 500);

        //渲染目标
        public Camera Cam;

        //设置3D向量线使用的相机和层
        protected void SetupVectorsity()
        {
            // Vectrosity keeps these as static settings, so the last graph to call this decides
            // the camera and layer for every 3D line.
            Vectrosity.VectorLine.SetCamera3D(Cam);
            Vectrosity.VectorLine.vectorLayer3D = gameObject.layer;
        }

        // The camera lets go of the render texture, which is then released and destroyed.
        protected void ReleaseRenderTexture()
        {
            if (Cam != null && Cam.targetTexture == renderTex)
                Cam.targetTexture = null;
            if (renderTex != null)
            {
                renderTex.Release();
                UnityEngine.Object.Destroy(renderTex);
            }
            // Nulled last, so a second call finds nothing to release.
            renderTex = null;
        }

        //打开对应Ui相机
        public void OpenCamera()
        {
            // The state changes only when it differs; Cam is dereferenced without a null check, so
            // it must be assigned.
            if (!Cam.enabled)
            {
                Cam.enabled = true;
            }
        }

        //关闭对应摄像机
        public void CloseCamera()
        {
            if (Cam.enabled)
            {
                Cam.enabled = false;
            }
        }
    }
}
