/*
 * Courseware file kinds 0–3; each English member aliases a Chinese one.
 */
namespace IxroVo.CoreLibrary.Models
{
   public enum E_Courseware_FileType
   {
       Flash=0,
       图片=1,
       视频=2,
       音乐=3,
       Animation=Flash,
       Image=图片,
       Video=视频,
       Audio=音乐
   }
}
