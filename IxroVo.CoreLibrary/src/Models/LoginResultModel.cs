/*
 * Login outcome holding the E_LoginResult status, teacher details and Token. It has no
 * JsonProperty attributes, so any Newtonsoft mapping uses the property names as keys.
 */
using IxroVo.CoreLibrary.Models;

namespace IxroVo.CoreLibrary.Models
{
    public class LoginResultModel
    {
        public E_LoginResult LoginStatus { get; set; }

        public string TeacherId { get; set; }

        public string HeadPhoto { get; set; }

        public string TeacherName { get; set; }

        public string Phone { get; set; }

        /// <summary>
        /// Token
        /// </summary>
        public string Token { get; set; }
    }
}
