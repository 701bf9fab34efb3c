namespace Teaching.Service.Properties {
    
    
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.VisualStudio.Editors.SettingsDesigner.SettingsSingleFileGenerator", "17.8.0.0")]
    internal sealed partial class Settings : global::System.Configuration.ApplicationSettingsBase {
        
        private static Settings defaultInstance = ((Settings)(global::System.Configuration.ApplicationSettingsBase.Synchronized(new Settings())));
        
        public static Settings Default {
            get {
                return defaultInstance;
            }
        }
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("user  nobody;\r\nworker_processes  1;\r\nerror_log {LogsDirectory}\\error.log;\r\npid {Lo" +
            "gsDirectory}\\Nginx.pid;\r\nevents {\r\n     worker_connections  1024;\r\n}\r\nhttp {\r\n     inclu" +
            "de       mime.types;\r\n     default_type  application/octet-stream;\r\n     sendfile        o" +
            "n;\r\n     keepalive_timeout  1800;\r\n     access_log  {LogsDirectory}\\access.log;\r\n     ma" +
            "p $args $local_data_path {\r\n         default {WebPageDirectory};\r\n     }\r\n     server {" +
            "\r\n         listen       {CachePort};\r\n         server_name  localhost;\r\n         location" +
            " / {\r\n             root   \"{DocDir}\";\r\n             autoindex on;\r\n             autoindex" +
            "_exact_size off;\r\n             autoindex_localtime on;\r\n         }\r\n         error_pag" +
            "e   500 502 503 504  /50x.html;\r\n         location = /50x.html {\r\n             root   html;" +
            "\r\n         }\r\n     }\r\n     proxy_cache_path ./temp/proxy_temp levels=1:2 keys_zone=my_cach" +
            "e:2m inactive=60m max_size=1G use_temp_path=off;\r\n     server {\r\n          listen       " +
            "{WebPort};\r\n          server_name  localhost;\r\n          include mivevo-nginx.conf;\r\n     }\r\n}" +
            "\r\n")]
        public string Template_Nginx_Config {
            get {
                return ((string)(this["Template_Nginx_Config"]));
            }
        }
    }
}
