/*
 * Positions a hint marker on the track from the player's jump settings. Start takes the height of
 * landedPoint above groundPoint and finds how far into a jump the falling arc drops back to that
 * height. LateUpdate turns that time into a distance at the player's speed and moves hintPoint
 * that far along the current spline.
 */
using UnityEngine;
using FluffyUnderware.Curvy;

/// <summary>
/// 点击屏幕会角色达到目标点需要的时间
/// </summary>
public class JumpPointController : MonoBehaviour {
    public Transform landedPoint;
    public Transform groundPoint;


    //指示充点
    public Transform hintPoint;
    /// <summary>
    /// Set from outside; while it is true, LateUpdate leaves hintPoint where it is.
    /// </summary>
    internal bool disableHint;

    AnimationCurve jumpCurve;
    float jumpTime;
    float jumpHeight;

    //上升占用比就决定了下降比例
    float upPercentage;


    float heightOffset;//高度偏移
    /// <summary>
    /// Computed once in Start, so later changes to the jump config or to the point heights are not
    /// picked up.
    /// </summary>
    float timeOffset;//时间偏移 每经过此时间达到目标点

    LaneLocomotion locomotion;
    // Use this for initialization
    void Start () {
        heightOffset =  landedPoint.transform.position.y - groundPoint.position.y;

        PlayerController controller = PlayerController.Instance;
        jumpCurve = controller.jumpConfig.curve;
        jumpHeight = controller.jumpConfig.height;
        jumpTime = controller.jumpConfig.jumpTime;
        upPercentage = controller.jumpConfig.upPercentage;

        timeOffset = CalculateJumpTime(heightOffset, jumpHeight, upPercentage, jumpCurve);

        locomotion = GetComponentInChildren<LaneLocomotion>();
    }
	
    private void LateUpdate()
    {
        if (disableHint || hintPoint == null || locomotion == null)
            return;
        //计算出当前x,z坐标
        //获取当前player位置
        //获取当前点所在样条和Tf值
        //获取其对应的distance
        //获取当前样条的长度
        
        //取得时间对应的路程得出指示点的xy再根据距离计算出样条y
        float pointOffset = (timeOffset) * PlayerController.Instance.MoveSpeedBake - landedPoint.localPosition.z;//点到landPoint的水平距离
        CurvySpline s = locomotion.CurrentSpline;
        float currentDistance = s.TFToDistance(locomotion.CurrentTF);
        float targetDistace = currentDistance - pointOffset;
        // Only one spline back is tried: a target of -2 on a previous spline of length 20 becomes
        // 18, and with no previous spline the marker stays put.
        if(targetDistace < 0)
        {
            s = CurvySplineHelper.GetPreviousSpline(s);
            if(s == null)
            {
                return;
            }
            targetDistace += s.Length;
        }

        Vector3 pointTrans = s.InterpolateByDistance(targetDistace);
        pointTrans = s.transform.TransformPoint(pointTrans);
        pointTrans.y += 0.1f;
        hintPoint.position = pointTrans;
    }
    /// <summary>
    /// 计算跳跃到目标点高度差需要的时间
    /// </summary>
    /// <param name="targetHeight"></param>
    /// <param name="maxHeight"></param>
    /// <param name="upPercentage"></param>
    /// <param name="curve"></param>
    /// <returns></returns>
    float CalculateJumpTime(float targetHeight, float maxHeight, float upPercentage, AnimationCurve curve, float step = 0.001f)
    {
        // Walks forward from the peak fraction upPercentage in step increments and keeps the last
        // fraction whose height is still above targetHeight; if the peak itself is not above it,
        // the peak fraction is returned.
        float current = upPercentage;
        for (float i = upPercentage; i <= 1; i += step)
        {
            if (curve.Evaluate(i) * maxHeight > targetHeight)
            {
                current = i;
            }
            else
            {
                break;
            }
        }
        return current * jumpTime;
    }

}
