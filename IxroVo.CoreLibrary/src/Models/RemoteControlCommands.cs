namespace IxroVo.CoreLibrary.Models
{
    /// <summary>
    /// 远程控制命令
    /// </summary>
    public enum RemoteControlCommands
    {
        /// <summary>
        /// 上一个
        /// </summary>
        Previous,

        /// <summary>
        /// 下一个
        /// </summary>
        Next,

        /// <summary>
        /// 音量增大
        /// </summary>
        VolumeIncrease,

        /// <summary>
        /// 音量减小
        /// </summary>
        VolumeDecrease,

        /// <summary>
        /// 播放
        /// </summary>
        Play,

        /// <summary>
        /// 暂停
        /// </summary>
        Pause
    }
}
