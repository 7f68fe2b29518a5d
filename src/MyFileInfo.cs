namespace FileClassify
{
    /// <summary>
    /// 自定义文件 对象 以便获取md5
    /// </summary>
    public class MyFileInfo
    {

        /// <summary>
        /// 大小
        /// </summary>
        public long Length { get; set; }

        /// <summary>
        /// MD5
        /// </summary>
        public string Md5 { get; set; }

        /// <summary>
        /// 名字
        /// </summary>
        public string FileName { get; set; }

        /// <summary>
        /// 完整路径
        /// </summary>
        public string FullPath { get; set; }


    }
}
