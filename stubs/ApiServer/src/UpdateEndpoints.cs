// Stand-in for the product's web API: the latest client version the programs and the updater ask for, and
// the update package it names, a zip built from the files the data holds.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Stubs.WebApi
{
    public partial class ApiServer
    {
        /// <summary>The name of each update package sent, in order.</summary>
        public List<string> PackageDownloads { get; } = new List<string>();

        private void MapUpdate()
        {
            Map("GET", "ibook/update/package/{file}", Package, anonymous: true);
        }

        /// <summary>
        /// Data.Version (not wrapped); a relative url, such as a package here, is answered as this server's address.
        /// </summary>
        private Reply LatestVersion(Call call)
        {
            return VersionReply(Data.Version);
        }

        private Reply VersionReply(ClientVersionInfo latest)
        {
            var version = JObject.FromObject(latest, JsonSerializer.Create(JsonSettings));
            if (latest.Url != null)
            {
                version["url"] = new Uri(new Uri(BaseUrl), latest.Url).ToString();
            }
            return new Reply(200, version);
        }

        /// <summary>
        /// {name}.zip: the package's files, each under the folder {name}/, as the updater unzips them.
        /// </summary>
        private Reply Package(Call call)
        {
            var name = Path.GetFileNameWithoutExtension(call.Param("file"));
            var package = Data.UpdatePackages.FirstOrDefault(p => p.Name == name);
            if (package == null)
            {
                return new Reply(404, new { code = 404, message = $"no such package: {name}", success = false });
            }

            using (var stream = new MemoryStream())
            {
                using (var zip = new ZipArchive(stream, ZipArchiveMode.Create))
                {
                    foreach (var file in package.Files)
                    {
                        using (var writer = new StreamWriter(zip.CreateEntry(name + "/" + file.Key).Open()))
                        {
                            writer.Write(file.Value);
                        }
                    }
                }
                PackageDownloads.Add(name);
                return new Reply(200, null) { Bytes = stream.ToArray() };
            }
        }
    }

    /// <summary>
    /// An update package: path in the package → text of the file; update_strategy.yaml says what each file does.
    /// </summary>
    public class UpdatePackage
    {
        public string Name { get; set; }
        public Dictionary<string, string> Files { get; set; } = new Dictionary<string, string>();
    }
}
