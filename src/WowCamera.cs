/*
 * Orbits the camera around a target. Drag input turns yaw x and pitch y, pinch input changes
 * desiredDistance, and every LateUpdate Move rebuilds the rotation and places the camera
 * currentDistance back from the target, raised by targetHeight. The input methods only store
 * values, which Move consumes and resets to zero. Preset views animate x and y over about one
 * second in ViewRot, also easing the distance back to startDistance and the target's local
 * position to zero. Because x and y are static, all WowCamera instances share one orientation.
 */
using UnityEngine;
using System.Collections;
using Client.Utils;
using System.Collections.Generic;
using DG.Tweening;
using zalroVex.Utls;
using zalroVex.UI.Pad;

public class WowCamera : MonoBehaviour
{
    [SerializeField]
    private LayerMask layerMask;
    /// <summary>
    /// 观察的对象目标。
    /// </summary>
    public Transform target;
    /// <summary>
    /// 目标对象的父对象父对象。
    /// </summary>
    public Transform targetParent; // target object's parent object.
    /// <summary>
    /// 观察目标的高度。
    /// </summary>
    public float targetHeight = 1.7f; // height of target object.
    /// <summary>
    /// 当前相机与观察目标之间的距离。
    /// </summary>
    public float distance = 5.0f; // distance from target object.
    /// <summary>
    /// 允许的相机与目标的最大距离。
    /// </summary>
    public float maxDistance = 20; // the maximum distance possible between follower and followee
    /// <summary>
    /// 允许相机最小的距离。
    /// </summary>
    public float minDistance = 0.6f; // the minimum distance possible between follower and followee
    /// <summary>
    /// 相机左右转动速度。 值越大，速度越快。
    /// </summary>
    public float xSpeed = 250.0f; // camera rotate speed from x axis.
    /// <summary>
    /// 相机上下转动速度。 值越大，速度越快。
    /// </summary>
    public float ySpeed = 120.0f; // camera rotate speed from y axis.
    /// <summary>
    /// 相机观察下方的角度限制。值越小，允许相机看向往下方。
    /// </summary>
    public int yMinLimit = -80;
    /// <summary>
    /// 相机观察上方的角度限制。值越大，允许相机看向往上方。
    /// </summary>
    public int yMaxLimit = 80;
    /// <summary>
    /// 相机缩放（手指pinch）的速度。
    /// </summary>
    public int zoomRate = 40; // the camera's speed to zoom in and zoom out
    /// <summary>
    /// 相机转动时的阻尼系数。相加大。转动阻力越大，转动越慢。
    /// </summary>
    public float rotationDampening = 3.0f; // the offset of camera's rotation
    /// <summary>
    /// 相机缩放时的阻尼系数。相加大。缩放阻力越大，缩放越慢。
    /// </summary>
    public float zoomDampening = 0.1f; // the offset of camera's zoom in and zoom out
    /// <summary>
    /// Yaw x and pitch y, in degrees, shared by every WowCamera.
    /// </summary>
    [SerializeField]
    private static float x;
    [SerializeField]
    private static float y;
    /// <summary>
    /// Copies of x and y taken before clamping each Move, public so they show in the Inspector.
    /// </summary>
    public float xxx1;
    public float yyyyy1;
    [SerializeField]
    private float currentDistance;
    [SerializeField]
    private float desiredDistance;
    [SerializeField]
    private float correctedDistance;
    /// <summary>
    /// While true, Move returns at once and the camera holds its place.
    /// </summary>
    protected bool isCtrl = false;
    [SerializeField]
    private Vector3 targetForword;
    // 屏幕拖拽相关变量
    public Vector2 DragDelVector = Vector2.zero;
    Vector3 mouseStartPos = Vector2.zero;
    Vector3 offsetMouse = Vector2.zero;
    private float startDistance;
    /// <summary>
    /// 获取或设置当前相机和观察目标之间的距离。
    /// </summary>
    public float CurrentDistance
    {
        get { return currentDistance; }
        set { currentDistance = value; }
    }
    /// <summary>
    /// 设置当前相机和观察目标之间的距离。
    /// </summary>
    public float DesiredDistance
    {
        set { desiredDistance = value; }
    }

    /// <summary>
    /// 设置观察目标人物朝向。
    /// </summary>
    public Vector3 TargetForword
    {
        set { targetForword = value; }
    }
    /// <summary>
    /// 触摸屏的pinch。
    /// </summary>
    public float PinchDis;


    // 计算逻辑模式的pinch相关变量
    Vector2 oldPosition1 = Vector2.zero; // 一个手指的位置
    Vector2 oldPosition2 = Vector2.zero; // 另一个手指位置
    float currentY;
    float currentX;
    float rotx;
    float roty;
    public bool isRotRunning;
    float rotValue = 0;
    static float camPostion_x;
    static float camPostion_y;

    // Use this for initialization
    void Start()
    {
        Vector3 angles = transform.eulerAngles;
        startDistance = distance;
        // DeltaAngle maps 0..360 into -180..180, so a starting pitch of 350 becomes -10 and is not
        // clamped up to 80.
        y = Mathf.DeltaAngle(0f, angles.x);
        x = angles.y;
        currentDistance = distance;
        desiredDistance = distance;
        correctedDistance = distance;
        // 判断是否有刚体
        if (GetComponent<Rigidbody>()) {
            // Keeps physics from rotating the camera.
            GetComponent<Rigidbody>().freezeRotation = true;
        }
    }

    void LateUpdate()
    {
        Move();
    }

    /// <summary>
    /// 触摸屏的拖拽事件分发
    /// </summary>
    /// <param name="_dragDelVector">一帧中移动的距离。</param>
	public void UpdateDrag(Vector2 _dragDelVector)
    {
        DragDelVector = _dragDelVector;
    }
    public void UpdatePinch(float pinch)
    {
        PinchDis = pinch;
    }
    public void Move()
    {
        if (!target || isCtrl)
        {
            return;
        }
        if (Vector2.zero != DragDelVector)
        {
            // A 100-unit horizontal drag at xSpeed 250 adds 100 * 250 * 0.003 = 75 degrees of yaw;
            // the vertical term is subtracted, inverting its direction.
            x += DragDelVector.x * xSpeed * 0.003f;
            y -= DragDelVector.y * ySpeed * 0.003f;
            DragDelVector = Vector2.zero;
        }
        xxx1 = x;
        yyyyy1 = y;
        // Only pitch is clamped; yaw keeps growing and is wrapped only in ViewRot.
        y = WowCamera.ClampAngle(y, yMinLimit, yMaxLimit);

        Quaternion rotation = Quaternion.Euler(y, x, 0);

        // The clamp runs before this frame's pinch is applied, so a pinch result outside the
        // limits is pulled back only on the next frame.
        desiredDistance = Mathf.Clamp(desiredDistance, minDistance, maxDistance);
        correctedDistance = desiredDistance;

        // calculate desired distance
        float pinchDis = PinchDis * Time.deltaTime * zoomRate * Mathf.Abs(desiredDistance);
        PinchDis = 0;
        desiredDistance -= pinchDis;

        // The lerp factor is deltaTime * zoomDampening, e.g. 0.02 * 0.1 = 0.002 per frame, so a
        // larger zoomDampening reaches the target distance faster.
        currentDistance = Mathf.Lerp(currentDistance, correctedDistance, Time.deltaTime * zoomDampening);

        // With x = y = 0, distance 5 and height 1.7, the camera sits at target + (0, 1.7, -5),
        // facing +Z.
        Vector3 position = target.position - (rotation * Vector3.forward * currentDistance + new Vector3(0, -targetHeight, 0));
        transform.position = position;
        transform.rotation = rotation;
    }
    private static float ClampAngle(float angle, float min, float max)
    {
        // Wraps a single 360-degree step only; -370 becomes -10 before clamping.
        if (angle < -360)
        {
            angle += 360;
        }
        if (angle > 360)
        {
            angle -= 360;
        }
        return Mathf.Clamp(angle, min, max);
    }
    public void TopView()
    {
        // rotValue is 0 when no preset animation is running; otherwise ViewChange retargets the
        // running one.
        if (rotValue == 0)
        {
            // Pitch 90 is later clamped by Move to yMaxLimit, 80 by default.
            StartCoroutine(ViewRot(0, 90));
        }
        else
        {
            ViewChange(0, 90);
        }
    }
    public void FontView()
    {
        if (rotValue == 0)
        {
            StartCoroutine(ViewRot(180, 0));
        }
        else
        {
            ViewChange(180, 0);
        }
    }

    public void DTLView()
    {
        int dirType = 270;
        // Yaw 270 unless a first person with club data exists and their grasp_ClubeStyle is false;
        // on the Swing page the current user's false grasp_ClubeStyle forces 90.
        if (MonoSingleton<PeopleMag>.Instance.FirstPeople == null ||
            MonoSingleton<PeopleMag>.Instance.FirstPeople.CurrentSwingClubData == null ||
            MonoSingleton<PeopleMag>.Instance.FirstPeople.CurrentSwingClubData.userInfo.userBaseInfo.grasp_ClubeStyle)
        {

            dirType = 270;
        }
        else
        {
            dirType = 90;
        }
        if (MonoSingleton<MainUIContext>.Instance._currentPage == PageType.Swing && Client.Utils.Singleton<zalroVex.Data.DataManager>.Instance.CurrentApplyUser.userBaseInfo.grasp_ClubeStyle == false)
        {
            dirType = 90;
        }
        if (rotValue == 0)
        {
            StartCoroutine(ViewRot(dirType, 0));
        }
        else
        {
            ViewChange(dirType, 0);
        }
    }
    IEnumerator ViewRot(float xvalue, float yvalue)
    {

        // A second call while one is running exits at once; redirection goes through ViewChange
        // instead.
        if (isRotRunning)
        {
            yield break;
        }
        isRotRunning = true;
        rotValue = 0;
        currentY = y;
        if (x > 360)
            x %= 360;
        currentX = x;
        rotx = xvalue;
        roty = yvalue;
        //是否要限制观察角度 
        float dis = desiredDistance;
        Vector3 targetPos = target.localPosition;
        camPostion_x = 0;
        camPostion_y = 0;
        // rotValue grows by deltaTime, so the move takes about one second. Each pass reads
        // currentX, currentY, rotx and roty from fields, so ViewChange can restart it toward new
        // angles. The Lerp calls clamp t, so the final pass lands exactly on the targets.
        while (rotValue < 1)
        {
            rotValue += Time.deltaTime;
            y = Mathf.LerpAngle(currentY, roty, rotValue);
            x = Mathf.LerpAngle(currentX, rotx, rotValue);
            // Lerps from the current value each frame rather than a fixed start, so the distance
            // converges faster than linearly.
            desiredDistance = Mathf.Lerp(desiredDistance, startDistance, rotValue);
            // Moves the target object itself back to its parent's origin.
            target.localPosition = Vector3.Lerp(targetPos, Vector3.zero, rotValue);
            
            yield return null;
        }
        isRotRunning = false;
        rotValue = 0;
    }
    void ViewChange(float xvalue, float yvalue)
    {
        // Resetting rotValue restarts the running ViewRot loop from the current angles toward the
        // new ones for another full second.
        rotValue = 0;
        currentY = y;
        currentX = x;
        rotx = xvalue;
        roty = yvalue;
    }
    /// <summary>
    /// 设置标准回放初始相机参数。
    /// </summary>
    public void setCameraOriginalPos()
    {
        // Move overwrites this position on the next LateUpdate unless target is missing or isCtrl
        // is set.
        this.transform.position = new Vector3(-0.3f, 1, 3);
    }
    
    /// <summary>
    /// 设置对比回放相机参数。
    /// </summary>
    public void setCameraZoomOut()
    {
        // The camera draws into the left 65% of the screen; currentDistance eases toward 4 through
        // Move.
        this.gameObject.GetComponent<Camera>().rect = new Rect(0f, 0f, 0.65f, 1f);
        desiredDistance = 4f;
    }

    public void setCameraZoomIn()
    {
        this.gameObject.GetComponent<Camera>().rect = new Rect(0f, 0f, 0.85f, 1f);
        desiredDistance = 3.5f;
    }
    
    public void setCameraHandView()
    {
        // Setting all three distances makes the change instant and makes later preset views return
        // to 1.5.
        desiredDistance = 1.5f;
        currentDistance = 1.5f;
        startDistance = 1.5f;
    }

    public void setCameraBodyView()
    {
        desiredDistance = 3.5f;
        currentDistance = 3.5f;
        startDistance = 3.5f;
    }
}
