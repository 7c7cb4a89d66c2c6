/// <summary>
/// DC_Anonymous is pinned to 0 and the rest count up, so DC_Type10 is 15.
/// </summary>
public enum DCAccountType//账号类型 
{
    DC_Anonymous = 0, // 匿名
    DC_Registered, // 注册用户
    DC_SianWeibo, // 新浪微博
    DC_QQ, // 腾讯QQ
    DC_TencentWeibo, // 腾讯微博
    DC_ND91,
    DC_Type1, // 自定义类型
    DC_Type2,
    DC_Type3,
    DC_Type4,
    DC_Type5,
    DC_Type6,
    DC_Type7,
    DC_Type8,
    DC_Type9,
    DC_Type10, // 自定义类型10
}
