/*
 * Keeps one process-wide Config in a static property and stores it in config.json as indented
 * JSON. LoadConf must run before Conf is read. When the file is missing, it writes the defaults to
 * disk straight away.
 */
using Newtonsoft.Json;
using System;
using System.IO;
namespace FileClassify
{
    public static class LibCache
    {
        public static Config Conf { get; set; }

        public static void SaveConf()
        {
            // SaveConf can be called before LoadConf, so an empty Config is created and saved.
            if (Conf == null)
            {
                Conf = new Config();
            }

            string json = Newtonsoft.Json.JsonConvert.SerializeObject(Conf, Newtonsoft.Json.Formatting.Indented);

            // The path is relative, so it resolves against the current working directory.
            File.WriteAllText("config.json", json);
        }

        public static void LoadConf()
        {
            if (File.Exists("config.json"))
            {
                Conf = JsonConvert.DeserializeObject<Config>(File.ReadAllText("config.json"));
            }
            else
            {
                // Defaults are an empty WeChat path and a save folder under the current user's
                // desktop.
                Conf = new Config
                {
                    PcWeChatPath = string.Empty,
                    SavePath = Environment.GetFolderPath(Environment.SpecialFolder.Desktop) + @"\微信文件",
                };
                SaveConf();
            }
        }
    }
}
