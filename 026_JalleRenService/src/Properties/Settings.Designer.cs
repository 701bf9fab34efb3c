namespace JalleRen.Service.Properties {
    
    
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.VisualStudio.Editors.SettingsDesigner.SettingsSingleFileGenerator", "16.10.0.0")]
    internal sealed partial class Settings : global::System.Configuration.ApplicationSettingsBase {
        
        private static Settings defaultInstance = ((Settings)(global::System.Configuration.ApplicationSettingsBase.Synchronized(new Settings())));
        
        public static Settings Default {
            get {
                return defaultInstance;
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("user  nobody;\r\nworker_processes  1;\r\nerror_log {LogsDirectory}\\error.log;\r\npid {LogsDirec" +
            "tory}\\Nginx.pid;\r\nevents {\r\n     worker_connections  1024;\r\n}\r\nhttp {\r\n     include    " +
            "   mime.types;\r\n     default_type  application/octet-stream;\r\n     sendfile        on;\r\n " +
            "    keepalive_timeout  1800;\r\n     access_log  {LogsDirectory}\\access.log;\r\n     map $args" +
            " $local_data_path {\r\n         default {WebPageDirectory};\r\n     }\r\n     server {\r\n       " +
            "  listen       {CachePort};\r\n         server_name  localhost;\r\n         location / {\r\n  " +
            "           root   \"{DocDir}\";\r\n             autoindex on;\r\n             autoindex_exact_si" +
            "ze off;\r\n             autoindex_localtime on;\r\n         }\r\n         error_page   500 502 5" +
            "03 504  /50x.html;\r\n         location = /50x.html {\r\n             root   html;\r\n         " +
            "}\r\n     }\r\n     proxy_cache_path ./temp/proxy_temp levels=1:2 keys_zone=my_cache:2m inactiv" +
            "e=60m max_size=1G use_temp_path=off;\r\n     server {\r\n          listen       {WebPort};\r\n    " +
            "      server_name  localhost;\r\n          include mivevo-nginx.conf;\r\n     }\r\n}\r\n")]
        public string Template_Nginx_Config {
            get {
                return ((string)(this["Template_Nginx_Config"]));
            }
        }
    }
}
