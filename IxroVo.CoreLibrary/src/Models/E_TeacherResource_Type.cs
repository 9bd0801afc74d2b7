/*
 * Teacher resource kinds 0 to 6; 音频, 动画 and 其它 alias existing values.
 */
namespace IxroVo.CoreLibrary.Models
{
   public enum E_TeacherResource_Type
    {
       文档=0,
       图片=1,
       视频=2,
       音乐=3,
       Flash=4,
       软件=5,
       其他=6,
       音频=音乐,
       动画=Flash,
       其它=其他
    
    }
}
