using System;
using System.Linq.Expressions;

namespace IxroVo.CoreLibrary.PublicLib
{
    /// <summary>
    /// Xaml帮助类
    /// </summary>
    public static class XamlUtil
    {
        /// <summary>
        /// 获取变量名，如GetVariableName(() => bdContainer)返回"bdContainer"，用于按同名的x:Name查找控件
        /// </summary>
        /// <typeparam name="T">变量类型</typeparam>
        /// <param name="expression">返回该变量的表达式</param>
        /// <returns>变量名</returns>
        public static string GetVariableName<T>(Expression<Func<T>> expression)
        {
            return ((MemberExpression)expression.Body).Member.Name;
        }
    }
}
