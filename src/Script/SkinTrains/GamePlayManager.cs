/*
 * Scene singleton that exposes hooks for the match-start animation and for prop use shown during
 * it.
 */
using UnityEngine;
using Gravity.IxvoVia;

public class GamePlayManager : MonoBehaviour
{
    private static GamePlayManager instance;
    public static GamePlayManager Instance
    {
        get
        {
            // Searches the scene when nothing is cached or the cached object was destroyed, and
            // returns null if none exists.
            if (!instance)
            {
                instance = FindObjectOfType<GamePlayManager>();
            }
            return instance;
        }
    }
    //对局开始动画开始播放道具使用
    public void GameBeginPropUse()
    {
        
    }
    //对局开始动画结束播放道具使用
    public void GameBeginPropUseOver()
    {
    }
    //对局开始动画
    public void GameBeginAnimation()
    {
    
    }
    //对局开始动画播放结束
    public void OnGameBeginAnimationOver()
    {
    }
}
