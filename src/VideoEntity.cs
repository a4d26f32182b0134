/*
 * Holds the width and height that GetVideoInfo reads from a video or image.
 */
namespace mdf_md5
{
    /// <summary>
    /// 视频信息
    /// </summary>
    class VideoEntity
    {
        public int Width { get; set; }
        public int Height { get; set; }
    }
}
