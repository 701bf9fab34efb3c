/*
 * Groups update settings: current and ignored version strings, a check-update flag, two root
 * directories, the main app entry, a process list and request info.
 */
using System.Collections.Generic;

namespace Lecture.Model.Update
{
    public class UpdateConfigDto
    {
        public string CurVersion { get; set; }

        public string IgnoredVersion { get; set; }

        public bool IsCheckUpdate { get; set; }

        public string ApplicationRootDirectory { get; set; }

        public string LocalizationRootDirectory { get; set; }


        public MainAppDto MainApp { get; set; }

        public List<ProcessDto> Process { get; set; }

        public RequestInfoDto RequestInfo { get; set; }
    }
}
