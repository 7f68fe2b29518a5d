/*
 * Holds the settings that LibCache writes to config.json and reads back.
 */
namespace FileClassify
{
    public class Config
    {
        public string PcWeChatPath { get; set; }

        public string SavePath { get; set; }
    }
}
