namespace IxroVo.CoreLibrary.Models
{
    /// <summary>
    /// 登陆结果
    /// </summary>
    public enum E_LoginResult
    {

        /// <summary>
        /// 用户名不存在
        /// </summary>
        用户名不存在 = 0,

        /// <summary>
        /// 密码错误
        /// </summary>
        密码错误 = 1,

        /// <summary>
        /// 登陆成功已验证
        /// </summary>
        登陆成功已验证 = 2,

        /// <summary>
        /// 登录成功未验证
        /// </summary>
        登录成功未验证 = 3,

        /// <summary>
        /// 设备数超过限制
        /// </summary>
        登录设备超出限制 = 4,

        /// <summary>
        /// 没有班级
        /// </summary>
        没有班级 = 5,

        /// <summary>
        /// 用户名不存在
        /// </summary>
        UserNameError = 用户名不存在,

        /// <summary>
        /// 密码错误
        /// </summary>
        PasswordError = 密码错误,

        /// <summary>
        /// 登录成功，未验证
        /// </summary>
        NoAuth = 登录成功未验证,

        /// <summary>
        /// 登录成功，已验证（与NoAuth一样进入登录成功）
        /// </summary>
        OutOfDate = 登陆成功已验证,

        /// <summary>
        /// 登录设备超出限制，需申请激活本设备
        /// </summary>
        InvalidPlatformDevice = 登录设备超出限制,

        

        
    }
}
