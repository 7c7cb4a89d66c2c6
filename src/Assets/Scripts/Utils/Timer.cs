using UnityEngine;

/// <summary>
/// 计时器.
/// </summary>
public struct Timer
{
    /// <summary>
    /// Timer is a struct, so a copy advances on its own. Keep it in a field and call Update on that
    /// field.
    /// </summary>
    private float elapsed;
    /// <summary>
    /// 已经流逝的时间.
    /// </summary>
    public float Elapsed => this.elapsed;

    private float duration;
    /// <summary>
    /// 持续时间.
    /// </summary>
    public float Duration { get { return this.duration; } set { this.duration = value; } }

    /// <summary>
    /// 剩余时间.
    /// </summary>
    public float RemainTime => this.duration - this.elapsed;

    /// <summary>
    /// 归一化的流逝时间[0,1].
    /// </summary>
    public float NormalizedTime => Mathf.Clamp01(this.elapsed / this.duration);

    /// <summary>
    /// 计时是否完成.
    /// </summary>
    public bool IsEnd => this.elapsed >= this.duration;

    private bool ignoreTimeScale;

    /// <summary>
    /// 构造函数.
    /// </summary>
    /// <param name="duration">持续时间.</param>
    public Timer(float duration, bool ignoreScale = false)
    {
        this.elapsed = 0;
        this.duration = duration;
        this.ignoreTimeScale = ignoreScale;
    }

    /// <summary>
    /// 更新时间.
    /// </summary>
    /// <param name="deltaTime">流逝时间.</param>
    public void Update(float deltaTime)
    {
        this.elapsed += deltaTime;
    }

    /// <summary>
    /// 更新.
    /// </summary>
    public void Update()
    {
        // When built with ignoreScale, it uses unscaled time, so Time.timeScale does not affect
        // it.
        this.elapsed += this.ignoreTimeScale ? Time.unscaledDeltaTime : Time.deltaTime;
    }

    /// <summary>
    /// 重置.
    /// </summary>
    public void Reset()
    {
        this.elapsed = 0;
    }

    public void IncreaseTimer(float time)
    {
        this.elapsed += time;
    }

    /// <summary>
    /// 流逝时间是否达到指定时间.
    /// </summary>
    public bool Exceed(float time)
    {
        // Compares seconds with >=. NormalizedExceed instead compares the 0–1 fraction with a
        // strict >.
        return this.elapsed >= time;
    }

    /// <summary>
    /// At 1.5 elapsed of 2 the fraction is 0.75, so NormalizedExceed(0.75) is still false.
    /// </summary>
    public bool NormalizedExceed(float time)
    {
        return this.NormalizedTime > time;
    }
}
