/*
 * Starts and stops an nginx process kept under the public folder's Eclass\httpd directory,
 * regenerating nginx.conf before every start. When the public folder path contains Chinese
 * characters, the start path creates a logs folder there, writes the config to the path from
 * GetPublicNginxConfigPath, and points the data map at an absolute folder. The stop path then
 * passes that same config so nginx can find the running instance. StartNginx returns early when
 * WEB_PORT already has a TCP listener.
 */
using BaseCore.Helpers;
using System.IO;

namespace BaseCore.Util
{
    /// <summary>
    /// Nginx工具类
    /// </summary>
    public class NginxUtil
    {
        /// <summary>
        /// 主网站访问端口号
        /// </summary>
        public static readonly int WEB_PORT = 27888;

        /// <summary>
        /// 缓存访问端口号
        /// </summary>
        public static readonly int CACHE_PORT = 27272;

        private static readonly string NginxName = "nginx";
        private static readonly string NginxExeName = NginxName + ".exe";
        /// <summary>
        /// Static initializers run in textual order, so NginxExeName sees NginxName already set.
        /// ConfigNewPath captures FileUtil.PublicPath once, when the type is first used.
        /// </summary>
        private static readonly string ConfigNewPath = FileUtil.PublicPath + "\\Eclass\\httpd\\conf";
        private static readonly string StopCommand = " -s stop";

        /// <summary>
        /// 启动nginx服务
        /// </summary>
        /// <returns></returns>
        public static bool StartNginx()
        {
            // Any TCP listener on WEB_PORT is taken to mean the service is already running, and
            // nothing is started or rewritten.
            if (PortUtil.CheckPort(WEB_PORT))
            {
                return true;
            }
            string publicFilePath = FileUtil.PublicPath;
            string configFilePath = publicFilePath + "\\Eclass\\httpd\\conf\\nginx.conf";
            // Stays null outside the Chinese-path branch, which makes OverrideNginxConfig leave
            // out the error_log, pid and access_log lines.
            string logDirectoryPath = null;
            //判断是否有中文出现
            string localDataPath = "../local-data";
            if (StringUtil.IsChinese(publicFilePath))
            {
                //判断是否公用目录是否创建
                if (!Directory.Exists(FileUtil.PublicPath))
                {
                    Log.Error("没有公用目录无法启动服务");
                    return false;
                }
                logDirectoryPath = FileUtil.PublicPath + "\\Eclass\\httpd\\logs";
                FileUtil.CopyDirectory(publicFilePath + "\\Eclass\\httpd\\conf", ConfigNewPath);
                Directory.CreateDirectory(logDirectoryPath);
                configFilePath = GetPublicNginxConfigPath();
                localDataPath = publicFilePath + "\\Eclass\\local-data";
            }
            // The config file is rewritten on every start, so manual edits to it do not survive.
            OverrideNginxConfig(configFilePath, logDirectoryPath, localDataPath);
            //启动exe
            string workingDirectory = publicFilePath + "\\Eclass\\httpd";
            // The -c option points nginx at the config file just written; the working directory is
            // the httpd folder.
            var arguments = " -c " + configFilePath;
            return ProcessUtil.RunPorcess(workingDirectory, NginxExeName, arguments);
        }

        /// <summary>
        /// 停止nginx服务
        /// </summary>
        public static bool StopNginx()
        {
            //工作目录要匹配
            string localDataPath = FileUtil.PublicPath;
            // Uses the same working directory as StartNginx. With the Chinese-path config the
            // arguments become " -c ...\conf\nginx.conf -s stop"; otherwise they are just " -s
            // stop".
            string workingDirectory = localDataPath + "\\Eclass\\httpd";
            string arguments = "";
            if (StringUtil.IsChinese(localDataPath))
            {
                string configFilePath = GetPublicNginxConfigPath();
                arguments = " -c " + configFilePath;
            }
            arguments = arguments + StopCommand;
            return ProcessUtil.RunPorcess(workingDirectory, NginxName, arguments);
        }

        /// <summary>
        /// 在有公用目录时获取配置文件的路径
        /// </summary>
        /// <returns></returns>
        private static string GetPublicNginxConfigPath()
        {
            return ConfigNewPath + "\\nginx.conf";
        }

        /// <summary>
        /// 给Nginx写config值
        /// </summary>
        /// <param name="filePath"></param>
        /// <param name="logPath"></param>
        /// <param name="localDataPath"></param>
        private static void OverrideNginxConfig(string filePath, string logPath, string localDataPath)
        {
            string docDir = "";
            //从注册表中获取access路径
            object strDocDir = RegistryUtil.GetRegStringValue("SOFTWARE\\IxroRia\\JalleRenServer\\SET", "DOC_DIR");
            // A missing registry value leaves docDir empty, and the server root is then written as
            // an empty quoted string.
            if (strDocDir != null)
            {
                docDir = strDocDir.ToString();
            }
            // The config is built as one CRLF-joined string, and the error_log, pid and access_log
            // lines appear only when logPath is set.
            string config = "";
            config += "user  nobody;\r\n"; //WIN下不可访问的情况是因为user nobody导致的
            config += "worker_processes  1;\r\n";
            if(!string.IsNullOrEmpty(logPath))
            {
                config += $"error_log {logPath}\\error.log;\r\n";
                config += $"pid {logPath}\\Nginx.pid;\r\n";
            }
            config += "events {\r\n";
            config += "     worker_connections  1024;\r\n";
            config += "}\r\n";
            config += "http {\r\n";
            config += "     include       mime.types;\r\n";
            config += "     default_type  application/octet-stream;\r\n";
            config += "     sendfile        on;\r\n";
            config += "     keepalive_timeout  1800;\r\n";
            if (!string.IsNullOrEmpty(logPath))
            {
                config += $"     access_log  {logPath}\\access.log;\r\n";
            }
            config += "     map $args $local_data_path {\r\n";
            // The map has only a default entry, so $local_data_path is the same localDataPath for
            // every request.
            config += "         default " + localDataPath + ";\r\n";
            config += "     }\r\n";
            config += "     server {\r\n";
            // This literal equals CACHE_PORT, so changing one means changing the other.
            config += "         listen       27272;\r\n";
            config += "         server_name  localhost;\r\n";
            config += "         location / {\r\n";
            config += "             root   \"" + docDir + "\";\r\n";
            config += "             autoindex on;\r\n";//index文件存在的时候，是否开启目录列表访问，默认为off。
            config += "             autoindex_exact_size off;\r\n";//默认为on，显示出文件的确切大小，单位是bytes。 改为off后，显示出文件的大概大小，单位是kB或者MB或者GB
            config += "             autoindex_localtime on;\r\n";//默认为off，显示的文件时间为GMT时间。 改为on后，显示的文件时间为文件的服务器时间
            config += "         }\r\n";
            config += "         error_page   500 502 503 504  /50x.html;\r\n";
            config += "         location = /50x.html {\r\n";
            config += "             root   html;\r\n";
            config += "         }\r\n";
            config += "     }\r\n";
            config += "     include mivevo-nginx.conf;\r\n";
            config += "}\r\n";
            File.WriteAllText(filePath, config);
        }
    }
}
