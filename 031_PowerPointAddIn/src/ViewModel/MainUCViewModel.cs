/*
 * Drives the add-in's main WPF pane. It loads the user's courses, and choosing a subject sets off
 * the rest: the lecture folder tree and its file list, the question types, and the textbook
 * version, textbook and chapter with their Mivevo resource list. Selections are kept as "current"
 * values and as "temp" values for the picker popups. Property setters chain into one another and
 * into synchronous HttpClientHelper calls, so one assignment can fire several requests. Previews,
 * downloads, slide insertion and question insertion run on pool threads and send UI work through
 * the owning MainUcWpf window's Dispatcher. Shared state such as the current subject, user,
 * permissions and active presentation lives in ThreadCache, and downloaded files are cached under
 * the document directory by resource id and cleaned title.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using Microsoft.Office.Core;
using Microsoft.Office.Interop.PowerPoint;
using Microsoft.Win32;
using JetBrains.Annotations;
using PowerPointAddIn.Core;
using PowerPointAddIn.Core.Helper;
using PowerPointAddIn.Model;
using PowerPointAddIn.Model.Enum;
using PowerPointAddIn.TaskPane;
using PowerPointAddIn.Windows;
using JalleRen.Controls.ViewModel;
using Application = System.Windows.Application;

namespace PowerPointAddIn.ViewModel
{
    /// <summary>
    /// One instance is shared by the main pane and by the forms it builds with `this` (question
    /// bank, preview, pay, question loading). Its properties are written both from the UI thread
    /// and from thread-pool workers, so anything that touches controls goes through
    /// window.Dispatcher.
    /// </summary>
    public class MainUCViewModel : BaseViewModel
    {
        private bool showFolderLoading = false;

        /// <summary>
        /// 显示课程列表
        /// </summary>
        private bool showCourse;
        /// <summary>
        /// Open state of the course picker. The ChangeCourse command flips it, and GetCourse and
        /// ChangeCourse(SubjectDto) close it. The setter raises the notification even when the
        /// value is unchanged.
        /// </summary>
        public bool ShowCourse
        {
            get
            {
                return this.showCourse;
            }
            [UsedImplicitly]
            set
            {
                this.showCourse = value;
                this.OnPropertyChanged("ShowCourse");
            }
        }
        private bool showFolder = false;
        /// <summary>
        /// Open state of the folder picker. ShowChangeFolder flips it; CurrFolder's setter and
        /// HideAllFilterPanel close it through the Dispatcher.
        /// </summary>
        public bool ShowFolder
        {
            get
            {
                return this.showFolder;
            }
            [UsedImplicitly]
            set
            {
                this.showFolder = value;
                this.OnPropertyChanged("ShowFolder");
            }
        }
        /// <summary>
        /// Backing field of the main busy overlay. Many setters below collapse it as a side effect
        /// when assigned the value they already hold, so a request that changes nothing still
        /// clears the overlay.
        /// </summary>
        private Visibility showLoadingVisibility = Visibility.Collapsed;
        /// <summary>
        /// Backing field of the busy overlay used for Word downloads. Download shows it for Word
        /// files, and the download paths clear it together with the main overlay.
        /// </summary>
        private Visibility showLoadingPreVisibility = Visibility.Collapsed;

        /// <summary>
        /// Backing field of CurrSubject. The CurrSubject getter substitutes a placeholder while
        /// this is null.
        /// </summary>
        private SubjectDto currSubject;
        private TempFolderDto tempFolder;
        private ObservableCollection<CourseDto> allCourse;
        private ObservableCollection<FolderDto> allFolder;
        private ObservableCollection<TempFolderDto> allTempFolder;
        /// <summary>
        /// Selection in the temp folder tree. SetTempFolder marks the matching temp node by this
        /// item's Id.
        /// </summary>
        private TempFolderDto currTempFolder;
        private DeletgateCommand<FolderDto> changeTempFolderCommand;
        private DeletgateCommand<FolderDto> changeFolderCommand;
        private DeletgateCommand showChangeFolderCommand;


        /// <summary>
        /// 获取或设置所有课程目录
        /// </summary>
        public ObservableCollection<CourseDto> AllCourse
        {
            get
            {
                // Returns a new empty collection while unset, so bindings and Any() never see
                // null; items added to that returned instance are not kept.
                return this.allCourse == null
                    ? new ObservableCollection<CourseDto>()
                    : this.allCourse;
            }
            // Assigning the course list also derives each subject's display name and selects the
            // last-used subject. That selection goes through CurrSubject's setter, so the whole
            // folder, question-type and textbook reload runs before the AllCourse notification is
            // raised.
            set
            {
                this.allCourse = value;
                // Empty list: a placeholder subject with Id 0 and CourseId 0 becomes current.
                // ShowQuestionBankForm and SetSelectedIndex stop early for that Id.
                if (this.allCourse.Any())
                {
                    foreach (var course in this.allCourse)
                    {
                        foreach (var subject in course.Subjects)
                        {
                            // Stage name and subject name are joined with no separator; stage "X"
                            // and subject "Y" give "XY".
                            subject.FullName = course.StageName + subject.Name;

                            // Every flagged subject is assigned in turn, so the last flagged one
                            // in course order ends up current. With none flagged, the current
                            // subject is left as it was.
                            if (subject.LastUsed)
                            {
                                this.CurrSubject = subject;
                            }
                        }
                    }
                }
                else
                {
                    this.CurrSubject = new SubjectDto { Id = 0, CourseId = 0, Name = "暂无数据", FullName = "暂无数据" };
                }

                this.OnPropertyChanged("AllCourse");
            }
        }



        /// <summary>
        /// 获取或设置所有文件夹
        /// </summary>
        public ObservableCollection<FolderDto> AllFolder
        {
            get
            {
                return this.allFolder == null
                    ? new ObservableCollection<FolderDto>()
                    : this.allFolder;
            }
            // FullName is filled on every node before the notification, so the tree binds with its
            // full breadcrumb names already set.
            set
            {
                this.allFolder = value;
                foreach (var folderName in allFolder)
                {
                    VoluationFullName(folderName);
                }

                this.OnPropertyChanged("AllFolder");
            }
        }

        /// <summary>
        /// 获取或设置临时文件夹
        /// </summary>
        public ObservableCollection<TempFolderDto> AllTempFolder
        {
            // Parallel TempFolderDto copy of the folder tree, built by GetFolderDirectory. Unlike
            // the neighbouring getters, this one returns the raw field, which is null before the
            // first course load; SetTempFolder iterates it directly.
            get
            {
                return this.allTempFolder;
            }
            set
            {
                this.allTempFolder = value;
                this.OnPropertyChanged("AllTempFolder");
            }
        }

        /// <summary>
        /// 获取或设置要存放的文件夹
        /// </summary>
        public TempFolderDto TempFolder
        {
            get
            {
                return this.tempFolder;
            }
            set
            {
                this.tempFolder = value;
                this.OnPropertyChanged("TempFolder");
            }
        }

        /// <summary>
        /// 获取或设置当前临时选中的文件夹
        /// </summary>
        public TempFolderDto CurrTempFolder
        {
            // While unset this reads as a new empty TempFolderDto, so SetTempFolder compares
            // against that object's default Id.
            get
            {
                if (this.currTempFolder == null)
                {
                    return new TempFolderDto();
                }
                else
                    return this.currTempFolder;
            }
            set
            {
                this.currTempFolder = value;
                this.OnPropertyChanged("CurrTempFolder");
            }
        }

        /// <summary>
        /// 获取或设置文件夹是否加载中
        /// </summary>
        public bool ShowFolderLoading
        {
            // Spinner over the folder list. CurrFolder's setter turns it on before fetching and
            // off after the fetch, both through the Dispatcher.
            get
            {
                return this.showFolderLoading;
            }
            set
            {
                this.showFolderLoading = value;
                this.OnPropertyChanged("ShowFolderLoading");
            }
        }

        /// <summary>
        /// 修改文件夹选中项命令
        /// </summary>
        public ICommand ChangeFolderCommand
        {
            // Created on first read and cached, so every binding shares one command instance; the
            // other lazy command properties below follow the same pattern.
            get
            {
                if (this.changeFolderCommand == null)
                {
                    this.changeFolderCommand = new DeletgateCommand<FolderDto>(this.ChangeFolder);
                }

                return this.changeFolderCommand;
            }
        }

        /// <summary>
        /// 修改文件夹选择
        /// </summary>
        /// <param name="selectItem">选择文件夹</param>
        public void ChangeFolder( FolderDto selectItem)
        {
            // Assigns only when the chosen folder differs from the current one by Equals.
            // CurrFolder's setter refetches the file list on every assignment.
            if (!this.CurrFolder.Equals(selectItem))
            {
                this.CurrFolder = selectItem;
            }
        }

        /// <summary>
        /// 显示修改文件夹命令
        /// </summary>
        public ICommand ShowChangeFolderCommand
        {
            get
            {
                if (this.showChangeFolderCommand == null)
                {
                    this.showChangeFolderCommand = new DeletgateCommand(this.ShowChangeFolder);
                }

                return this.showChangeFolderCommand;
            }
        }

        /// <summary>
        /// 显示修改文件夹
        /// </summary>
        public void ShowChangeFolder()
        {
            // Before the picker opens (ShowFolder still false), selection and expansion are
            // recomputed so the tree shows the current folder. Closing skips this step.
            if (!this.ShowFolder)
            {
                SetCurrFolder();
            }
            // The flip runs on the UI thread through the window Dispatcher, which lets the command
            // be called from a worker too. It also clears any leftover folder spinner.
            window.Dispatcher.Invoke(new Action(() => {
                ShowFolderLoading = false;
                ShowFolder = !ShowFolder;
            }));
        }

        /// <summary>
        /// 填充目录全称
        /// </summary>
        /// <param name="dto">文件夹信息</param>
        private static void VoluationFullName(FolderDto dto)
        {
            // Recursive. A node keeps its FullName or falls back to its Title, and each child's
            // FullName is overwritten with parent FullName + ">" + child Title before recursing.
            // Root "A" with child "B" and grandchild "C" gives "A>B" and "A>B>C".
            dto.FullName = string.IsNullOrEmpty(dto.FullName) ? dto.Title : dto.FullName;
            foreach (var folder in dto.Children)
            {
                folder.FullName = dto.FullName + ">" + folder.Title;
                VoluationFullName(folder);
            }
        }

        /// <summary>
        /// Backing field of CurrFolder. It stays null until GetFolderDirectory assigns the
        /// synthetic root.
        /// </summary>
        private FolderDto currFolder;
        /// <summary>
        /// 当前备课学科
        /// </summary>
        public SubjectDto CurrSubject
        {
            // While unset this reads as a fresh placeholder with a fixed FullName and default ids,
            // so Id <= 0 checks elsewhere treat it as "no subject".
            get
            {
                if (this.currSubject == null)
                {
                    return new SubjectDto { FullName = "暂无课程" };
                }
                else
                    return this.currSubject;
            }

            set
            {
                // The comparison reads through the getter, so before the first assignment it
                // compares against a freshly created placeholder. When the check passes, the
                // reload chain below runs; the notification at the end is raised either way.
                if (this.CurrSubject != value)
                {
                    this.currSubject = value;
                    // Published to ThreadCache before the loads because the stage check below and
                    // RefreshTabVisibility read ThreadCache.CurrSubject, not this field.
                    ThreadCache.CurrSubject = value;
                    // 显示所有文件夹
                    this.GetFolderDirectory(this.currSubject.CourseId);
                    //获取题型
                    GetQuestionTypeData(this.currSubject.CourseId);
                    // Subjects whose StageCode equals the SECONDARY_VOCATIONAL enum name are
                    // switched to tab "0" through SetSelectedIndex. RefreshTabVisibility also
                    // withholds the resource and question tabs from them.
                    if (ThreadCache.CurrSubject.StageCode == StageCodeEnum.SECONDARY_VOCATIONAL.ToString())
                    {
                        SetSelectedIndex("0");
                    }
                    // 获取版本信息
                    this.InitVersionData(currSubject.CourseId);
                    // Recomputes the Ribbon buttons and pane tabs for the new subject's stage and
                    // the organization permissions.
                    this.RefreshTabVisibility();
                    // isCourse true sends the update-last-used endpoint instead of update-catalog,
                    // recording this course as the user's latest.
                    this.UpdateUserTextbook(true);
                }

                this.OnPropertyChanged("CurrSubject");
            }
        }


        /// <summary>
        /// 当前备课文件夹
        /// </summary>
        public FolderDto CurrFolder
        {
            get
            {
                return currFolder;
            }

            set
            {
                // Single entry point for folder changes. It shows the spinner, synchronously
                // fetches page 1 of the folder's files on the calling thread, then hides the
                // spinner and closes the picker. UI flags go through Dispatcher.Invoke because
                // PreviewResource reaches this setter from a pool thread.
                window.Dispatcher.Invoke(new Action(() => { ShowFolderLoading = true; }));
                currFolder = value;
                // Depth 0 is the synthetic root built by GetFolderDirectory. It is forced selected
                // and expanded so the tree opens on it; other nodes keep their flags until
                // SetCurrFolder recomputes them.
                if (currFolder.Depth == 0)
                {
                    //默认我的备课资料，选中且展开
                    currFolder.IsSelected = true;
                    currFolder.IsExpanded = true;
                }
                // Runs before the notification, so BkResourceList is already replaced when
                // bindings see the new folder. The returned collection is ignored because
                // GetFolderData stores it itself.
                this.GetFolderData();
                window.Dispatcher.Invoke(new Action(() => {
                    ShowFolderLoading = false;
                    ShowFolder = false;
                }));
                this.OnPropertyChanged("CurrFolder");
            }
        }

        /// <summary>
        /// 获取课程
        /// </summary>
        public void GetCourse()
        {
            // Closes the course picker first, then requests the user's added courses with
            // authentication.
            ShowCourse = false;

            ResultWrapper<List<CourseDto>> res = HttpClientHelper.Get<List<CourseDto>>("/ibook/api/course/my/added/list",
                null, needAuth: true);
            // Failure or an empty body shows and logs the server message. AllCourse and the
            // current subject are left untouched.
            if (!res.Success || res.Body == null)
            {
                ThreadCache.WarningMessage(res.Message, window);
                ThreadCache.LogInfo.Warn("获取课程失败！" + res.Message);
            }
            else
            {
                // Copies stage id and code onto each subject, because CurrSubject's stage check
                // and RefreshTabVisibility read them from the subject rather than from its course.
                foreach (var course in res.Body)
                {
                    foreach (var subject in course.Subjects)
                    {
                        subject.StageId = course.StageId;
                        subject.StageCode = course.StageCode;
                    }
                }
                // Assigning through the property runs the FullName and LastUsed logic, which picks
                // the current subject.
                this.AllCourse = new ObservableCollection<CourseDto>(res.Body);
            }
        }

        /// <summary>
        /// 修改科目
        /// </summary>
        public void ChangeCourse(SubjectDto subject)
        {
            // Logs the chosen subject's id and name before any change.
            ThreadCache.LogInfo.Info(string.Format("修改课程{0},{1}", subject.Id, subject.Name));
            // Only a subject found in the loaded courses by Equals is accepted. An unknown subject
            // leaves every LastUsed flag and CurrSubject untouched, and the picker still closes.
            if (allCourse.Any(s => s.Subjects.Any(o => o.Equals(subject))))
            {
                foreach (var course in allCourse)
                {
                    foreach (var s in course.Subjects)
                    {
                        // Rewrites LastUsed on every subject so that only subjects equal to the
                        // chosen one stay flagged. A later reassignment of AllCourse would then
                        // reselect the same subject.
                        s.LastUsed = s.Equals(subject);
                        if (s.LastUsed)
                        {
                            // Runs CurrSubject's setter, and its whole reload chain, synchronously
                            // in the middle of the loop.
                            CurrSubject = s;
                        }
                    }
                }
            }

            this.ShowCourse = false;
        }

        /// <summary>
        /// 获取目录
        /// </summary>
        private void GetFolderDirectory(int courseId)
        {
            // Fetches the course's folders with authentication, passing courseId as the query.
            ResultWrapper<List<FolderDto>> res =
                HttpClientHelper.Get<List<FolderDto>>("/ibook/api/lecture/folders",
                    new
                        {
                            courseId = courseId
                        },
                    needAuth: true);
            // Synthetic root with Id 0 and Depth 0 and a fixed title. The server folders hang
            // under it, so the tree has one root even when the course has no folders.
            FolderDto allFolders = new FolderDto { Depth = 0, FullName = "我的备课资料", Id = 0, Title = "我的备课资料" };
            // When the request fails, the root stays without children.
            if (res.Success && res.Body.Any())
            {
                allFolders.Children.AddRange(res.Body);
            }
            // One-item collection; the AllFolder setter fills FullName for the whole tree, so a
            // server folder titled "X" becomes the root title + ">X".
            this.AllFolder = new ObservableCollection<FolderDto>(new List<FolderDto> { allFolders });

            // The temp tree is copied after FullName is filled, so the copies carry full names.
            // The temp root itself is a new node built here, not a copy of allFolders.
            List<TempFolderDto> tempFolderDtoList = new List<TempFolderDto>
            {
                new TempFolderDto { Depth = 0, FullName = "我的备课资料", Id = 0, Title = "我的备课资料",
                    Children = CopyFolderToTempFolder(allFolders) }
            };
            this.AllTempFolder = new ObservableCollection<TempFolderDto>(tempFolderDtoList);
            // Assigned last so it selects the root and loads its file list. Because the root Id is
            // 0, GetFolderData sends that request without a cateLog filter.
            this.CurrFolder = allFolders;
        }

        /// <summary>
        /// 判断是否有选中子元素
        /// </summary>
        public bool HasSelectChildren(FolderDto tvi)
        {
            // Depth-first search that returns true at the first selected descendant; the node
            // passed in is not checked itself. Null input or a node without children gives false.
            if (tvi != null && tvi.Children.Count > 0)
            {
                foreach (FolderDto t in tvi.Children)
                {
                    if (t.IsSelected)
                    {
                        return true;
                    }

                    var flag = this.HasSelectChildren(t);
                    if (flag)
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// 设置当前选中
        /// </summary>
        private bool SetCurrSelect(FolderDto tvi, long currModelId)
        {
            // Marks the node whose Id equals currModelId as selected and clears selection
            // elsewhere. It collapses every child and re-expands only the children on the path to
            // the match, and returns whether the match is this node or below it. Example for root
            // 0 > A(5) > B(9) with id 9: B is selected and A expanded; the caller expands the
            // root.
            bool isSelect = false;
            if (tvi.Id == currModelId)
            {
                tvi.IsSelected = true;
                isSelect = true;
            }
            else
            {
                tvi.IsSelected = false;
            }

            // A child that matches is marked without recursing into it, so the flags inside its
            // own subtree are left as they were.
            if (tvi != null && tvi.Children.Count > 0)
            {
                foreach (var t in tvi.Children)
                {
                    t.IsExpanded = false;
                    if (currModelId == t.Id)
                    {
                        t.IsSelected = true;
                        isSelect = true;
                    }
                    else
                    {
                        t.IsSelected = false;
                        bool flag = this.SetCurrSelect(t, currModelId);
                        if (flag)
                        {
                            isSelect = true;
                            t.IsExpanded = true;
                        }
                    }
                }
            }

            return isSelect;
        }

        /// <summary>
        /// 设置选中的临时文件夹
        /// </summary>
        private bool SetTempSelect(TempFolderDto tvi, long currModelId)
        {
            // Same walk as SetCurrSelect, applied to the TempFolderDto tree for the temp picker.
            bool isSelect = false;
            if (tvi.Id == currModelId)
            {
                tvi.IsSelected = true;
                isSelect = true;
            }
            else
            {
                tvi.IsSelected = false;
            }

            if (tvi != null && tvi.Children.Count > 0)
            {
                foreach (var t in tvi.Children)
                {
                    t.IsExpanded = false;
                    if (currModelId == t.Id)
                    {
                        t.IsSelected = true;
                        isSelect = true;
                    }
                    else
                    {
                        t.IsSelected = false;
                        bool flag = this.SetTempSelect(t, currModelId);
                        if (flag)
                        {
                            isSelect = true;
                            t.IsExpanded = true;
                        }
                    }
                }
            }

            return isSelect;
        }


        /// <summary>
        /// 设置选中的文件夹
        /// </summary>
        private void SetCurrFolder()
        {
            // Runs SetCurrSelect from each top node with the current folder's id, and expands only
            // the top nodes whose subtree contains it. With the single synthetic root, that root
            // is expanded whenever the current folder is found in the tree.
            foreach (var model in this.AllFolder)
            {
                if (this.SetCurrSelect(model, this.CurrFolder.Id))
                {
                    model.IsExpanded = true;
                }
                else
                {
                    model.IsExpanded = false;
                };
            }
        }

        /// <summary>
        /// Loads one page of the current folder's PPT lectures, flattens zip-folder entries into
        /// their files, filters out the lecture open in this run, stores the result in
        /// BkResourceList and updates pageControl3. CurrFolder's setter uses the default page 1
        /// with size 900; the pager's Query event passes its own page and size.
        /// </summary>
        private ObservableCollection<ResourcesDto> GetFolderData(int pageIndex = 1, int pageSize = 900)
        {
            var postParam = new object { };
            // A positive folder Id adds the cateLog filter; the root (Id 0) sends the same query
            // without it.
            if (CurrFolder.Id > 0)
            {
                postParam = new
                {
                    courseId = CurrSubject.CourseId,
                    curr = pageIndex,
                    pageSize = pageSize,
                    cateLog = CurrFolder.Id,
                    lectureType = "ppt",
                    isAddOrg = false
                };
            }
            else
            {
                postParam = new
                {
                    courseId = CurrSubject.CourseId,
                    curr = pageIndex,
                    pageSize = pageSize,
                    lectureType = "ppt",
                    isAddOrg = false
                };
            }
            ResultWrapper<PageListWrapper<ResourcesDto>> res =
                HttpClientHelper.Get<PageListWrapper<ResourcesDto>>("/ibook/api/prepareLessons/lecture-list",
                    postParam,
                    needAuth: true);
            // On failure only a warning is logged. BkResourceList keeps its previous items and the
            // overlays are left as they were.
            if (res.Success)
            {
                var list = res.Body.Items.ToList();
                var retList = new List<ResourcesDto>();
                foreach (var dto in list)
                {
                    // A zip folder is replaced by its files, so the list shows the archive's
                    // contents instead of the archive entry.
                    if (IsZip(dto))
                    {
                        ExtractResources(retList, dto);
                        continue;
                    }
                    retList.Add(dto);
                }
                // Removes items whose Id equals the current run's CurrLectureId. A null run or an
                // id of 0 skips the filter.
                if (ThreadCache.CurrRunTime?.CurrLectureId > 0)
                {
                    retList = retList.Where(o => o.Id != ThreadCache.CurrRunTime?.CurrLectureId).ToList();
                }
                // Assigned on the calling thread, which may be a worker; only the pager and
                // overlay updates below go through the Dispatcher.
                BkResourceList = new ObservableCollection<ResourcesDto>(retList);

                window.Dispatcher.Invoke(new Action(() =>
                {

                    // The pager gets the server's TotalSize, not the filtered or flattened count,
                    // so page numbers follow the server's paging.
                    window.pageControl3.ShowPages(res.Body.TotalSize, pageIndex, pageSize);
                    ShowLoadingVisibility = Visibility.Collapsed;
                    ShowPureLoadingVisibility = Visibility.Collapsed;
                }));
            }
            else
            {
                ThreadCache.LogInfo.Warn("获取资源失败！" + res.Message);
            }

            return BkResourceList;
        }

        /// <summary>
        /// 是否是压缩文件
        /// </summary>
        /// <param name="item"></param>
        /// <returns></returns>
        private static bool IsZip(ResourcesDto item)
        {
            // True only when MaterialTypeEnum equals the FOLDER name and MaterialSourceEnum equals
            // one of the two zip source names. The comparison is exact and case-sensitive, and a
            // null in either field gives false.
            return item.MaterialTypeEnum != null && item.MaterialTypeEnum.Equals(ResourceCommandTypeEnum.FOLDER.ToString())
                                                 && item.MaterialSourceEnum != null &&
                                                 (item.MaterialSourceEnum.Equals(
                                                      ResourceSourceTypeEnum.MIVEVO_ZIP.ToString()) || item.MaterialSourceEnum.Equals(ResourceSourceTypeEnum.UGC_XFS_ZIP.ToString()));
        }

        private static void ExtractResources(List<ResourcesDto> resourceList, ResourcesDto resources)
        {
            // Recursively appends the leaf items of a zip folder to resourceList in child order.
            // Nested zip folders are flattened too and add only their leaves; an archive with a
            // null or empty ChildList adds nothing.
            if (resources.ChildList != null && resources.ChildList.Any())
            {
                foreach (var child in resources.ChildList)
                {
                    // Each child takes its parent's ModifyTime before any recursion, so leaves at
                    // every depth carry the outermost archive's time.
                    child.ModifyTime = resources.ModifyTime;
                    if (IsZip(child))
                    {
                        ExtractResources(resourceList, child);
                    }
                    else
                        resourceList.Add(child);
                }
            }
        }

        /// <summary>
        /// 设置临时文件夹的状态
        /// </summary>
        public void SetTempFolder()
        {
            // Mirror of SetCurrFolder for the temp tree, keyed on CurrTempFolder's Id.
            foreach (var model in this.AllTempFolder)
            {
                if (this.SetTempSelect(model, this.CurrTempFolder.Id))
                {
                    model.IsExpanded = true;
                }
                else
                {
                    model.IsExpanded = false;
                };
            }
        }

        /// <summary>
        /// 根据folderId获取文件夹
        /// </summary>
        public FolderDto GetFolderById(FolderDto folder, long folderId)
        {
            // Depth-first search over descendants only. The node passed in is never returned, so
            // asking for the root's own id gives null unless a descendant shares it; the first
            // match in child order wins.
            foreach (var childFolder in folder.Children)
            {
                if (childFolder.Id == folderId)
                {
                    return childFolder;
                }

                var subFolder = this.GetFolderById(childFolder, folderId);
                if (subFolder != null)
                {
                    return subFolder;
                }
            }

            return null;
        }
        /// <summary>
        /// 根据folderId获取文件夹
        /// </summary>
        public TempFolderDto GetTempFolderById(TempFolderDto folder, long folderId)
        {
            // Same search as GetFolderById, over the temp tree.
            foreach (var childFolder in folder.Children)
            {
                if (childFolder.Id == folderId)
                {
                    return childFolder;
                }

                var subFolder = this.GetTempFolderById(childFolder, folderId);
                if (subFolder != null)
                {
                    return subFolder;
                }
            }

            return null;
        }

        /// <summary>
        /// 复制文件夹信息到临时文件夹
        /// </summary>
        public List<TempFolderDto> CopyFolderToTempFolder(FolderDto folderDto)
        {
            // Builds TempFolderDto copies of folderDto's descendants, not of folderDto itself.
            // Ids, names, path fields and the current selection and expansion flags are copied,
            // and leaves get an empty, non-null Children list. The copies are new objects, so
            // flags set on one tree do not show on the other.
            List<TempFolderDto> children = new List<TempFolderDto>();
            foreach (var item in folderDto.Children)
            {
                List<TempFolderDto> newChildren = new List<TempFolderDto>();
                if (item.Children.Any())
                {
                    newChildren = CopyFolderToTempFolder(item);
                }
                children.Add(new TempFolderDto
                {
                    Children = newChildren,
                    Depth = item.Depth,
                    FullName = item.FullName,
                    Id = item.Id,
                    IsExpanded = item.IsExpanded,
                    IsSelected = item.IsSelected,
                    ParentId = item.ParentId,
                    ParentPath = item.ParentPath,
                    Title = item.Title


                });
            }
            return children;
        }
        #region 备课
        /// <summary>
        /// Files of the current lecture folder, replaced whole by GetFolderData. PreviewResource
        /// looks lecture items up here by Id.
        /// </summary>
        private ObservableCollection<ResourcesDto> bkResourceList;

        /// <summary>
        /// 获取或设置备课资源列表
        /// </summary>
        public ObservableCollection<ResourcesDto> BkResourceList
        {
            get
            {
                return this.bkResourceList == null
                    ? new ObservableCollection<ResourcesDto>()
                    : this.bkResourceList;
            }
            set
            {
                this.bkResourceList = value;
                this.OnPropertyChanged("BkResourceList");
            }
        }

        private DeletgateCommand<ResourcesDto> bkResourceSelectedChangeCommand;

        /// <summary>
        /// 备课资源选中状态命令
        /// </summary>
        public ICommand BkResourceSelectedChangeCommand
        {
            get
            {
                if (this.bkResourceSelectedChangeCommand == null)
                {
                    this.bkResourceSelectedChangeCommand = new DeletgateCommand<ResourcesDto>(this.BkResourceSelectedChange);
                }

                return this.bkResourceSelectedChangeCommand;
            }
        }

        /// <summary>
        /// Main busy overlay; the setter notifies on every assignment, even an unchanged one.
        /// </summary>
        public Visibility ShowLoadingVisibility
        {
            get
            {
                return this.showLoadingVisibility;
            }
            [UsedImplicitly]
            set
            {
                this.showLoadingVisibility = value;
                this.OnPropertyChanged("ShowLoadingVisibility");
            }
        }
        public Visibility ShowLoadingPreVisibility
        {
            get
            {
                return this.showLoadingPreVisibility;
            }
            [UsedImplicitly]
            set
            {
                this.showLoadingPreVisibility = value;
                this.OnPropertyChanged("ShowLoadingPreVisibility");
            }
        }

        /// <summary>
        /// 备课资源选中事件
        /// </summary>
        /// <param name="selectItem">选中资源item</param>
        public void BkResourceSelectedChange(ResourcesDto selectItem)
        {
            // Shows the main overlay and hands the marking to a pool thread.
            // BkResourceSelectedChange_Realization itself does not change the overlay.
            this.ShowLoadingVisibility = Visibility.Visible;
            System.Threading.ThreadPool.QueueUserWorkItem(s => { BkResourceSelectedChange_Realization(selectItem); });
        }
        public void BkResourceSelectedChange_Realization(ResourcesDto selectItem)
        {

            // Only the item with the selected Id becomes Visible and every other item is
            // Collapsed; a null selection collapses them all.
            foreach (ResourcesDto bk in this.BkResourceList)
            {
                if (selectItem != null && selectItem.Id == bk.Id)
                {
                    bk.Visibility = Visibility.Visible;
                }
                else
                    bk.Visibility = Visibility.Collapsed;
            }
        }
        /// <summary>
        /// 获取章节目录层次视图
        /// </summary>
        /// <param name="chapterDtos">所有节点</param>
        /// <param name="id">当前父节点id</param>
        /// <returns>章节目录层次视图</returns>
        private List<ChapterDto> GetChapterNode(List<ChapterDto> chapterDtos, int id = 0)
        {
            // Rebuilds the flat chapter list into a tree. For parent id `id` it takes the matching
            // chapters by Ordinal, copies each into a new ChapterDto with a CataLogPath of
            // ancestor ids plus its own id, and recurses for its children. Chapter 3 under chapter
            // 1 at the top gives paths "1/" and "1/3/". Every level rescans the whole list.
            List<ChapterDto> result = new List<ChapterDto>();

            if (!chapterDtos.Any())
            {
                return result;
            }

            foreach (var dto in chapterDtos.Where(s => s.ParentId == id).OrderBy(s => s.Ordinal))
            {
                // Path of the parent chain, e.g. "1/" for parent 1 at the top. Top-level nodes get
                // an empty path, so their own path is just "<id>/".
                var catalogPath = GetCataLogPath(chapterDtos, dto.ParentId);
                var newDto = new ChapterDto
                {
                    CreateTime = dto.CreateTime,
                    Depth = dto.Depth,
                    Id = dto.Id,
                    IsExpanded = dto.IsExpanded,
                    IsSelected = dto.IsSelected,
                    Name = dto.Name,
                    Ordinal = dto.Ordinal,
                    ParentId = dto.ParentId,
                    TextbookId = dto.TextbookId,
                    Type = dto.Type,
                    UpdateTime = dto.UpdateTime,
                    Visibility = dto.Visibility,
                    CataLogPath = string.IsNullOrEmpty(catalogPath) ? dto.Id + "/" : catalogPath + dto.Id + "/"
                };
                // Children are taken from the full list again, so recursion stops at chapters that
                // no other chapter names as parent.
                newDto.Children = GetChapterNode(chapterDtos, dto.Id).ToList();
                result.Add(newDto);
            }

            return result;
        }
        /// <summary>
        /// 获取章节路径
        /// </summary>
        /// <param name="chapterDtos">章节列表</param>
        /// <param name="id">父Id</param>
        /// <returns></returns>
        private string GetCataLogPath(List<ChapterDto> chapterDtos, int id = 0)
        {
            // Walks up from id through ParentId, prepending each ancestor id with a slash, until
            // the id is 0 or less or absent from the list. With 1 (parent 0) and 3 (parent 1),
            // start id 3 gives "3/" and then "1/3/".
            var resultPath = string.Empty;
            while (chapterDtos.Any(s => s.Id == id) && id > 0)
            {
                var dto = chapterDtos.FirstOrDefault(s => s.Id == id);
                if (dto != null)
                {
                    resultPath = dto.Id + "/" + resultPath;
                    id = dto.ParentId;
                }
            }
            return resultPath;
        }



        /// <summary>
        /// 下载备课资源
        /// </summary>
        private ResultWrapper DownloadBkResources(long lectureId)
        {
            // Cache folder is <doc dir>\BkResources\<lectureId>; it is created if missing.
            var saveDirectory = AppParameters.GetDocDirectory() + "\\BkResources\\" + lectureId.ToString();
            if (!Directory.Exists(saveDirectory))
            {
                Directory.CreateDirectory(saveDirectory);
            }
            var fileMime = this.PreviewInfo.Mime;
            // The "paper" mime is saved with a .docx extension; any other mime is used as the
            // extension directly.
            if (fileMime == "paper") { fileMime = "docx"; }
            var path = saveDirectory + "/" + GetFileNameByTitle(this.PreviewInfo.Title) + "." + fileMime;

            WebClient wc = new WebClient();
            // A file already on disk skips both the URL request and the download.
            if (!File.Exists(path))
            {
                var res = HttpClientHelper.Get<DownloadDto>("/ibook/bk/api/lecture/download-resource",
                    new
                    {
                        id = lectureId
                    },
                    needAuth: true);

                // The initializer overwrites the constructor's values, so the caller sees the
                // server's own success flag and message.
                if (!res.Success || res.Body == null)
                {
                    return new ResultWrapper(false, "抱歉,处理您的请求时出错。") { Success = res.Success, Message = res.Message };
                }
                DownloadDto download = res.Body;
                try
                {
                    // Synchronous download on the calling thread. Any exception becomes a failed
                    // result carrying its message, and overlay cleanup is left to
                    // Download_Realization.
                    wc.DownloadFile(download.Url, path);
                }
                catch (Exception ex)
                {
                    return new ResultWrapper(false, ex.Message);
                }
            }
            // Reached for both a cached file and a fresh download; the overlay properties are set
            // from the calling thread.
            ShowLoadingVisibility = Visibility.Collapsed;
            ShowLoadingPreVisibility = Visibility.Collapsed;

            // Once the file is local, PPT lectures reopen the in-pane preview through
            // PreviewBkResource. Word files go to the external editor through OpenWord, and any
            // error text it returns is shown as a warning.
            if (PreviewInfo.IsPpt)
            {
                PreviewBkResource(PreviewInfo.Id);
            }
            else if (PreviewInfo.IsWord)
            {
                string result = OpenWord(path);
                if (!string.IsNullOrEmpty(result))
                {
                    ThreadCache.WarningMessage(result, window);
                }
            }

            return new ResultWrapper(true, "下载成功");
        }



        /// <summary>
        /// 打开Word文件
        /// </summary>
        /// <param name="filePath">文件路径</param>
        /// <returns></returns>
        public string OpenWord(string filePath)
        {
            // Finds an editor through the default values of the Windows App Paths registry keys
            // and starts it with the quoted file path. It returns an empty string on success and a
            // user-facing message otherwise; exceptions are logged and reported as a generic
            // failure text.
            try
            {
                // Closes any open preview first (PPT panel or Word form) and clears PreviewInfo.
                Return();
                string wordPath = string.Empty;

                string errInfo = string.Empty;

                if (ThreadCache.IsOffice)
                {

                    // With ThreadCache.IsOffice set, the Winword.exe entry under the machine hive
                    // is tried first. OpenSubKey gives null for an absent key, and the default
                    // value ("") holds the executable path.
                    RegistryKey regKey = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Microsoft\Windows\CurrentVersion\App Paths\Winword.exe");
                    if (regKey == null)
                    {
                        errInfo = "您的系统还没有安装Office，请安装Office 2007以上版本";
                    }
                    else
                    {
                        string officePtah = regKey.GetValue("").ToString();
                        if (string.IsNullOrEmpty(officePtah))
                        {
                            errInfo = "您的系统还没有安装Office，请安装Office 2007以上版本";
                        }
                        else
                        {
                            wordPath = officePtah;
                        }
                    }
                    // When no Word path was found, the message is kept but returned only if the
                    // wpp.exe fallback below also finds nothing.
                    if (!string.IsNullOrEmpty(errInfo))
                    {
                        // Fallback looks for wpp.exe under the machine hive, then under the
                        // current-user hive.
                        RegistryKey psKey = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Microsoft\Windows\CurrentVersion\App Paths\wpp.exe");
                        if (psKey == null)
                        {
                            psKey = Microsoft.Win32.Registry.CurrentUser.OpenSubKey(@"SOFTWARE\Microsoft\Windows\CurrentVersion\App Paths\wpp.exe");
                        }

                        if (psKey == null)
                        {
                            return errInfo;
                        }
                        else
                        {
                            string wpsPath = psKey.GetValue("").ToString();
                            if (string.IsNullOrEmpty(wpsPath))
                            {
                                return errInfo;
                            }
                            else
                            {
                                wordPath = wpsPath;
                            }
                        }
                    }

                }
                else
                {
                    // Without IsOffice, wps.exe under the machine hive is tried first, then
                    // wpp.exe under the current-user hive.
                    RegistryKey wostEntry = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Microsoft\Windows\CurrentVersion\App Paths\wps.exe");
                    if (wostEntry == null)
                    {
                        wostEntry = Microsoft.Win32.Registry.CurrentUser.OpenSubKey(@"SOFTWARE\Microsoft\Windows\CurrentVersion\App Paths\wpp.exe");
                    }

                    if (wostEntry == null)
                    {
                        errInfo = "您的系统还没有安装wps，无法打开该文件";
                    }
                    else
                    {
                        string wpsPath = wostEntry.GetValue("").ToString();
                        if (string.IsNullOrEmpty(wpsPath))
                        {
                            errInfo = "您的系统还没有安装wps，无法打开该文件";
                        }
                        else
                        {
                            wordPath = wpsPath;
                        }
                    }


                    // When neither of those gives a path, the lookup below runs; its result is
                    // used only if it yields a non-empty path, otherwise the stored message is
                    // returned.
                    if (!string.IsNullOrEmpty(errInfo))
                    {
                        RegistryKey officeKey = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Microsoft\Windows\CurrentVersion\App Paths\Winword.exe");
                        if (officeKey == null)
                        {
                            officeKey = Microsoft.Win32.Registry.CurrentUser.OpenSubKey(@"SOFTWARE\Microsoft\Windows\CurrentVersion\App Paths\wpp.exe");
                        }

                        if (officeKey == null)
                        {
                            return errInfo;
                        }
                        else
                        {
                            string officePath = officeKey.GetValue("").ToString();
                            if (string.IsNullOrEmpty(officePath))
                            {
                                return errInfo;
                            }
                            else
                            {
                                wordPath = officePath;
                            }
                        }
                    }

                }

                // UseShellExecute false starts the resolved executable directly and is required
                // for the stdin redirection set below. Quoting the file path keeps a path with
                // spaces as one argument.
                var process = new Process();
                process.StartInfo.FileName = wordPath;
                process.StartInfo.Arguments = "\"" + filePath + "\"";
                process.StartInfo.UseShellExecute = false;
                process.StartInfo.RedirectStandardOutput = false;
                process.StartInfo.RedirectStandardInput = true;
                process.StartInfo.CreateNoWindow = false;
                // EnableRaisingEvents must be true for Exited to fire; Process_Exited then
                // releases the Process object.
                process.EnableRaisingEvents = true;
                process.Exited += Process_Exited;
                process.Start();
                // The editor is not awaited; success only means that it started.
                return string.Empty;
            }
            catch (Exception ex)
            {
                ThreadCache.LogInfo.Error(ex.Message, ex);
                return "打开文件失败";

            }
        }



        /// <summary>
        /// 进程退出事件
        /// </summary>
        /// <param name="sender">进程</param>
        /// <param name="e"></param>
        private void Process_Exited(object sender, EventArgs e)
        {
            // Runs on a pool thread when the editor exits. Close frees the component's resources,
            // and any error is only logged.
            try
            {
                var process = sender as Process;

                if (process == null)
                {
                    return;
                }

                process.Close();
            }
            catch (Exception ex)
            {
                ThreadCache.LogInfo.Error(ex.Message, ex);
            }
        }

        #endregion

        #region 备课资料切换命令

        /// <summary>
        /// 设置当前
        /// </summary>
        /// <param name="tvi">文件目录</param>
        /// <param name="currModelId">当前文件目录Id</param>
        /// <returns>是否有选中</returns>
        private bool SetSelect(ChapterDto tvi, long currModelId)
        {
            // Same selection and expansion walk as SetCurrSelect, applied to the chapter tree;
            // SetCurrChapter uses it to mark CurrMivevoChapter in a freshly built tree.
            bool isSelect = false;
            if (tvi.Id == currModelId)
            {
                tvi.IsSelected = true;
                isSelect = true;
            }
            else
            {
                tvi.IsSelected = false;
            }

            if (tvi != null && tvi.Children.Count > 0)
            {
                foreach (var t in tvi.Children)
                {
                    t.IsExpanded = false;
                    if (currModelId == t.Id)
                    {
                        t.IsSelected = true;
                        isSelect = true;
                    }
                    else
                    {
                        t.IsSelected = false;
                        bool flag = this.SetSelect(t, currModelId);
                        if (flag)
                        {
                            isSelect = true;
                            t.IsExpanded = true;
                        }
                    }
                }
            }

            return isSelect;
        }

        /// <summary>
        /// 判断是否有选中子元素
        /// </summary>
        public bool HasSelectChildren(ChapterDto tvi)
        {
            // Overload of the folder version for chapters: the first selected descendant returns
            // true, and the node itself is not checked.
            if (tvi != null && tvi.Children.Count > 0)
            {
                foreach (var t in tvi.Children)
                {
                    if (t.IsSelected)
                    {
                        return true;
                    }

                    var flag = this.HasSelectChildren(t);
                    if (flag)
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// 获取所有临时文字版本教材列表
        /// </summary>
        private void GetTempTextbookList()
        {
            // Reloads the textbooks of TempMivevoVersion into AllTempTexts. A failed request gives
            // an empty list after GetTextBookData's warning.
            AllTempTexts = new ObservableCollection<MivevoTextbookDto>(GetTextBookData<MivevoTextbookDto>(new { category = "TEXTBOOK", versionId = TempMivevoVersion.Id }));
        }

        /// <summary>
        /// 预览资源
        /// </summary>
        /// <param name="id">资源ID</param>
        /// <param name="isLecture">是否时备课上资源</param>
        /// <param name="isDownLoad"></param>
        private ResultWrapper<PreviewViewDto> PreviewResource(long id, bool isLecture, bool isDownLoad = false)
        {
            // Declares the HTTP result, fills in the preview model from the local lists, then
            // fetches the preview pages below.
            ResultWrapper<ReturnPreviewDto> res;
            var preview = new PreviewViewDto { Id = id };
            // Closes the resource filter popups and the folder picker first, through the
            // Dispatcher, since this runs on a pool thread.
            this.HideAllFilterPanel();
            // Stays 0 except for zip-derived lecture items, where it later chooses which preview
            // file entry to keep.
            int bizId = 0;
            if (isLecture)
            {
                // Lecture items are looked up by Id in the current folder's list; an id not on the
                // current page gives a failed result with a message.
                var resources = BkResourceList.FirstOrDefault(s => s.Id == id);
                if (resources == null)
                {
                    return new ResultWrapper<PreviewViewDto>(false, "抱歉,处理您的请求时出错。") { Success = false, Body = preview, Message = "找不到该备课资源信息" };
                }
                // A lecture folder is not previewed: CurrFolder switches to it (reloading the file
                // list) and the result is Success with a null Body, which the callers treat as
                // nothing to show.
                if (resources.MaterialTypeEnum == "FOLDER")
                {
                    // Searched under the synthetic root by the item's Id; a folder missing from
                    // the tree leaves CurrFolder unchanged.
                    var currFolder = this.GetFolderById(this.AllFolder.FirstOrDefault(), resources.Id);
                    if (currFolder != null)
                    {
                        this.CurrFolder = currFolder;
                    }
                    return new ResultWrapper<PreviewViewDto>(false, "抱歉,处理您的请求时出错。") { Success = true, Body = null, Message = "文件夹不用处理" };
                }
                // Only NormExtension ppt, doc or paper is accepted for lecture items; anything
                // else fails with a format message.
                if ((resources.NormExtension != "ppt") && (resources.NormExtension != "doc") && (resources.NormExtension != "paper"))
                {
                    return new ResultWrapper<PreviewViewDto>(false, "抱歉,处理您的请求时出错。") { Success = false, Body = null, Message = "抱歉，暂时不支持该格式文件插入" };
                }
                preview.Title = resources.Title;
                preview.Mime = resources.Mime;
                preview.MaterialTypeEnum = resources.MaterialTypeEnum;
                preview.UpdateTimeDt = resources.CreateTimeDt;
                preview.IsDownLoad = isDownLoad;
                // Case-insensitive substring test for "ZIP". It is looser than IsZip, so any
                // source name containing ZIP counts, and a null BizId becomes 0.
                if(resources.MaterialSourceEnum != null && resources.MaterialSourceEnum.ToUpper().Contains("ZIP"))
                {
                    bizId = resources.BizId ?? 0;
                }
                if (preview.IsPpt)
                {
                    // Icon paths are relative pack-style URIs resolved by the preview views; the
                    // PPT and Word tests come from PreviewViewDto's own IsPpt and IsWord.
                    preview.ImageExtIcon = "../../Resources/Images/ppt.png";
                }
                else if (preview.IsWord)
                {
                    preview.ImageExtIcon = "../../Resources/Images/word.png";
                }
                else if (resources.Mime == ResourceMimeTypeEnum.paper.ToString())
                {
                    preview.ImageExtIcon = "../../Resources/Images/papericon.png";
                }
            }
            else
            {
                // Mivevo resources are looked up by ArchiveId on the current page of
                // MivevoResourceList.
                var resources = MivevoResourceList.FirstOrDefault(s => s.ArchiveId == id);
                if (resources == null)
                {
                    return new ResultWrapper<PreviewViewDto>(false, "抱歉,处理您的请求时出错。") { Success = false, Body = preview, Message = "找不到该资源信息" };
                }
                preview.Title = resources.Title;
                // For Mivevo resources Extension serves as the Mime, which drives IsPpt, IsWord
                // and the cached file's extension.
                preview.Mime = resources.Extension;
                preview.TypeByExtension = resources.TypeByExtension;
                preview.UpdateTimeDt = resources.UpdateTimeDt;
                preview.DownloadTimes = resources.DownloadTimes;
                preview.Price = resources.Price;
                preview.Currency = resources.Currency;
                preview.Category = resources.Category;
                preview.CategoryNameV4 = resources.CategoryNameV4;
                preview.CategoryV4 = resources.CategoryV4;
                preview.AssetType = resources.AssetType;
                preview.IsDownLoad = isDownLoad;
                if (preview.IsPpt)
                {
                    preview.ImageExtIcon = "../../Resources/Images/ppt.png";
                }
                else if (preview.IsWord)
                {
                    preview.ImageExtIcon = "../../Resources/Images/word.png";
                }

                if (resources.Category == EnumResourceType.COURSE_WARE)
                {
                    preview.ImageTypeIcon = "../../Resources/Images/course.png";
                }
                else if (resources.Category == EnumResourceType.PAPER)
                {
                    preview.ImageTypeIcon = "../../Resources/Images/question.png";
                }
            }

            // isReviewAll decides whether every page is requested. It is true for lecture files,
            // and for Mivevo resources only when the file is already cached.
            var isReviewAll = false;
            var path = string.Empty;
            // Only the existence result is used here; the out path is discarded.
            var isExistLocal = IsFileExist(preview.Id, preview.Title, preview.Mime, isLecture, out path);
            if (isLecture)
            {
                isReviewAll = true;
                // Lecture preview request, keyed by the lecture id alone.
                res = HttpClientHelper.Get<ReturnPreviewDto>("/ibook/bk/api/lecture/preview-info",
                    new
                    {
                        id = id
                    },
                    needAuth: true);
            }
            else
            {
                if (isExistLocal)
                {
                    isReviewAll = true;
                }
                // Mivevo preview request; the category enum is sent as its integer value.
                res = HttpClientHelper.Get<ReturnPreviewDto>("/ibook/bk/api/lecture/preview-mivevo",
                    new
                    {
                        id = id,
                        mime = preview.Mime,
                        isGetAll = isReviewAll,
                        category = (int)preview.Category
                    },
                    needAuth: true);
            }



            if (res.Success && res.Body != null)
            {
                var previewInfoList = res.Body.PreviewInfo.PreviewFileInfos;
                // For zip-derived items with more than one preview file, only entries whose FileId
                // equals bizId are kept. A single entry is used as it is, and when nothing
                // matches, FirstOrDefault gives null and no page data is set.
                if (bizId > 0 && previewInfoList.Count > 1)
                {
                    previewInfoList = previewInfoList.Where(s => s.FileId is > 0 && s.FileId == bizId).ToList();
                }
                // Only the first preview file is used; its PageCount becomes the total.
                var previewFile = previewInfoList.FirstOrDefault();
                if (previewFile != null)
                {
                    preview.TotalPageCount = previewFile.PageCount;
                    var fileUrls = new List<ImageInfo>();

                    // Page images are numbered from 1 as strings, so three unit URLs get Index
                    // "1", "2", "3". A PageCount of 0 or a null unit list leaves FileUrls empty.
                    if (preview.TotalPageCount > 0)
                    {
                        var data = previewFile.PreviewUnitList?.Select(s => s.FileUrl).ToList();

                        for (int i = 0; i < data?.Count; i++)
                        {
                            fileUrls.Add(new ImageInfo { Index = (i + 1).ToString(), FileUrl = data[i] });
                        }
                    }

                    preview.FileUrls = fileUrls;
                }
                // A successful response counts as data even when no preview file was returned.
                PreviewEmptyDataVisibility = Visibility.Collapsed;
            }
            else
            {
                var msg = "获取预览信息失败!是否备课：" + (isLecture ? "是" : "否") + ",id:" + id + ",描述：" + res.Message;
                ThreadCache.LogInfo.Error(msg);
                // The second log line is written only for failures whose message does not contain
                // the preview keyword.
                if (!res.Success && !res.Message.Contains("预览"))
                {
                    ThreadCache.LogInfo.Error("预览资源失败:" + id + (isLecture ? "备课资源" : "平台资源"));
                }

                // HandleMessage runs on the UI thread because it may show a dialog.
                window.Dispatcher.Invoke(new Action(
                    () =>
                    {
                        HttpClientHelper.HandleMessage(res.Success, res.Message);
                    }));

                // Setting Visible also collapses the main overlay through
                // PreviewEmptyDataVisibility's setter.
                PreviewEmptyDataVisibility = Visibility.Visible;
            }
            // IsMivevo is true only for Mivevo previews not started as downloads. The preview-all
            // tip shows for Mivevo resources that are neither fully previewed nor cached, and the
            // insert-all button needs a cached PPT.
            preview.IsLecture = isLecture;
            preview.IsMivevo = !(isLecture || isDownLoad);
            preview.IsReviewAll = isReviewAll;
            preview.IsExistLocal = isExistLocal;
            preview.IsShowPreviewAllTip = !isLecture && !isReviewAll && !isExistLocal;
            preview.IsShowInsertAllbBtn = preview.IsExistLocal && preview.IsPpt;
            // Every path that reaches this line reports Success, because the initializer overrides
            // the constructor's false, even when the preview request failed. Callers then show the
            // preview with the empty-state notice.
            return new ResultWrapper<PreviewViewDto>(false, "抱歉,处理您的请求时出错。") { Success = true, Body = preview };
        }

        /// <summary>
        /// 下载资源
        /// </summary>
        /// <returns></returns>
        private ResultWrapper DownloadMivevoResources(PreviewViewDto preview)
        {
            // Cache folder is <doc dir>\MivevoResources\<id>; a file already there is opened at
            // once without asking the server.
            var saveDir = AppParameters.GetDocDirectory() + "\\MivevoResources\\" + preview.Id.ToString();
            if (!Directory.Exists(saveDir))
            {
                Directory.CreateDirectory(saveDir);
            }
            var path = saveDir + "\\" + GetFileNameByTitle(PreviewInfo.Title) + "." + preview.Mime;
            WebClient wc = new WebClient();
            if (!File.Exists(path))
            {
                // Not cached: the pay API is asked about this resource. A positive LectureId in
                // the answer allows the download, otherwise the answer carries payment data.
                var payInfoRes = this.GetPayInfo(preview.IsDownLoad, preview.Id, preview.Title);

                if (!payInfoRes.Success || payInfoRes.Body == null)
                {
                    return new ResultWrapper(false, payInfoRes.Message);
                }

                var payInfo = payInfoRes.Body;
                // Owned resource: fetch the download URL, download synchronously, enable the
                // insert-all button and open the file.
                if (payInfo != null && payInfo.LectureId > 0)
                {
                    var res = PayApiHelper.GetDownloadInfo(preview);

                    if (!res.Success)
                    {
                        return new ResultWrapper(false, "未能获取到下载地址");
                    }
                    try
                    {
                        wc.DownloadFile(res.Body.Url, path);
                    }
                    catch (Exception ex)
                    {
                        return new ResultWrapper(false, ex.Message);
                    }
                    // Set on the shared PreviewInfo, which is also what OpenFile reads.
                    PreviewInfo.IsShowInsertAllbBtn = true;
                    OpenFile(path);
                }
                else if (payInfo != null)
                {
                    // Stored on LecturePayResponse before the PayForm is opened with this view
                    // model.
                    LecturePayResponse = payInfo;

                    // Without QR code text the server message, or a generic server-error text, is
                    // returned as a failure.
                    if (string.IsNullOrEmpty(payInfo.QrCodeText))
                    {
                        return
                            new ResultWrapper(false, string.IsNullOrEmpty(payInfo.Message) ? "服务器错误，请联系管理员！" : payInfo.Message);

                    }

                    // The pay dialog is modal on the UI thread, so this worker blocks until it
                    // closes. IsQuestion false marks it as a resource payment rather than a
                    // question payment.
                    window.Dispatcher.Invoke(new Func<ResultWrapper>(() =>
                    {
                        var pay = new PayForm(this);

                        IsQuestion = false;
                        pay.ShowDialog();
                        return new ResultWrapper(true, "抱歉,处理您的请求时出错。");
                    }));
                }
                // After the pay dialog closes this reports success, with no file written.
                // Download_Realization only shows failures, so no message follows.
                return new ResultWrapper(true, "抱歉,处理您的请求时出错。");
            }
            else
            {
                // Cached file: opened directly and reported as a successful download.
                OpenFile(path);
                return new ResultWrapper(true, "下载成功");
            }
        }

        private void OpenFile(string filePath)
        {
            // PPT files go back to the in-pane preview through PreviewMivevoResource, and Word
            // files go to the external editor. Both clear the overlays first; other types do
            // nothing.
            if (PreviewInfo.IsPpt)
            {
                ShowLoadingVisibility = Visibility.Collapsed;
                ShowLoadingPreVisibility = Visibility.Collapsed;
                this.PreviewMivevoResource(PreviewInfo.Id);
            }
            else if (PreviewInfo.IsWord)
            {
                ShowLoadingVisibility = Visibility.Collapsed;
                ShowLoadingPreVisibility = Visibility.Collapsed;
                string result = OpenWord(filePath);
                if (!string.IsNullOrEmpty(result))
                {
                    ThreadCache.WarningMessage(result, window);
                }
            }
        }


        /// <summary>
        /// 判断文件是否存在本地
        /// </summary>
        /// <param name="id">文件ID</param>
        /// <param name="title">文件标题</param>
        /// <param name="mime">Mime</param>
        /// <param name="path">输出的路径</param>
        /// <param name="isLecture">是否备课文件</param>
        private bool IsFileExist(long id, string title, string mime, bool isLecture, out string path)
        {
            // The "paper" mime is looked up as .doc, and a missing .doc falls back to .rtf. For id
            // 7, title "T" and mime "paper" on a lecture, it tries the GetFilePath result for
            // ...\BkResources\7\T.doc and then for ...\T.rtf. On a miss, path is set to an empty
            // string.
            var extension = mime;
            if (extension == ResourceMimeTypeEnum.paper.ToString()) extension = "doc";
            path = GetFilePath(id, title, extension, isLecture);
            if (File.Exists(path))
            {
                return true;
            }
            else
            {
                if (extension == "doc")
                {
                    path = GetFilePath(id, title, "rtf", isLecture);
                    if (File.Exists(path))
                    {
                        return true;
                    }
                }
            }

            path = string.Empty;
            return false;
        }

        /// <summary>
        /// 获取文件存储路径
        /// </summary>
        /// <param name="id"></param>
        /// <param name="title"></param>
        /// <param name="extension"></param>
        /// <param name="isLecture"></param>
        /// <returns></returns>
        private string GetFilePath(long id, string title, string extension, bool isLecture)
        {
            // Builds <doc dir>\BkResources\<id>\<name>.<ext> for lectures or <doc
            // dir>\MivevoResources\<id>\<name>.<ext> otherwise, the same folders the two download
            // methods create.
            var fileName = GetFileNameByTitle(title);
            var saveDir = AppParameters.GetDocDirectory();
            var fullName = fileName + "." + extension;
            string filePath;
            if (isLecture)
            {
                filePath = saveDir + "\\BkResources\\" + id.ToString() + "\\" + fullName;
            }
            else
            {
                filePath = saveDir + "\\MivevoResources\\" + id.ToString() + "\\" + fullName;
            }
            // The path passes through GetLocalPptPath and its result is what callers check on
            // disk.
            filePath = JalleRen.Core.Helpers.FileHelper.GetLocalPptPath(filePath);
            return filePath;
        }

        /// <summary>
        /// 特殊值替换
        /// </summary>
        /// <param name="title"></param>
        /// <returns></returns>
        private string GetFileNameByTitle(string title)
        {
            // Null or empty titles come back unchanged.
            if (string.IsNullOrEmpty(title))
            {
                return title;
            }
            // Each of the nine characters Windows forbids in file names becomes a space, e.g.
            // "a/b:c" becomes "a b c". The download and look-up paths both use it, so they build
            // the same file name.
            return title.Replace("\\", " ")
                .Replace("/", " ")
                .Replace(":", " ")
                .Replace("*", " ")
                .Replace("?", " ")
                .Replace("\"", " ")
                .Replace("<", " ")
                .Replace(">", " ")
                .Replace("|", " ");
        }

        /// <summary>
        /// 获取付款信息
        /// </summary>
        public ResultWrapper<LecturePayResponseDto> GetPayInfo(bool isDownLoad, long resourceId, string title)
        {
            // Sends the current subject's CourseId as subjectId with a single resource entry whose
            // type is null.
            var normalizeSubject = CurrSubject.CourseId;
            return PayApiHelper.GetPayInfo(new
            {
                subjectId = normalizeSubject,
                resources = new List<UpdatePrepareLessonDto>
                {
                    new UpdatePrepareLessonDto
                    {
                        type = null,
                        title = title,
                        id = resourceId
                    }
                }
            });
        }

        /// <summary>
        /// 获取试题付款信息
        /// </summary>
        public ResultWrapper<LecturePayResponseDto> GetQuestionPayInfo(long questionId, string title)
        {
            // Same request shape as GetPayInfo, except that the single entry carries the
            // ZUJUAN_QUESTION type and the question id.
            var normalizeSubject = CurrSubject.CourseId;
            return PayApiHelper.GetPayInfo(new
            {
                subjectId = normalizeSubject,
                resources = new List<UpdatePrepareLessonDto>
                {
                    new UpdatePrepareLessonDto
                    {
                        title = title,
                        id = questionId,
                        type = "ZUJUAN_QUESTION"
                    }
                }
            });
        }
        public void HideAllFilterPanel()
        {
            // Closes the three resource filter popups, the folder picker and the question chapter
            // popup in one Dispatcher call, so it can be called from a worker. The other question
            // popups are closed by HideAllQuestionFilterPanel.
            window.Dispatcher.Invoke(new Action(() =>
            {
                FilterResTypeVisibility = Visibility.Collapsed;
                FilterLevelVisibility = Visibility.Collapsed;
                FilterOrderByVisibility = Visibility.Collapsed;
                ShowFolder = false;
                FilterQuestionChapterIsOpen = false;

            }));
        }

        /// <summary>
        /// 显示题库中心
        /// </summary>
        public void ShowQuestionBankForm()
        {
            // Without a real subject (Id <= 0) nothing opens.
            if (CurrSubject.Id <= 0) return;
            //防止还有恒值的因素，在这重新赋值
            currQuestionDiff = QuestionDiffList[0];
            // Filter selections are reset through backing fields, which skips the setters' refresh
            // into a question form that is only created below. Index 0 is the first entry Init or
            // GetQuestionTypeData put in each list.
            currQuestionType = QuestionTypeList[0];
            orderByQuestion = OrderByQuestionList[0];
            currYear = YearList[0];
            // A new form bound to this view model is built on each call; isRefresh false is read
            // by the form's control.
            window.QuestionForm = new QuestionBankForm(this);
            window.QuestionForm.questionBankUC.isRefresh = false;
            // The question chapter follows the textbook chapter. Its setter refreshes page 1
            // through the QuestionForm that now exists.
            CurrQuestionChapter = CurrMivevoChapter;
            window.Dispatcher.Invoke(new Action(() =>
            {
                ShowLoadingVisibility = Visibility.Visible;
            }));
            // The UI part runs from a pool thread, which sends it straight back to the Dispatcher.
            System.Threading.ThreadPool.QueueUserWorkItem(s => { ShowQuestionBankForm_Implement(); });
        }
        private void ShowQuestionBankForm_Implement()
        {
            // Shows the form through FormTop on the UI thread and swaps the main overlay for the
            // pure loading animation.
            window.Dispatcher.Invoke(new Action(() =>
            {
                QuestionShowText = "加载中......";
                window.FormTop.Show(window.QuestionForm);
                ThreadCache.IsShowQuestionFrom = false;
                ShowLoadingVisibility = Visibility.Collapsed;
                ShowPureLoadingVisibility = Visibility.Visible;
            }));
        }
        /// <summary>
        /// 获取上传进度
        /// </summary>
        /// <returns></returns>
        public bool GetUploadProgress(int resId)
        {
            // Polls the task progress endpoint until Completed reaches 100 and then returns true.
            // A failed or empty response ends polling with a warning and false. Each pass sends
            // the next request immediately, so the calling thread is held until the upload
            // finishes or fails.
            var isSuccess = true;
            var progress = 0;
            while (progress < 100)
            {
                var res = HttpClientHelper.Get<UpLoadProgressDto>($"/ibook/task/progress/{resId}", null, needAuth: true);
                if (!res.Success || res.Body == null)
                {
                    isSuccess = false;
                    ThreadCache.LogInfo.Error($"上传进度检测失败，{res.Body}");
                    ThreadCache.WarningMessage("上传资源失败！");
                    break;
                }

                progress = res.Body.Completed;
            }

            return isSuccess;
        }
        /// <summary>
        /// 获取上传文件资源id
        /// </summary>
        /// <returns></returns>
        public long GetUploadLectureId(int resId)
        {
            // Asks up to 10 times for the lecture id created by an upload task and returns the
            // first positive id. After the tenth failure it logs, warns and returns 0; tries
            // follow one another with no pause.
            var retryTimes = 10;
            while (retryTimes > 0)
            {
                retryTimes--;
                var res = HttpClientHelper.Get<long>($"/ibook/upload/lecture-id/task-{resId}", null, needAuth: true);
                if (!res.Success || !(res.Body > 0))
                {
                    if (retryTimes == 0)
                    {
                        ThreadCache.LogInfo.Error($"获取上传文件的资源Id，{res.Body}");
                        ThreadCache.WarningMessage("文件上传成功，获取上传文件资源Id失败！");
                        return 0;
                    }
                }
                else
                {
                    return res.Body;
                }
            }

            return 0;
        }
        public void RefreshTabVisibility()
        {
            // Both tabs default to hidden. They take the organization's permission flags only when
            // permissions and a current subject exist, the stage is not SECONDARY_VOCATIONAL and
            // the subject Id is not 22.
            bool isResource = false;
            bool isQuestion = false;
            if (ThreadCache.OrganizatioPermission != null && ThreadCache.CurrSubject != null)
            {
                if (ThreadCache.CurrSubject.StageCode != StageCodeEnum.SECONDARY_VOCATIONAL.ToString()&&CurrSubject.Id != 22)
                {
                    isResource = ThreadCache.OrganizatioPermission.IsResource;
                    isQuestion = ThreadCache.OrganizatioPermission.IsQuestion;
                }

            }
            // The Ribbon buttons and the pane's ShowResource and ShowQuestion flags always get the
            // same values.
            ThreadCache.Ribbon1.button2.Visible = isResource;
            ThreadCache.Ribbon1.button4.Visible = isQuestion;
            ShowResource = isResource;
            ShowQuestion = isQuestion;
        }
        #endregion

        #region 题库中心

        /// <summary>
        /// Set true before the question pay dialog and false before a resource pay dialog and at
        /// every download; it raises no change notification.
        /// </summary>
        private bool isQuestion = false;
      
        public bool IsQuestion { get => isQuestion; set => isQuestion = value; }

        /// <summary>
        /// Question chosen for insertion. InsertQuestion passes it on, while InsertQuestionToPPT
        /// reads this field directly.
        /// </summary>
        private long questionId;

        public long QuestionId
        {
            get
            {
                return questionId;
            }
            set
            {
                questionId = value;
            }
        }

        /// <summary>
        /// Open flags of the five question filter popups. ChangeQuestionFilter opens one after
        /// HideAllQuestionFilterPanel has closed them all.
        /// </summary>
        private bool filterQuestionTypeIsOpen = false;
        public bool FilterQuestionTypeIsOpen
        {
            get
            {
                return filterQuestionTypeIsOpen;
            }
            set
            {
                this.filterQuestionTypeIsOpen = value;
                OnPropertyChanged("FilterQuestionTypeIsOpen");
            }
        }

        private bool filterQuestionDiffIsOpen = false;
        public bool FilterQuestionDiffIsOpen
        {
            get
            {
                return filterQuestionDiffIsOpen;
            }
            set
            {
                this.filterQuestionDiffIsOpen = value;
                OnPropertyChanged("FilterQuestionDiffIsOpen");
            }
        }

        private bool filterQuestionChapterIsOpen = false;
        public bool FilterQuestionChapterIsOpen
        {
            get
            {
                return filterQuestionChapterIsOpen;
            }
            set
            {
                this.filterQuestionChapterIsOpen = value;
                OnPropertyChanged("FilterQuestionChapterIsOpen");
            }
        }

        private bool filterYearIsOpen = false;
        public bool FilterYearIsOpen
        {
            get
            {
                return filterYearIsOpen;
            }
            set
            {
                this.filterYearIsOpen = value;
                OnPropertyChanged("FilterYearIsOpen");
            }
        }

        private bool filterQuestionOrderByIsOpen = false;
        public bool FilterQuestionOrderByIsOpen
        {
            get
            {
                return filterQuestionOrderByIsOpen;
            }
            set
            {
                this.filterQuestionOrderByIsOpen = value;
                OnPropertyChanged("FilterQuestionOrderByIsOpen");
            }
        }

        /// <summary>
        /// Success toast. InsertQuestionPPT_ImplementIng sets it false and then true, so an already
        /// open toast raises a fresh change, and a background task closes it about 1.5 s later.
        /// </summary>
        private bool insertQuestionSuccessIsOpen = false;
        public bool InsertQuestionSuccessIsOpen
        {
            get
            {
                return insertQuestionSuccessIsOpen;
            }
            set
            {
                this.insertQuestionSuccessIsOpen = value;
                OnPropertyChanged("InsertQuestionSuccessIsOpen");
            }
        }

        private ObservableCollection<QuestionOrderDto> orderByQuestionList;
        public ObservableCollection<QuestionOrderDto> OrderByQuestionList
        {
            get
            {
                return this.orderByQuestionList == null
                    ? new ObservableCollection<QuestionOrderDto>()
                    : this.orderByQuestionList;
            }
            set
            {
                this.orderByQuestionList = value;
                this.OnPropertyChanged("OrderByQuestionList");
            }
        }

        private QuestionOrderDto orderByQuestion;
        public QuestionOrderDto OrderByQuestion
        {
            get
            {
                return this.orderByQuestion == null ? new QuestionOrderDto() : this.orderByQuestion;
            }
            set
            {
                // A new non-null order closes the popups and reloads page 1 with 5 questions. It
                // reads window.QuestionForm without a null check, unlike the chapter setter.
                if (this.orderByQuestion != value && value != null)
                {
                    this.orderByQuestion = value;
                    HideAllQuestionFilterPanel();
                    window.QuestionForm.questionBankUC.RefreshQuestion(1, 5);
                    this.OnPropertyChanged("OrderByQuestion");
                }
            }
        }

        private ObservableCollection<SimpleDto> yearList;
        public ObservableCollection<SimpleDto> YearList
        {
            get { return this.yearList == null ? new ObservableCollection<SimpleDto>() : this.yearList; }
            set
            {
                this.yearList = value;
                this.OnPropertyChanged("YearList");
            }
        }

        /// <summary>
        /// Selected year option. The getter can return null, since it has no placeholder fallback
        /// like its neighbours.
        /// </summary>
        private SimpleDto currYear;
        public SimpleDto CurrYear
        {
            get
            {
                return this.currYear;
            }
            set
            {
                // A new non-null year closes the popups and reloads page 1 with 5 questions.
                if (this.currYear != value && value != null)
                {
                    this.currYear = value;
                    HideAllQuestionFilterPanel();
                    window.QuestionForm.questionBankUC.RefreshQuestion(1, 5);
                    this.OnPropertyChanged("CurrYear");
                }
            }
        }

        private ChapterDto currQuestionChapter;

        public ChapterDto CurrQuestionChapter
        {
            get
            {
                return this.currQuestionChapter == null
                    ? new ChapterDto()
                    : this.currQuestionChapter;
            }
            set
            {
                // Any non-null value refreshes, even the same chapter again; null is ignored. The
                // null-conditional on QuestionForm lets CurrMivevoChapter's setter assign this
                // before the question bank form exists.
                if (value != null)
                {
                    this.currQuestionChapter = value;
                    HideAllQuestionFilterPanel();
                    window.QuestionForm?.questionBankUC.RefreshQuestion(1, 5);
                    this.OnPropertyChanged("CurrQuestionChapter");
                }
            }
        }

        private ObservableCollection<DiffDto> questionDiffList;
        public ObservableCollection<DiffDto> QuestionDiffList
        {
            get { return this.questionDiffList == null ? new ObservableCollection<DiffDto>() : this.questionDiffList; }
            set
            {
                this.questionDiffList = value;
                this.OnPropertyChanged("QuestionDiffList");
            }
        }

        private DiffDto currQuestionDiff;
        public DiffDto CurrQuestionDiff
        {
            get
            {
                return this.currQuestionDiff == null
                    ? new DiffDto()
                    : this.currQuestionDiff;
            }
            set
            {
                // A new non-null difficulty closes the popups and reloads page 1 with 5 questions.
                if (this.currQuestionDiff != value && value != null)
                {
                    this.currQuestionDiff = value;
                    HideAllQuestionFilterPanel();
                    window.QuestionForm.questionBankUC.RefreshQuestion(1, 5);
                    this.OnPropertyChanged("CurrQuestionDiff");
                }
            }
        }

        /// <summary>
        /// Maps course ids to their allowed question type ids. InitQuestionType fills it and
        /// GetQuestionTypeData filters server types through it.
        /// </summary>
        private Dictionary<int, List<string>> CourseQuestionType;

        private ObservableCollection<QuestionTypeDto> questionTypeList;
        public ObservableCollection<QuestionTypeDto> QuestionTypeList
        {
            get { return this.questionTypeList == null ? new ObservableCollection<QuestionTypeDto>() : this.questionTypeList; }
            set
            {
                this.questionTypeList = value;
                this.OnPropertyChanged("QuestionTypeList");
            }
        }

        private QuestionTypeDto currQuestionType;
        public QuestionTypeDto CurrQuestionType
        {
            get
            {
                return this.currQuestionType == null
                    ? new QuestionTypeDto()
                    : this.currQuestionType;
            }
            set
            {
                // A new non-null question type closes the popups and reloads page 1 with 5
                // questions.
                if (this.currQuestionType != value && value != null)
                {
                    this.currQuestionType = value;
                    HideAllQuestionFilterPanel();
                    window.QuestionForm.questionBankUC.RefreshQuestion(1, 5);
                    this.OnPropertyChanged("CurrQuestionType");
                }
            }
        }

        private DeletgateCommand<string> changeQuestionFilterCommand;
        public ICommand ChangeQuestionFilterCommand
        {
            get
            {
                if (this.changeQuestionFilterCommand == null)
                {
                    // The can-execute callback returns true, so the command is always enabled.
                    this.changeQuestionFilterCommand = new DeletgateCommand<string>(this.ChangeQuestionFilter, this.CanChangeQuestionFilter);
                }
                return this.changeQuestionFilterCommand;
            }
        }

        /// <summary>
        /// 改变筛选选择
        /// </summary>
        /// <param name="index"></param>
        public void ChangeQuestionFilter(string index)
        {
            // Closes every question popup, then opens the one for the index: 1 type, 2 difficulty,
            // 3 chapter, 4 year, 5 order; other values leave all closed. Since all were just
            // closed, each IsOpen check passes, so a click opens rather than toggles.
            HideAllQuestionFilterPanel();
            switch (index)
            {
                case "1":
                    if (!FilterQuestionTypeIsOpen)
                    {
                        FilterQuestionTypeIsOpen = true;
                    }
                    break;
                case "2":
                    if (!FilterQuestionDiffIsOpen)
                    {
                        FilterQuestionDiffIsOpen = true;
                    }
                    break;
                case "3":
                    if (!FilterQuestionChapterIsOpen)
                    {
                        FilterQuestionChapterIsOpen = true;
                        // Opening the chapter popup resets TempMivevoVersion to the current
                        // version. Its setter reloads the temp textbooks and reselects the current
                        // textbook, which reloads the chapter tree.
                        this.TempMivevoVersion = this.CurrMivevoVersion;
                    }
                    break;
                case "4":
                    if (!FilterYearIsOpen)
                    {
                        FilterYearIsOpen = true;
                    }
                    break;
                case "5":
                    if (!FilterQuestionOrderByIsOpen)
                    {
                        FilterQuestionOrderByIsOpen = true;
                    }
                    break;
                default:
                    break;
            }
        }

        private bool CanChangeQuestionFilter(string index)
        {
            return true;
        }

        private ObservableCollection<QuestionDto> questionList;
        public ObservableCollection<QuestionDto> QuestionList
        {
            get { return this.questionList == null ? new ObservableCollection<QuestionDto>() : this.questionList; }
            set
            {
                this.questionList = value;
                this.OnPropertyChanged("QuestionList");
            }
        }

        private DeletgateCommand insertQuestionCommand;
        public ICommand InsertQuestionCommand
        {
            get
            {
                if (this.insertQuestionCommand == null)
                {
                    this.insertQuestionCommand = new DeletgateCommand(this.InsertQuestion, this.CanInsertQuestion);
                }
                return this.insertQuestionCommand;
            }
        }

        public void InsertQuestion()
        {
            // Updates the loading text and then runs the insert on a Task with the current
            // QuestionId.
            QuestionShowText = "正在插入......";
            showPureLoadingVisibility = Visibility.Visible;
            Task.Run(() => { InsertQuestion_Implement(QuestionId); });
        }

        /// <summary>
        /// Runs off the UI thread. It asks the pay API about the question, inserts it when
        /// LectureId is positive (already bought), and otherwise opens the pay dialog in question
        /// mode.
        /// </summary>
        public void InsertQuestion_Implement(long questionId)
        {
            ThreadCache.LogInfo.Info("正在插入......");
            // Pay name is the question chapter's name plus a fixed suffix.
            var name = CurrQuestionChapter.Name + "-试题";
            var payInfoRes = GetQuestionPayInfo(questionId, name);
            // A failed pay request hides the question loading form and warns.
            if (!payInfoRes.Success)
            {
                HideQuestionLoading();
                ThreadCache.LogInfo.Info($"支付失败！{payInfoRes}");
                ThreadCache.WarningMessage("支付失败，请重新尝试！",window);
            }
            else if (payInfoRes != null)
            {
                //如果已经购买了
                if (payInfoRes.Body.LectureId > 0)
                {
                    InsertQuestionToPPT();
                }
                else//返回付款二维码
                {
                    LecturePayResponse = payInfoRes.Body;
                    // BeginInvoke does not wait, so this worker returns while the pay dialog is
                    // still open.
                    window.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        IsQuestion = true;
                        PayForm pay = new PayForm(this);
                        window.FormTop.ShowDialog(pay);
                    }));
                }
            }
            else if (!string.IsNullOrEmpty(payInfoRes.Message))
            {
                HideQuestionLoading();
                ThreadCache.WarningMessage(payInfoRes.Message, window);
            }
            else
            {
                HideQuestionLoading();
                ThreadCache.WarningMessage("支付失败，请重新尝试！", window);
            }
        }

        /// <summary>
        /// Backing field of the pure loading animation used by the question bank and the folder
        /// list.
        /// </summary>
        private Visibility showPureLoadingVisibility = Visibility.Collapsed;
        /// <summary>
        /// 获取或设置是否显示纯加载动画
        /// </summary>
        public Visibility ShowPureLoadingVisibility
        {
            get
            {
                return this.showPureLoadingVisibility;
            }
            set
            {
                this.showPureLoadingVisibility = value;
                this.OnPropertyChanged("ShowPureLoadingVisibility");
            }
        }

        private bool CanInsertQuestion()
        {
            return true;
        }


        /// <summary>
        /// Downloads the question's stem, answer and explanation images into &lt;doc
        /// dir&gt;\QuestionImg and queues their insertion. A failed request, a response with
        /// ShowImg false, or any exception hides the loading form and shows the same busy warning.
        /// </summary>
        public void InsertQuestionToPPT()
        {
            var courseId = CurrMivevoText.CourseId;
            try
            {
                ThreadCache.LogInfo.Info("获取试题图片");
                // Requests the STEM, ANSWER and EXPLAIN images at size 1000, without zoomed-out
                // variants.
                var param = new { id = questionId, size = 1000, imageTypes = "STEM,ANSWER,EXPLAIN", includeZoomOutImages = false, isSimple = false };
                var url = "/gw/question/api/training/question/image";
                var questionImageDto = HttpClientHelper.Get<QuestionImageDto>(url, param, needAuth: true);
                string message = string.Empty;
                if (questionImageDto == null || !questionImageDto.Success)
                {
                    if (questionImageDto != null && !string.IsNullOrEmpty(questionImageDto.Message))
                    {
                        message = questionImageDto.Message;
                    }
                    HideQuestionLoading();
                    ThreadCache.LogInfo.Error("获取试题信息失败!" + message);
                    ThreadCache.WarningMessage("排队的人太多，把ppt助手挤爆啦，请您稍后再试!", window);
                    return;
                }

                var imgUrls = questionImageDto.Body;
                List<string> imagePaths = new();
                if (imgUrls != null)
                {
                    var questionImageInfo = imgUrls;
                    if (questionImageInfo != null)
                    {
                        // The shared image folder is created on first use; file names come from
                        // the image URLs.
                        string dir = AppParameters.GetDocDirectory() + $"\\QuestionImg";
                        if (!Directory.Exists(dir))
                        {
                            Directory.CreateDirectory(dir);
                        }
                        var wc1 = new WebClient();
                        // Images are added in stem, answer, explanation order, which is the order
                        // they are stacked on the slides.
                        if (questionImageInfo.ShowImg)
                        {
                            AddImagePath(imagePaths, questionImageInfo.StemHtml, dir, wc1);
                            AddImagePath(imagePaths, questionImageInfo.AnswerHtml, dir, wc1);
                            AddImagePath(imagePaths, questionImageInfo.ExplanationHtml, dir, wc1);
                        }
                        else
                        {
                            HideQuestionLoading();
                            ThreadCache.LogInfo.Error("获取试题信息失败!未能查询到相关试题图片。Url=" + url);
                            ThreadCache.WarningMessage("排队的人太多，把ppt助手挤爆啦，请您稍后再试!", window);
                            return;
                        }
                    }
                }

                ThreadCache.LogInfo.Info("获取试题图片成功");
                // Insertion is queued to the pool; that worker does its PowerPoint calls inside a
                // Dispatcher call.
                System.Threading.ThreadPool.QueueUserWorkItem(s => { InsertQuestionPPT_ImplementIng(imagePaths); });

            }
            catch (Exception ex)
            {
                HideQuestionLoading();
                ThreadCache.LogInfo.Error("获取试题图片出错！" + ex.Message);
                ThreadCache.WarningMessage("排队的人太多，把ppt助手挤爆啦，请您稍后再试!", window);
            }
        }
        private static void AddImagePath(List<string> imagePaths, string imagePath, string path, WebClient wc)
        {
            // The local name is the URL's last path segment before the query string, added to the
            // folder with the URL's own slash. ".../img/a1.png?x=1" with folder D gives
            // "D/a1.png". The URL must contain "?" after its last "/".
            string dstPath = path + imagePath.Substring(0, imagePath.IndexOf("?")).Substring(imagePath.LastIndexOf("/"));

            // Synchronous download with the shared WebClient, overwriting any file of the same
            // name.
            wc.DownloadFile(imagePath, dstPath);
            imagePaths.Add(dstPath);
        }

        #endregion
        #region  选择版本时修改章节
        /// <summary>
        /// Versions for the current course, loaded by InitVersionData; the setter is private.
        /// </summary>
        private ObservableCollection<MivevoVersionDto> allVersions;

        /// <summary>
        /// 获取或设置所有教材版本
        /// </summary>
        public ObservableCollection<MivevoVersionDto> AllVersions
        {
            get => allVersions ?? new ObservableCollection<MivevoVersionDto>();
            private set
            {
                allVersions = value;
                OnPropertyChanged("AllVersions");
            }
        }

        /// <summary>
        /// Root chapters of the current textbook as built by GetChapterNode; GetChapterFullStr
        /// walks them from here.
        /// </summary>
        private ObservableCollection<ChapterDto> allChapters;

        /// <summary>
        /// 获取或设置教材目录
        /// </summary>
        public ObservableCollection<ChapterDto> AllChapters
        {
            get
            {
                return this.allChapters == null
                    ? new ObservableCollection<ChapterDto>()
                    : this.allChapters;
            }
            set
            {
                this.allChapters = value;
                this.OnPropertyChanged("AllChapters");
            }
        }

        private ChapterDto tempMivevoChapter;

        /// <summary>
        /// 获取或设置临时选中章节
        /// </summary>
        public ChapterDto TempMivevoChapter
        {
            get => tempMivevoChapter;
            set
            {
                tempMivevoChapter = value;
                this.OnPropertyChanged("TempMivevoChapter");
            }
        }

        /// <summary>
        /// Backing field of CurrMivevoText; the getter substitutes a new empty textbook while it is
        /// null.
        /// </summary>
        private MivevoTextbookDto currMivevoText;

        /// <summary>
        /// 获取或设置文字版本教材
        /// </summary>
        public MivevoTextbookDto CurrMivevoText
        {
            get
            {
                return this.currMivevoText ?? new MivevoTextbookDto();
            }
            set
            {
                // Only a textbook with a different Id replaces the current one, and no change
                // notification is raised for it.
                if (this.currMivevoText?.Id != value.Id)
                {
                    this.currMivevoText = value;
                    // Pushed into TempMivevoText when that differs, and that setter loads the
                    // chapter tree. The push-back from that setter compares ids again and finds
                    // them equal, so the pair does not loop.
                    if (this.currMivevoText.Id != this.TempMivevoText.Id)
                    {
                        this.TempMivevoText = value;
                    }
                }
            }
        }

        private int currMivevoVersionId;

        public int CurrMivevoVersionId
        {
            get => currMivevoVersionId;
            set
            {
                currMivevoVersionId = value;
                // Resolves the id against AllVersions and assigns the match to CurrMivevoVersion.
                this.CurrMivevoVersion = this.AllVersions.FirstOrDefault(s => s.Id == currMivevoVersionId);
            }
        }

        private MivevoVersionDto currMivevoVersion;

        /// <summary>
        /// 获取或设置教材版本
        /// </summary>
        public MivevoVersionDto CurrMivevoVersion
        {
            get
            {
                return this.currMivevoVersion ?? new MivevoVersionDto();
            }
            set
            {
                // A version with a different Id also becomes TempMivevoVersion, which reloads the
                // temp textbook list; CurrMivevoVersion itself raises no notification.
                if (this.CurrMivevoVersion?.Id != value.Id)
                {
                    this.currMivevoVersion = value;
                    this.TempMivevoVersion = value;
                }
            }
        }
        private string currMivevoTextVersionStr;

        /// <summary>
        /// 显示的版本与教材
        /// </summary>
        public string CurrMivevoTextVersionStr
        {
            get => currMivevoTextVersionStr;
            set
            {
                // Notifies only on a change; an unchanged value collapses the main overlay
                // instead.
                if (currMivevoTextVersionStr != value)
                {
                    currMivevoTextVersionStr = value;
                    OnPropertyChanged("CurrMivevoTextVersionStr");
                }
                else
                {
                    ShowLoadingVisibility = Visibility.Collapsed;
                }
            }
        }

        private ChapterDto currMivevoChapter;

        /// <summary>
        /// 获取或设置选中章节
        /// </summary>
        public ChapterDto CurrMivevoChapter
        {
            get
            {
                return this.currMivevoChapter == null
                    ? new ChapterDto()
                    : this.currMivevoChapter;
            }

            set
            {
                // The notification below is raised even when the Id is unchanged; only a new Id
                // runs the reload steps.
                if (this.currMivevoChapter?.Id != value.Id)
                {
                    this.currMivevoChapter = value;
                    // Caption is version name + textbook volume + ">" + chapter breadcrumb;
                    // version "V", volume "1" and breadcrumb "Unit>Lesson" give "V1>Unit>Lesson".
                    CurrMivevoVersionTextbookChapterStr = this.CurrMivevoVersion.Name + this.CurrMivevoText.Volume + ">" + GetChapterFullStr(this.CurrMivevoChapter);
                    // Synchronous reload of page 1 of the resources for the new chapter.
                    this.GetMivevoResourceData();
                    // Mirrors the chapter into the question filter, which refreshes the question
                    // form when it exists.
                    this.CurrQuestionChapter = value;
                    // Default isCourse false posts the update-catalog endpoint with the new
                    // chapter id.
                    UpdateUserTextbook();
                }

                this.OnPropertyChanged("CurrMivevoChapter");
            }
        }

        /// <summary>
        /// Backing field of the caption shown for the current version, textbook and chapter.
        /// </summary>
        private string currMivevoVersionTextbookChapterStr;
        /// <summary>
        /// 当前版本教材章节字符串
        /// </summary>
        public string CurrMivevoVersionTextbookChapterStr
        {
            get => currMivevoVersionTextbookChapterStr;
            set
            {
                currMivevoVersionTextbookChapterStr = value;
                this.OnPropertyChanged("CurrMivevoVersionTextbookChapterStr");
            }
        }

        private string tempMivevoVersionTextbookStr;

        /// <summary>
        /// 显示的版本与教材
        /// </summary>
        public string TempMivevoVersionTextbookStr
        {
            get => tempMivevoVersionTextbookStr;
            set
            {
                tempMivevoVersionTextbookStr = value;
                this.OnPropertyChanged("TempMivevoVersionTextbookStr");
            }
        }

        /// <summary>
        /// 获取或设置临时选中章节id
        /// </summary>
        public int TempMivevoChapterId { get; set; }

        private MivevoTextbookDto tempMivevoText;

        /// <summary>
        /// 获取或设置临时点击选中文字版本教材
        /// </summary>
        public MivevoTextbookDto TempMivevoText
        {
            get
            {
                return this.tempMivevoText == null
                    ? new MivevoTextbookDto()
                    : this.tempMivevoText;
            }
            set
            {
                // Every non-null assignment reloads the chapter tree for this textbook and asks
                // GetChapterData to keep CurrMivevoChapter's id if the new tree has it.
                if (value != null)
                {
                    this.tempMivevoText = value;
                    // The temp caption uses the temp version's name, so TempMivevoVersion must
                    // be set before this.
                    this.TempMivevoVersionTextbookStr = this.TempMivevoVersion.Name + this.tempMivevoText.Volume;
                    // Mirrors the temp textbook into the current one when the ids differ.
                    if (this.tempMivevoText.Id != this.CurrMivevoText.Id)
                    {
                        this.CurrMivevoText = this.tempMivevoText;
                    }
                    // GetChapterData ends by assigning CurrMivevoChapter; a new Id there reloads
                    // resources and posts the catalog update.
                    this.GetChapterData(this.tempMivevoText.Id, this.tempMivevoText.CourseId, this.CurrMivevoChapter.Id);
                    this.OnPropertyChanged("TempMivevoText");
                }
            }
        }

        private MivevoVersionDto tempMivevoVersion;

        /// <summary>
        /// 获取或设置临时选中教材版本
        /// </summary>
        public MivevoVersionDto TempMivevoVersion
        {
            get => tempMivevoVersion;
            set
            {
                // Null is ignored; that covers CurrMivevoVersion not being found in AllVersions by
                // ChangeMIVEVOChapterVisibility.
                if (value == null) return;
                this.tempMivevoVersion = value;
                // Loads AllTempTexts before the textbook is reselected below, since the
                // reselection searches that list.
                this.GetTempTextbookList();
                //重新选入教材
                if (this.CurrMivevoText?.Id > 0)
                {
                    // When the textbook is not in the new list, FirstOrDefault gives null and the
                    // TempMivevoText setter ignores it.
                    this.TempMivevoText = this.AllTempTexts.FirstOrDefault(s => s.Id == this.CurrMivevoText.Id);

                }
                this.OnPropertyChanged("TempMivevoVersion");
            }
        }

        /// <summary>
        /// Textbooks of the current version, loaded by InitVersionData.
        /// </summary>
        private ObservableCollection<MivevoTextbookDto> allTexts;
        public ObservableCollection<MivevoTextbookDto> AllTexts
        {
            get
            {
                return this.allTexts == null
                    ? new ObservableCollection<MivevoTextbookDto>()
                    : this.allTexts;
            }
            set
            {
                this.allTexts = value;
                this.OnPropertyChanged("AllTexts");
            }
        }

        /// <summary>
        /// Textbooks of TempMivevoVersion shown in the picker; kept apart from AllTexts, which
        /// holds the current version's textbooks.
        /// </summary>
        private ObservableCollection<MivevoTextbookDto> allTempTexts;
        public ObservableCollection<MivevoTextbookDto> AllTempTexts
        {
            get
            {
                return this.allTempTexts == null
                    ? new ObservableCollection<MivevoTextbookDto>()
                    : this.allTempTexts;
            }
            set
            {
                this.allTempTexts = value;
                this.OnPropertyChanged("AllTempTexts");
            }
        }

        private bool showTextVersionPop = false;
        public bool ShowTextVersionPop
        {
            get => showTextVersionPop;
            set
            {
                showTextVersionPop = value;
                this.OnPropertyChanged("ShowTextVersionPop");
            }
        }

        private DeletgateCommand changeTextVersionPopCommand;
        public ICommand ChangeTextVersionPopCommand
        {
            get => changeTextVersionPopCommand ?? (changeTextVersionPopCommand = new DeletgateCommand(this.ChangeTextVersionPop));
        }

        /// <summary>
        /// Toggles the text/version popup; ShowChangeMIVEVOChapter also closes it when the chapter
        /// picker opens.
        /// </summary>
        private void ChangeTextVersionPop()
        {
            ShowTextVersionPop = !ShowTextVersionPop;
        }

        /// <summary>
        /// 初始化版本数据
        /// </summary>
        /// <param name="courseId">学科id</param>
        private void InitVersionData(int courseId)
        {
            // Loads the course's versions first, so the textbook record below can be matched
            // against them.
            var versionList = this.GetTextBookData<MivevoVersionDto>(new { type = "VERSION", courseId });
            this.AllVersions = new ObservableCollection<MivevoVersionDto>(versionList);
            // Empty when the user has no records or the request failed, in which case the textbook
            // and chapter stay as they were.
            var userTextBooks = GetUserTextbook(courseId);
            if (userTextBooks.Any())
            {
                // Prefers the first record whose Type is SYNC_TEACHING, compared
                // case-insensitively, whose textbook is null or whose version is in AllVersions;
                // otherwise it takes the first record.
                var teachMaterial = userTextBooks.FirstOrDefault(s => s.Type.ToUpper().Equals("SYNC_TEACHING") && (s.Textbook == null || AllVersions.Any(o => o.Id == s.Textbook.VersionId))) ??
                                    userTextBooks.FirstOrDefault();
                var curTextBook = teachMaterial;
                // The version id comes from the embedded textbook when it is positive. When the
                // textbook is null or its VersionId is not positive, a textbook look-up by
                // TextbookId supplies it.
                var versionTextBookId = curTextBook.Textbook?.VersionId > 0 ? curTextBook.Textbook.VersionId : GetVersionTextbook(curTextBook.TextbookId).VersionId;
                // A non-positive version id skips selection entirely, leaving textbook and chapter
                // unchanged.
                if (versionTextBookId > 0)
                {
                    if (this.AllVersions.Any())
                    {
                        var ver = this.AllVersions.FirstOrDefault(s => s.Id == versionTextBookId);
                        // Falls back to the first version when the record's version is not in the
                        // list.
                        this.CurrMivevoVersion = ver ?? this.AllVersions.FirstOrDefault();
                    }
                    else
                    {
                        // Placeholder version with Id 0 when the course has no versions.
                        this.CurrMivevoVersion = new MivevoVersionDto { Id = 0, Name = "暂无数据" };
                    }

                    // Textbooks are loaded for the record's version id, even when the first
                    // version was used as fallback above.
                    this.AllTexts = new ObservableCollection<MivevoTextbookDto>(GetTextBookData<MivevoTextbookDto>(new { category = "TEXTBOOK", versionId = versionTextBookId }));
                    this.AllTexts = new ObservableCollection<MivevoTextbookDto>(this.AllTexts);
                    if (this.AllTexts.Any())
                    {
                        var text = this.AllTexts.FirstOrDefault(s => s.Id == curTextBook.TextbookId);
                        // Falls back to the first textbook when the record's textbook is not in
                        // the list.
                        this.CurrMivevoText = text ?? this.AllTexts.FirstOrDefault();
                    }
                    else
                    {
                        this.CurrMivevoText = new MivevoTextbookDto { Id = 0, Name = "暂无数据" };
                    }
                    // A null CatalogId becomes 0, so GetDefaultChapter falls back to the first
                    // leaf chapter.
                    this.GetChapterData(this.CurrMivevoText.Id, this.CurrMivevoText.CourseId, curTextBook.CatalogId.GetValueOrDefault());

                }
            }
        }

        /// <summary>
        /// 获取获取版本或者教材的数据
        /// </summary>
        /// <typeparam name="T">获取版本或者教材的数据</typeparam>
        /// <param name="parm">查询条件</param>
        /// <returns>返回类型数组</returns>
        private List<T> GetTextBookData<T>(object parm)
        {
            // One endpoint serves both versions and textbooks. The query (type VERSION with
            // courseId, or category TEXTBOOK with versionId) decides the items, which are
            // deserialized as T.
            var res = HttpClientHelper.Get<List<T>>("/ibook/api/prepareLessons/textbook-selected-condition",
                               parm,
                               needAuth: true);

            // Failure warns and returns an empty list, so callers never get null from this method.
            if (!res.Success || res.Body == null)
            {
                ThreadCache.WarningMessage("获取教材版本信息失败！", this.window);
                ThreadCache.LogInfo.Warn("获取教材版本信息失败:" + res.Message);
                return new List<T>();
            }
            return res.Body;
        }

        /// <summary>
        /// 获取用户使用的教材
        /// </summary>
        /// <param name="courseId">课程Id</param>
        /// <returns>用户使用的教材</returns>
        private List<UserTextBookDto> GetUserTextbook(int courseId)
        {
            // Requests the user's SYNC_TEACHING_EEP textbook records for the course, including
            // defaults; ThreadCache.CurrUser.Id is converted to long.
            var res = HttpClientHelper.Get<List<UserTextBookDto>>("/ibook/api/user-textbook/my/list",
                new
                {
                    userId = Convert.ToInt64(ThreadCache.CurrUser.Id),
                    courseId = courseId,
                    category = "SYNC_TEACHING_EEP",
                    hasDefault = true
                },
                needAuth: true);
            // A successful call returns Body as the server sent it; a failure warns and returns an
            // empty list.
            if (res.Success)
                return res.Body;
            else
            {
                ThreadCache.WarningMessage("获取当前用户使用教材版本失败！", this.window);
                ThreadCache.LogInfo.Warn("获取当前用户使用教材版本失败:" + res.Message);
                return new List<UserTextBookDto>();
            }
        }

        /// <summary>
        /// 获取教材版本信息
        /// </summary>
        /// <param name="textbookId">教材Id</param>
        private VersionTextbookDto GetVersionTextbook(int textbookId)
        {
            var res = HttpClientHelper.Get<VersionTextbookDto>($"/ibook/open/textbook/{textbookId}",
                null,
                needAuth: true);
            // Failure warns and returns an empty VersionTextbookDto, whose VersionId then has the
            // type's default value.
            if (res.Success)
                return res.Body;
            else
            {
                ThreadCache.WarningMessage("获取当前使用教材版本信息失败！", this.window);
                ThreadCache.LogInfo.Warn("获取当前使用教材版本信息失败:" + res.Message);
                return new VersionTextbookDto();
            }
        }
        /// <summary>
        /// 获取章节数据
        /// </summary>
        private void GetChapterData(int textbookId, int courseId, int defaultChapterId = 0)
        {
            // Requests the textbook's flat chapter list, including organization chapters, by
            // textbook and course id.
            var res = HttpClientHelper.Get<List<ChapterDto>>("/ibook/api/prepareLessons/chapter-tree",
                new
                {
                    textbookId = textbookId,
                    courseId = courseId,
                    isAddOrg = true
                },
                needAuth: true);
            // Failure warns and hides the overlay but still continues with an empty tree, which
            // ends in a placeholder chapter with Id 0.
            if (!res.Success || res.Body == null)
            {
                ShowLoadingVisibility = Visibility.Collapsed;
                ThreadCache.WarningMessage("获取章节信息失败！", this.window);
                ThreadCache.LogInfo.Warn("获取章节信息失败！" + res.Message);
            }
            // Turns the flat list into a tree with CataLogPath set on every node.
            var allChapter = this.GetChapterNode(res.Body ?? new List<ChapterDto>());
            // Selection marks use the chapter that was current before this load, so its id carries
            // over when the new textbook contains it.
            this.SetCurrChapter(allChapter);

            // AllChapters must be assigned before CurrMivevoChapter. The chapter setter builds
            // its caption by walking AllChapters.
            this.AllChapters = new ObservableCollection<ChapterDto>(allChapter);
            ChapterDto currChapter;
            // Placeholder chapter with Id 0 when the textbook has no chapters.
            if (!this.AllChapters.Any())
            {
                currChapter = new ChapterDto();
                currChapter.Id = 0;
                currChapter.Name = "暂无数据";
            }
            else
                currChapter = GetDefaultChapter(this.AllChapters.ToList(), defaultChapterId);
            // Runs CurrMivevoChapter's setter; only a chapter with a different Id reloads
            // resources and posts the catalog update.
            this.CurrMivevoChapter = currChapter;

        }

        /// <summary>
        /// 像树形显示赋值
        /// </summary>
        /// <param name="allChapter">所有文件夹目录</param>
        private void SetCurrChapter(List<ChapterDto> allChapter)
        {
            foreach (var chapter in allChapter)
            {
                // A top-level chapter is expanded only when it or one of its descendants has
                // CurrMivevoChapter's id.
                chapter.IsExpanded = this.SetSelect(chapter, this.CurrMivevoChapter.Id);
            }
        }

        /// <summary>
        /// 更新用户教材
        /// </summary>
        /// <param name="isCourse">是否课程更新 默认章节更新</param>
        private void UpdateUserTextbook(bool isCourse = false)
        {
            // Sends the current user, course, textbook and chapter ids with a JSON PUT.
            var param = new
            {
                userId = Convert.ToInt64(ThreadCache.CurrUser.Id),
                courseId = this.CurrSubject.CourseId,
                category = "SYNC_TEACHING",
                textbookId = this.CurrMivevoText.Id,
                catalogId = this.CurrMivevoChapter.Id
            };
            var url = "/ibook/api/user-textbook/update-catalog";
            // isCourse selects the last-used endpoint; otherwise the catalog endpoint stores the
            // chapter position.
            if (isCourse)
            {
                url = "/ibook/api/user-textbook/update-last-used";
            }
            var res = HttpClientHelper.Put<object>(url, param, RestSharp.DataFormat.Json, true, true);
            // Failure or an empty body only logs a warning; nothing is retried.
            if (!res.Success || res.Body == null)
            {
                ThreadCache.LogInfo.Warn("更新用户教材记录!" + res.Message);
            }
        }

        /// <summary>
        /// 获取章节名字全称
        /// </summary>
        /// <param name="chapter">当前章节</param>
        /// <returns>章节名字全称</returns>
        private string GetChapterFullStr(ChapterDto chapter)
        {
            // Without a CataLogPath the plain chapter name is returned.
            if (chapter.CataLogPath == null)
            {
                return chapter.Name;
            }
            // Turns the path into a breadcrumb by following its ids down from AllChapters' roots.
            // Path "1/3/" with chapter 1 named "A" and its child 3 named "B" gives "A>B".
            var indexList = chapter.CataLogPath.TrimEnd('/').Split('/');
            var currChapterList = this.AllChapters.ToList();
            var resultStr = "";
            foreach (var item in indexList)
            {
                // An id not found at the current level is skipped and the search stays at that
                // level for the next id.
                var currItem = currChapterList.FirstOrDefault(s => s.Id.ToString().Equals(item));
                if (currItem != null)
                {
                    currChapterList = currItem.Children;
                    resultStr += currItem.Name + ">";
                }
            }

            return resultStr.TrimEnd('>');
        }
        #endregion
        #region 切换备课栏目命令
        private DeletgateCommand<string> setSelectedIndexCommand;
        public ICommand SetSelectedIndexCommand
        {
            get
            {
                if (this.setSelectedIndexCommand == null)
                {
                    this.setSelectedIndexCommand = new DeletgateCommand<string>(this.SetSelectedIndex);
                }

                return this.setSelectedIndexCommand;
            }
        }

        /// <summary>
        /// 切换模式
        /// </summary>
        public void SetSelectedIndex(string selectedIndex)
        {
            // No-op without a real subject, or when the argument does not parse as an integer.
            if (CurrSubject.Id <= 0) return;
            int defaultSelectIndex;
            if (int.TryParse(selectedIndex, out defaultSelectIndex))
            {
                // The MY_BK tab value only saves the current lecture through PreservationHelper;
                // it does not switch tabs here.
                if (defaultSelectIndex == (int)SelectedTabFolderEnum.MY_BK)
                {
                    PreservationHelper.PreservationHelperInst.SaveLecture();
                }
                else
                {
                    // Both teaching-progress tabs reload versions, textbooks and chapters for the
                    // current course first.
                    if (defaultSelectIndex == (int)SelectedTabFolderEnum.BY_TEACHING_PROGRESS_SYNC_BK
                            || defaultSelectIndex == (int)SelectedTabFolderEnum.BY_TEACHING_PROGRESS_QUESTION_BANK)
                    {
                        this.InitVersionData(this.CurrSubject.CourseId);
                    }
                    // The question bank tab is kept out of HistorySelectedIndex, so the remembered
                    // tab stays the last non-question tab.
                    if (defaultSelectIndex != (int)SelectedTabFolderEnum.BY_TEACHING_PROGRESS_QUESTION_BANK)
                    {
                        HistorySelectedIndex = defaultSelectIndex;
                    }
                    HideAllFilterPanel();
                    // Switches the WPF tab control directly, then closes the chapter picker and
                    // the PPT preview panel.
                    window.tabControl.SelectedIndex = defaultSelectIndex;
                    ChangeMIVEVOChapterVisibility = Visibility.Collapsed;
                    PPTPreviewPanelVisibility = Visibility.Collapsed;
                    if (defaultSelectIndex == (int)SelectedTabFolderEnum.BY_TEACHING_PROGRESS_QUESTION_BANK)
                    {
                        this.ShowQuestionBankForm();
                    }

                }

            }
        }

        private DeletgateCommand changeCourseCommand;
        public ICommand ChangeCourseCommand
        {
            get
            {
                if (this.changeCourseCommand == null)
                {
                    this.changeCourseCommand = new DeletgateCommand(this.ChangeCourse);
                }

                return this.changeCourseCommand;
            }
        }

        private void ChangeCourse()
        {
            // Flips the course picker open or closed.
            ShowCourse = !ShowCourse;
        }

        private DeletgateCommand<string> changeFilterCommand;
        public ICommand ChangeFilterCommand
        {
            get
            {
                if (this.changeFilterCommand == null)
                {
                    this.changeFilterCommand = new DeletgateCommand<string>(this.ChangeFilter);
                }

                return this.changeFilterCommand;
            }
        }

        /// <summary>
        /// 改变筛选选择
        /// </summary>
        /// <param name="index"></param>
        public void ChangeFilter(string index)
        {
            // Toggles one resource filter popup: 1 type, 2 level, 3 order; other values do
            // nothing. Opening first closes the other popups through HideAllFilterPanel, while
            // closing only touches the chosen popup.
            switch (index)
            {
                case "1":
                    if (this.FilterResTypeVisibility == Visibility.Collapsed)
                    {
                        HideAllFilterPanel();
                        this.FilterResTypeVisibility = Visibility.Visible;
                    }
                    else
                    {
                        this.FilterResTypeVisibility = Visibility.Collapsed;
                    }
                    break;
                case "2":
                    if (this.FilterLevelVisibility == Visibility.Collapsed)
                    {
                        HideAllFilterPanel();
                        this.FilterLevelVisibility = Visibility.Visible;
                    }
                    else
                    {
                        this.FilterLevelVisibility = Visibility.Collapsed;
                    }
                    break;
                case "3":
                    if (this.FilterOrderByVisibility == Visibility.Collapsed)
                    {
                        HideAllFilterPanel();
                        this.FilterOrderByVisibility = Visibility.Visible;
                    }
                    else
                    {
                        this.FilterOrderByVisibility = Visibility.Collapsed;
                    }
                    break;
                default:
                    break;
            }
        }
        #endregion
        #region 资源页面
        /// <summary>
        /// 获取资源
        /// </summary>
        public List<MivevoResourcesDto> GetMivevoResourceData(int pageIndex = 1, int pageSize = 9)
        {
            // Posts the resource filter and publishes one page into MivevoResourceList, the pager
            // and the empty-state flag. It is called synchronously from the filter and chapter
            // setters and from pageControl's Query event.
            if (CurrMivevoText == null || CurrSubject == null)

            {
                return new List<MivevoResourcesDto>();
            }
            // Resource type Id "1" picks courseware and "2" papers; any other Id keeps the
            // previous resourceType value.
            if (this.CurrResourceType.Id == "1")
            {
                resourceType = EnumResourceType.COURSE_WARE_V4;
            }
            else if (this.CurrResourceType.Id == "2")
            {
                resourceType = EnumResourceType.PAPER_V4;
            }
            // OrderBy Id "1" sorts by update time and any other Id by view count; only Word and
            // PPT files are requested.
            var postParam = new
            {
                courseId = this.CurrSubject.CourseId,
                materialId = this.CurrMivevoText.Id,
                chapterId = this.CurrMivevoChapter.Id,
                difficultyEnum = this.CurrLevel.Id,
                resourceType = this.resourceType.ToString(),
                orderBy = this.OrderBy.Id == "1" ? OrderByType.UPDATE_TIME_DESC.ToString() : OrderByType.VIEW_COUNT_DESC.ToString(),
                fileTypes = new List<string> { MivevoResourceForPPTEnum.WORD.ToString(), MivevoResourceForPPTEnum.PPT.ToString() },
                pageSize,
                pageIndex
            };
            // The empty-state notice is cleared before the request and shown again only when the
            // total is 0 or less.
            this.NotMivevoResourceVisibility = Visibility.Collapsed;
            ResultWrapper<PageListWrapper<MivevoResourcesDto>> res;
            res = HttpClientHelper.Post<PageListWrapper<MivevoResourcesDto>>(
                "/ibook/bk/api/lecture/mivevo-resource-list-office",
                postParam, RestSharp.DataFormat.Json, true, true);

            // Failure hides the overlay and asks HandleMessage on the UI thread whether to warn.
            // MivevoResourceList keeps its previous items.
            if (!res.Success || res.Body == null)
            {
                ShowLoadingVisibility = Visibility.Collapsed;
                bool showMessage = false;
                window.Dispatcher.Invoke(new Action(
                  () =>
                  {
                      showMessage = HttpClientHelper.HandleMessage(res.Success, res.Message);
                  }));
                if (showMessage) {
                    ThreadCache.WarningMessage(res.Message, window);
                }
                ThreadCache.LogInfo.Error("获取平台资源时接口报错：" + res.Message);
                return new List<MivevoResourcesDto>();
            }
            else
            {
                // Page state is stored before the pager reads it. An unchanged TotalCount
                // collapses the overlay through its setter.
                TotalCount = res.Body.TotalSize;
                PageIndex = pageIndex;
                PageSize = pageSize;
                window.Dispatcher.Invoke(new Action(() =>
                {
                    window.pageControl.ShowPages(TotalCount, PageIndex, PageSize);
                }));
                if (TotalCount <= 0)
                {
                    NotMivevoResourceVisibility = Visibility.Visible;
                }
                var retList = new List<MivevoResourcesDto>();
                if (res.Body.Items != null)
                {
                    retList = res.Body.Items.ToList();
                }

                // Replaces the whole list, so bindings see one change per page load.
                MivevoResourceList =
                    new ObservableCollection<MivevoResourcesDto>(retList);
                ShowLoadingVisibility = Visibility.Collapsed;

                return retList;
            }
        }


        /// <summary>
        /// 获取默认章节
        /// </summary>
        private ChapterDto GetDefaultChapter(List<ChapterDto> chapters, int defaultChapterId = 0)
        {
            // An empty list gives a new empty chapter.
            if (!chapters.Any())
            {
                return new ChapterDto();
            }

            // A positive defaultChapterId found anywhere in the tree is returned. Each root is
            // tested and then its subtree before the next root.
            if (defaultChapterId > 0)
            {
                foreach (var chapter in chapters)
                {
                    if (chapter.Id == defaultChapterId)
                    {
                        return chapter;
                    }

                    var subChapter = this.GetChildChapter(chapter, defaultChapterId);
                    if (subChapter != null)
                    {
                        return subChapter;
                    }
                }
            }
            // Otherwise it follows the lowest-Ordinal chapter at each level down to a leaf. With
            // root ordinals 2 and 1, where root 1 has childless children with ordinals 5 and 3,
            // the result is the ordinal-3 child.
            while (true)
            {
                var topChapter = chapters.OrderBy(s => s.Ordinal).FirstOrDefault();
                if (topChapter == null || !topChapter.Children.Any())
                {
                    return topChapter;
                }
                chapters = topChapter.Children;
            }
        }

        /// <summary>
        /// 获取子章节
        /// </summary>
        private ChapterDto GetChildChapter(ChapterDto tvi, int currModelId)
        {
            // Searches descendants only, depth-first; the node passed in is not matched.
            if (tvi != null && tvi.Children.Count > 0)
            {
                foreach (var t in tvi.Children)
                {
                    if (currModelId == t.Id)
                    {
                        return t;
                    }

                    var chapter = this.GetChildChapter(t, currModelId);
                    if (chapter != null)
                    {
                        return chapter;
                    }
                }
            }

            return null;
        }
        public void HideQuestionLoading()
        {
            window.Dispatcher.Invoke(new Action(() =>
            {
                // The 300 ms sleep runs on the UI thread, which is blocked for that time before
                // the loading form hides.
                Thread.Sleep(300);
                window.QuestionLoadingForm.Hide();
            }));
        }
        /// <summary>
        /// 异步插入试题到PPT中
        /// </summary>
        /// <returns></returns>
        private void InsertQuestionPPT_ImplementIng(List<string> imgPaths)
        {
            // Inserts the question images onto new blank slides after the active slide. Images are
            // stacked top-down with 10-point gaps, and a new slide starts once no more than 100
            // points remain below the last image. All PowerPoint calls run in one Dispatcher call;
            // the success toast follows.
            var slideIndex = 0;
            window.Dispatcher.Invoke(new Action(() =>
            {
                // Default insertion point is after the last slide, kept when the active view has
                // no slide.
                slideIndex = ThreadCache.ActivePresentation.Slides.Count;
                try
                {
                    Slide slide = ((Microsoft.Office.Interop.PowerPoint.Slide)Globals.ThisAddIn.Application.ActiveWindow.View.Slide);
                    if (slide != null)
                    {
                        // With an active slide the new slides go right after it.
                        slideIndex = slide.SlideIndex;
                    }

                }
                catch (Exception ex)
                {
                    ThreadCache.LogInfo.Error("插入试题PPT：" + ex.Message);
                    ThreadCache.WarningMessage("插入试题PPT：" + ex.Message, window);
                    HideQuestionLoading();
                    return;
                }

                ThreadCache.LogInfo.Info("准备插入试题图片");
                // index counts the slides added so far, so slide k is placed at slideIndex + k.
                var index = 1;
                while (imgPaths.Any())
                {
                    float lastBottom = 0;
                    Slide addSlide = ThreadCache.ActivePresentation.Slides.Add(slideIndex + index, PpSlideLayout.ppLayoutBlank);
                    var slideHeight = ThreadCache.ActivePresentation.PageSetup.SlideHeight;
                    // The first image always goes onto a fresh slide, even when it is taller than
                    // the slide. With height 540 and 200-point images, tops are 10, 220 and 430;
                    // lastBottom reaches 640, so the next image starts a new slide.
                    while ((lastBottom == 0 || slideHeight - lastBottom > 100) && imgPaths.Any())
                    {
                        //插入
                        var path = imgPaths.FirstOrDefault();
                        // LinkToFile false with SaveWithDocument true embeds the picture, so the
                        // downloaded file can be deleted right after.
                        Microsoft.Office.Interop.PowerPoint.Shape shape = addSlide.Shapes.AddPicture(path, MsoTriState.msoFalse, MsoTriState.msoTrue, 0, lastBottom + 10);

                        lastBottom = lastBottom + shape.Height + 10;
                        // Removing the path advances the loop and ends it once the list is empty.
                        imgPaths.Remove(path);
                        File.Delete(path);
                    }
                    index++;
                }
                ThreadCache.LogInfo.Info("插入试题图片成功");
            }));

            window.Dispatcher.Invoke(new Action(() =>
            {
                // Set false then true so the toast raises a change even if it is still open from
                // the last insert.
                InsertQuestionSuccessIsOpen = false;
                InsertQuestionSuccessIsOpen = true;
                Thread.Sleep(300);
                window.QuestionLoadingForm.Hide();
                // The delayed close runs on a started Task and sets the flag from that thread.
                Task task = new Task(
                               () =>
                               {
                                   Thread.Sleep(1500);
                                   this.InsertQuestionSuccessIsOpen = false;
                               });
                task.Start();
            }));
        }
        #endregion
        #region 筛选下拉选项
        /// <summary>
        /// Resource filter popup flags; their setters notify only when the value changes.
        /// </summary>
        private Visibility filterResTypeVisibility = Visibility.Collapsed;
        public Visibility FilterResTypeVisibility
        {
            get
            {
                return this.filterResTypeVisibility;
            }
            set
            {
                if (this.filterResTypeVisibility != value)
                {
                    this.filterResTypeVisibility = value;
                    this.OnPropertyChanged("FilterResTypeVisibility");
                }
            }
        }

        private Visibility filterLevelVisibility = Visibility.Collapsed;
        public Visibility FilterLevelVisibility
        {
            get
            {
                return this.filterLevelVisibility;
            }
            set
            {
                if (this.filterLevelVisibility != value)
                {
                    this.filterLevelVisibility = value;
                    this.OnPropertyChanged("FilterLevelVisibility");
                }
            }
        }

        private Visibility filterOrderByVisibility = Visibility.Collapsed;
        public Visibility FilterOrderByVisibility
        {
            get
            {
                return this.filterOrderByVisibility;
            }
            set
            {
                if (this.filterOrderByVisibility != value)
                {
                    this.filterOrderByVisibility = value;
                    this.OnPropertyChanged("FilterOrderByVisibility");
                }
            }
        }

        private Visibility changeMIVEVOChapterVisibility = Visibility.Collapsed;
        public Visibility ChangeMIVEVOChapterVisibility
        {
            get
            {
                return this.changeMIVEVOChapterVisibility;
            }
            set
            {
                // Opening the chapter picker resets TempMivevoVersion to the current version taken
                // from AllVersions, reloading the temp textbooks and chapters. An unchanged value
                // collapses the main overlay instead of notifying.
                if (this.changeMIVEVOChapterVisibility != value)
                {
                    this.changeMIVEVOChapterVisibility = value;
                    if (changeMIVEVOChapterVisibility == Visibility.Visible)
                    {
                        //如果是从修改变道选择，先把选择的版本给他，
                        this.TempMivevoVersion = this.AllVersions.FirstOrDefault(s => s.Id == this.CurrMivevoVersion.Id);
                    }

                    this.OnPropertyChanged("ChangeMIVEVOChapterVisibility");
                }
                else
                {
                    ShowLoadingVisibility = Visibility.Collapsed;
                }
            }
        }

        private Visibility pptPreviewPanelVisibility = Visibility.Collapsed;
        public Visibility PPTPreviewPanelVisibility
        {
            get
            {
                return this.pptPreviewPanelVisibility;
            }
            set
            {
                // Showing the panel also collapses the main overlay, and so does assigning the
                // value it already holds.
                if (this.pptPreviewPanelVisibility != value)
                {
                    this.pptPreviewPanelVisibility = value;
                    this.OnPropertyChanged("PPTPreviewPanelVisibility");
                    if (value == Visibility.Visible)
                    {
                        ShowLoadingVisibility = Visibility.Collapsed;
                    }
                }
                else
                {
                    ShowLoadingVisibility = Visibility.Collapsed;
                }
            }
        }

        private Visibility notMivevoResourceVisibility = Visibility.Collapsed;
        public Visibility NotMivevoResourceVisibility
        {
            get
            {
                return this.notMivevoResourceVisibility;
            }
            set
            {
                // Empty-state notice for the resource list; an unchanged value collapses the main
                // overlay instead of notifying.
                if (this.notMivevoResourceVisibility != value)
                {
                    this.notMivevoResourceVisibility = value;
                    this.OnPropertyChanged("NotMivevoResourceVisibility");
                }
                else
                {
                    ShowLoadingVisibility = Visibility.Collapsed;
                }
            }
        }

        private Visibility previewEmptyDataVisibility = Visibility.Collapsed;
        public Visibility PreviewEmptyDataVisibility
        {
            get
            {
                return this.previewEmptyDataVisibility;
            }
            set
            {
                // Only a change to Visible collapses the main overlay; an unchanged value does
                // nothing.
                if (this.previewEmptyDataVisibility != value)
                {
                    this.previewEmptyDataVisibility = value;
                    this.OnPropertyChanged("PreviewEmptyDataVisibility");
                    if (value == Visibility.Visible)
                    {
                        ShowLoadingVisibility = Visibility.Collapsed;
                    }
                }

            }
        }
        #endregion

        /// <summary>
        /// Resource being previewed, shared by the preview, download, insert and return paths.
        /// Return sets it to null, after which the getter hands out a new empty PreviewViewDto, so
        /// reads never yield null.
        /// </summary>
        private PreviewViewDto previewInfo;
        public PreviewViewDto PreviewInfo
        {
            get
            {
                return this.previewInfo ?? new PreviewViewDto();
            }
            set
            {
                // Reference comparison; assigning the same instance collapses the main overlay
                // instead of notifying.
                if (this.previewInfo != value)
                {
                    this.previewInfo = value;
                    this.OnPropertyChanged("PreviewInfo");
                }
                else
                {
                    ShowLoadingVisibility = Visibility.Collapsed;
                }
            }
        }

        /// <summary>
        /// Pay answer waiting for the PayForm; the getter substitutes an empty object while it is
        /// null.
        /// </summary>
        private LecturePayResponseDto lecturePayResponse;
        public LecturePayResponseDto LecturePayResponse
        {
            get
            {
                return this.lecturePayResponse ?? new LecturePayResponseDto();
            }
            set
            {
                if (this.lecturePayResponse != value)
                {
                    this.lecturePayResponse = value;
                    this.OnPropertyChanged("LecturePayResponse");
                }
            }
        }

        /// <summary>
        /// Last tab chosen through SetSelectedIndex, excluding the question bank tab.
        /// </summary>
        public int HistorySelectedIndex
        {
            get { return historySelectedIndex; }
            set
            {
                historySelectedIndex = value;
                OnPropertyChanged("HistorySelectedIndex");
            }
        }

        /// <summary>
        /// Starts at tab 1 until SetSelectedIndex records another.
        /// </summary>
        private int historySelectedIndex = 1;

        #region 筛选页面
        /// <summary>
        /// Page state of the resource list. GetMivevoResourceData writes it and pageControl's
        /// ShowPages reads it; PageIndex and PageSize raise no notifications.
        /// </summary>
        private int pageIndex;
        public int PageIndex
        {
            get
            {
                return this.pageIndex;
            }
            set
            {
                this.pageIndex = value;
            }
        }

        private int pageSize;
        public int PageSize
        {
            get
            {
                return this.pageSize;
            }
            set
            {
                this.pageSize = value;
            }
        }


        private int totalCount;

        public int TotalCount
        {
            get
            {
                return this.totalCount;
            }
            set
            {
                // Notifies only on a change; the same total collapses the main overlay instead.
                if (this.totalCount != value)
                {
                    this.totalCount = value;
                    this.OnPropertyChanged("TotalCount");
                }
                else
                {
                    ShowLoadingVisibility = Visibility.Collapsed;
                }
            }
        }
        /// <summary>
        /// Total question hits, capped at 10000 by GetQuestions.
        /// </summary>
        public int QuestionTotalSize { get; set; }
        /// <summary>
        /// Question tab flag; RefreshTabVisibility sets it together with the matching Ribbon
        /// button.
        /// </summary>
        private bool showQuestion;
        public bool ShowQuestion
        {
            get
            {
                return this.showQuestion;
            }
            set
            {
                this.showQuestion = value;
                this.OnPropertyChanged("ShowQuestion");
            }
        }
        /// <summary>
        /// Resource tab flag; RefreshTabVisibility sets it together with the matching Ribbon
        /// button.
        /// </summary>
        private bool showResource;
        public bool ShowResource
        {
            get
            {
                return this.showResource;
            }
            set
            {
                this.showResource = value;
                this.OnPropertyChanged("ShowResource");
            }
        }
        /// <summary>
        /// 当前选中Tabindex
        /// </summary>
        private int selectedIndex;
        public int SelectedIndex
        {
            get
            {
                return selectedIndex;
            }
            set
            {
                selectedIndex = value;
                this.OnPropertyChanged("SelectedIndex");
            }
        }

        /// <summary>
        /// Level filter options. Init shrinks the list to the free level when the organization
        /// lacks resource permission.
        /// </summary>
        private ObservableCollection<SimpleDto> levelList;
        /// <summary>
        /// 获取或设置精品等级列表
        /// </summary>
        public ObservableCollection<SimpleDto> LevelList
        {
            get
            {
                return this.levelList == null
                    ? new ObservableCollection<SimpleDto>()
                    : this.levelList;
            }
            set
            {
                this.levelList = value;
                this.OnPropertyChanged("LevelList");
            }
        }

        /// <summary>
        /// 当前精品等级
        /// </summary>
        private SimpleDto currLevel;
        public SimpleDto CurrLevel
        {
            get
            {
                return this.currLevel == null
                    ? new SimpleDto()
                    : this.currLevel;
            }
            set
            {
                // A different level notifies, shows the overlay, closes the popups and reloads
                // page 1 synchronously; the same level collapses the overlay.
                if (this.currLevel != value)
                {
                    currLevel = value;
                    OnPropertyChanged("CurrLevel");
                    ShowLoadingVisibility = Visibility.Visible;
                    this.HideAllFilterPanel();
                    GetMivevoResourceData();
                }
                else
                {
                    ShowLoadingVisibility = Visibility.Collapsed;
                }
            }
        }

        /// <summary>
        /// Resource type options built in Init: "1" courseware, "2" papers, matching the mapping in
        /// GetMivevoResourceData.
        /// </summary>
        private ObservableCollection<SimpleDto> resourceTypeList;
        /// <summary>
        /// 获取或设置资源类型列表
        /// </summary>
        public ObservableCollection<SimpleDto> ResourceTypeList
        {
            get
            {
                return this.resourceTypeList == null
                    ? new ObservableCollection<SimpleDto>()
                    : this.resourceTypeList;
            }
            set
            {
                this.resourceTypeList = value;
                this.OnPropertyChanged("ResourceTypeList");
            }
        }

        private ObservableCollection<SimpleDto> orderByList;
        /// <summary>
        /// 获取或设置查询排序类型
        /// </summary>
        public ObservableCollection<SimpleDto> OrderByList
        {
            get
            {
                return this.orderByList == null
                    ? new ObservableCollection<SimpleDto>()
                    : this.orderByList;
            }
            set
            {
                this.orderByList = value;
                this.OnPropertyChanged("OrderByList");
            }
        }

        /// <summary>
        /// 当前资源类型
        /// </summary>
        private SimpleDto currResourceType;
        public SimpleDto CurrResourceType
        {
            get
            {
                return this.currResourceType == null
                    ? new SimpleDto()
                    : this.currResourceType;
            }
            set
            {
                // A different type notifies, shows the overlay, closes the popups and reloads page
                // 1 synchronously; the same type collapses the overlay.
                if (this.currResourceType != value)
                {
                    this.currResourceType = value;
                    OnPropertyChanged("CurrResourceType");
                    ShowLoadingVisibility = Visibility.Visible;
                    this.HideAllFilterPanel();
                    GetMivevoResourceData();
                }
                else
                {
                    ShowLoadingVisibility = Visibility.Collapsed;
                }
            }
        }

        /// <summary>
        /// 当前排序类型
        /// </summary>
        private SimpleDto orderBy;
        public SimpleDto OrderBy
        {
            get
            {
                return this.orderBy;
            }
            set
            {
                // A different order notifies, closes the popups and reloads page 1; unlike the
                // other two filters it does not show the overlay first.
                if (this.orderBy != value)
                {
                    this.orderBy = value;
                    this.OnPropertyChanged("OrderBy");
                    this.HideAllFilterPanel();
                    GetMivevoResourceData();
                }
                else
                {
                    ShowLoadingVisibility = Visibility.Collapsed;
                }
            }
        }

        /// <summary>
        /// Last resource category sent to the server; only GetMivevoResourceData changes it.
        /// </summary>
        private EnumResourceType resourceType;

        /// <summary>
        /// Text shown over the question loading animation; GetQuestions and the insert paths
        /// overwrite it.
        /// </summary>
        private string questionShowText = "查询中......";
        /// <summary>
        /// 试题正在查询Text
        /// </summary>
        public string QuestionShowText
        {
            get { return questionShowText; }
            set
            {
                this.questionShowText = value;
                this.OnPropertyChanged("QuestionShowText");
            }
        }
        #endregion

        #region 资源筛选命令

        /// <summary>
        /// Current page of Mivevo resources; PreviewResource looks items up here by ArchiveId.
        /// </summary>
        private ObservableCollection<MivevoResourcesDto> mivevoResourceList;
        public ObservableCollection<MivevoResourcesDto> MivevoResourceList
        {
            get
            {
                return this.mivevoResourceList == null
                    ? new ObservableCollection<MivevoResourcesDto>()
                    : this.mivevoResourceList;
            }
            set
            {
                this.mivevoResourceList = value;
                this.OnPropertyChanged("MivevoResourceList");
            }
        }

        private DeletgateCommand showChangeMIVEVOChapterCommand;

        public ICommand ShowChangeMIVEVOChapterCommand
        {
            get
            {
                if (this.showChangeMIVEVOChapterCommand == null)
                {
                    this.showChangeMIVEVOChapterCommand = new DeletgateCommand(this.ShowChangeMIVEVOChapter);
                }

                return this.showChangeMIVEVOChapterCommand;
            }
        }
        public void ShowChangeMIVEVOChapter()
        {
            this.HideAllFilterPanel();
            // Toggles the chapter picker after closing the resource popups; opening it also closes
            // the text/version popup on the UI thread.
            if (this.ChangeMIVEVOChapterVisibility == Visibility.Collapsed)
            {
                this.ChangeMIVEVOChapterVisibility = Visibility.Visible;
                window.Dispatcher.Invoke(new Action(() =>
                {
                    ShowTextVersionPop = false;
                }));
            }
            else
            {
                this.ChangeMIVEVOChapterVisibility = Visibility.Collapsed;
            }
        }
        private DeletgateCommand<long> mivevoResourceSelectedChangeCommand;
        public ICommand MivevoResourceSelectedChangeCommand
        {
            get
            {
                if (this.mivevoResourceSelectedChangeCommand == null)
                {
                    this.mivevoResourceSelectedChangeCommand = new DeletgateCommand<long>(this.MivevoResourceSelectedChange);
                }

                return this.mivevoResourceSelectedChangeCommand;
            }
        }

        /// <summary>
        /// 资源选中事件
        /// </summary>
        /// <param name="archiveId">资源ID</param>
        public void MivevoResourceSelectedChange(long archiveId)
        {
            // Non-positive ids are ignored; others go through the preview command, which calls
            // PreviewMivevoResource.
            if (archiveId <= 0) return;
            this.PreviewMivevoResourceCommand.Execute(archiveId);
        }

        private DeletgateCommand<long> previewBkResourceCommand;

        /// <summary>
        /// 预览备课资源命令
        /// </summary>
        public ICommand PreviewBkResourceCommand
        {
            get
            {
                if (this.previewBkResourceCommand == null)
                {
                    this.previewBkResourceCommand = new DeletgateCommand<long>(this.PreviewBkResource);
                }
                return this.previewBkResourceCommand;
            }
        }

        /// <summary>
        /// 预览备课资源
        /// </summary>
        /// <param name="id">备课资源Id</param>
        public void PreviewBkResource(long id)
        {
            // Shows the overlay and moves the preview to a pool thread so the HTTP calls do not
            // block the UI.
            ShowLoadingVisibility = Visibility.Visible;
            System.Threading.ThreadPool.QueueUserWorkItem(s => { PreviewBkResource_Realization(id); });
        }
        public void PreviewBkResource_Realization(long id)
        {
            // Pool-thread half of a lecture preview. A failure shows the message; a folder or an
            // unsupported file falls through to the null-Body branch.
            var res = this.PreviewResource(id, true);
            if (!res.Success)
            {
                ShowLoadingVisibility = Visibility.Collapsed;
                ThreadCache.WarningMessage(res.Message, this.window);
                return;
            }
            if (res.Body != null)
            {
                this.PreviewInfo = res.Body;
                // PPT opens the in-pane preview panel, sized to the window on the UI thread.
                if (previewInfo.IsPpt)
                {
                    this.PPTPreviewPanelVisibility = Visibility.Visible;
                    // 增加判断当窗体隐藏的时候无法正确的计算

                    window.Dispatcher.Invoke(new Action(() =>
                    {
                        // Sized from the window's actual size on each preview.
                        window.PPTPreviewUC.Height = window.ActualHeight;
                        window.PPTPreviewUC.Width = window.ActualWidth;
                        window.PPTPreviewUC.imgScroll.ScrollToTop();
                        ShowLoadingVisibility = Visibility.Collapsed;
                    }));
                }
                else if (previewInfo.IsWord)
                {
                    window.Dispatcher.Invoke(new Action(() =>
                    {
                        // A disposed preview form is recreated before use.
                        if (this.window.PreviewForm.IsDisposed)
                        {
                            this.window.PreviewForm = new PreviewForm(this);
                        }
                        this.window.ViewModel.showLoadingVisibility = Visibility.Collapsed;
                        // Word lecture files are not shown in the preview form; window.ViewModel's
                        // download command fetches the file and opens it in the external editor.
                        this.window.ViewModel.downloadCommand.Execute();
                    }));
                }
                else
                {
                    // Other file types just clear the overlay.
                    window.Dispatcher.Invoke(new Action(() => ShowLoadingVisibility = Visibility.Collapsed));
                }
            }
            else
            {
                ShowLoadingVisibility = Visibility.Collapsed;
            }
        }

        private DeletgateCommand<long> previewMivevoResourceCommand;

        /// <summary>
        /// 预览资源命令
        /// </summary>
        public ICommand PreviewMivevoResourceCommand
        {
            get
            {
                if (this.previewMivevoResourceCommand == null)
                {
                    this.previewMivevoResourceCommand = new DeletgateCommand<long>(this.PreviewMivevoResource);
                }

                return this.previewMivevoResourceCommand;
            }
        }

        /// <summary>
        /// 预览资源
        /// </summary>
        /// <param name="archiveId">参数Id</param>
        public void PreviewMivevoResource(long archiveId)
        {
            ShowLoadingVisibility = Visibility.Visible;
            System.Threading.ThreadPool.QueueUserWorkItem(s => { PreviewMivevoResource_Realization(archiveId); });
        }
        public void PreviewMivevoResource_Realization(long archiveId)
        {
            // Same split for Mivevo resources, except that Word files open in the modal preview
            // form instead of downloading at once.
            var res = this.PreviewResource(archiveId, false);
            if (!res.Success)
            {
                ShowLoadingVisibility = Visibility.Collapsed;
                ThreadCache.WarningMessage(res.Message, this.window);
            }
            else
            {
                // The overlay is collapsed here for both branches before the panel or form opens.
                this.PreviewInfo = res.Body;
                ShowLoadingVisibility = Visibility.Collapsed;
                if (this.PreviewInfo.IsPpt)
                {
                    this.PPTPreviewPanelVisibility = Visibility.Visible;
                    //增加判断当窗体隐藏的时候无法正确的计算

                    window.Dispatcher.Invoke(new Action(() =>
                    {
                        window.PPTPreviewUC.Height = window.ActualHeight;
                        window.PPTPreviewUC.Width = window.ActualWidth;
                        window.PPTPreviewUC.imgScroll.ScrollToTop();
                        window.ViewModel.ShowLoadingVisibility = Visibility.Collapsed;
                    }));
                }
                else if (this.PreviewInfo.IsWord)
                {
                    window.Dispatcher.Invoke(new Action(() =>
                    {
                        if (this.window.PreviewForm.IsDisposed)
                        {
                            this.window.PreviewForm = new PreviewForm(this);
                        }
                        this.window.PreviewForm.previewUC.imgScroll.ScrollToTop();
                        this.window.ViewModel.ShowLoadingVisibility = Visibility.Collapsed;
                        this.window.ViewModel.ShowLoadingPreVisibility = Visibility.Collapsed;
                        // ShowDialog keeps the Dispatcher call, and so this pool thread, waiting
                        // until the form closes.
                        this.window.PreviewForm.ShowDialog();
                    }));
                }
            }
        }

        private DeletgateCommand downloadCommand;

        /// <summary>
        /// 下载命令
        /// </summary>
        public ICommand DownloadCommand
        {
            get
            {
                if (this.downloadCommand == null)
                {
                    this.downloadCommand = new DeletgateCommand(this.Download);
                }

                return this.downloadCommand;
            }
        }

        /// <summary>
        /// 下载
        /// </summary>
        public void Download()
        {
            // Word downloads use the preview overlay and PPT downloads the main one; then the work
            // moves to a pool thread with no wait handle.
            if (PreviewInfo.IsWord)
            {
                ShowLoadingPreVisibility = Visibility.Visible;
            }
            else if (PreviewInfo.IsPpt)
            {
                ShowLoadingVisibility = Visibility.Visible;
            }
            System.Threading.ThreadPool.QueueUserWorkItem(Download_Realization);
        }
        public void Download_Realization(object obj = null)
        {
            // Callers that must wait pass a ManualResetEvent; without one a private event is
            // created that nobody waits on.
            ManualResetEvent downloadEvent = new ManualResetEvent(false);
            if (obj != null)
            {
                downloadEvent = (ManualResetEvent)obj;
            }
            // The null branch sets the event as well, so a waiting caller is released on every
            // path.
            if (this.PreviewInfo == null)
            {
                ShowLoadingVisibility = Visibility.Collapsed;
                ShowLoadingPreVisibility = Visibility.Collapsed;
                ThreadCache.WarningMessage("找不到要下载的资源", this.window);
                downloadEvent.Set();
                return;
            }

            // Download is a resource action, so the pay dialog is not in question mode.
            this.IsQuestion = false;
            ResultWrapper result;
            if (this.PreviewInfo.IsLecture)
            {
                result = this.DownloadBkResources(this.PreviewInfo.Id);
            }
            else
            {
                result = this.DownloadMivevoResources(this.PreviewInfo);
            }
            // Only failures with a message are reported, and only when HandleMessage, run on the
            // UI thread, returns true.
            if (!result.Success && !string.IsNullOrEmpty(result.Message))
            {
                bool showMessage = false;
                window.Dispatcher.Invoke(new Action(
                  () =>
                  {
                      showMessage = HttpClientHelper.HandleMessage(result.Success, result.Message);
                  }));
                if (showMessage) {
                    ThreadCache.WarningMessage(result.Message, this.window);
                }
            }
            // Set before the overlays are cleared, so a waiting InsertPPT_Implement can continue
            // as soon as the attempt ends.
            downloadEvent.Set();
            this.window.Dispatcher.Invoke(new Action(() =>
            {
                ShowLoadingVisibility = Visibility.Collapsed;
                ShowLoadingPreVisibility = Visibility.Collapsed;
            }));
        }


        private DeletgateCommand<string> insertPPTCommand;

        /// <summary>
        /// 插入PPT命令
        /// </summary>
        public ICommand InsertPPTCommand
        {
            get
            {
                if (this.insertPPTCommand == null)
                {
                    this.insertPPTCommand = new DeletgateCommand<string>(this.InsertPPT);
                }

                return this.insertPPTCommand;
            }
        }

        /// <summary>
        /// 插入该PPT
        /// </summary>
        /// <param name="pageIndex">插入到页面编号</param>
        public void InsertPPT(string pageIndex)
        {
            ShowLoadingVisibility = Visibility.Visible;
            ThreadCache.LogInfo.Info("插入PPT-----");
            // Only PPT previews can be inserted; anything else warns and clears the overlay.
            if (this.PreviewInfo == null || !this.PreviewInfo.IsPpt)
            {
                ShowLoadingVisibility = Visibility.Collapsed;
                ThreadCache.WarningMessage("只有ppt文件才可以进行插入操作", this.window);
                return;
            }
            var path = string.Empty;
            // Checks the cache with the same id, title, mime and lecture flag the download paths
            // use.
            var isExistLocal = this.IsFileExist(this.PreviewInfo.Id, this.PreviewInfo.Title, this.PreviewInfo.Mime, this.PreviewInfo.IsLecture, out path);//判断是否已下载
            ThreadCache.LogInfo.Info($"检测是否存在文件{isExistLocal}");

            // A Mivevo resource that is not cached needs confirmation first. Everything else,
            // including lecture files not yet cached, goes straight to InsertPPT_Implement on the
            // pool.
            if (!isExistLocal && !this.PreviewInfo.IsLecture)
            {
                // Reuses the main pane's warning form when there is one, otherwise builds a new
                // one.
                var warningForm = ThreadCache.CurrRunTime.MainUC.mainUC_Wpf.WarningForm;
                if (warningForm == null)
                {
                    warningForm = new WarningForm();
                }

                // The modal dialog runs on the warning control's dispatcher. ENSURE queues a
                // forced download and insert; cancel and close do nothing but clear the overlay.
                warningForm.warningUC.Dispatcher.Invoke(new Action(() =>
                {
                    string content = "该资源需要下载后才能插入哦，点击确定即可下载。";
                    string title = "提示";
                    warningForm.IsConfirm = true;
                    warningForm.Content = content;
                    warningForm.Title = title;
                    warningForm.IsShowIcon = false;
                    warningForm.Parameter = pageIndex;
                    warningForm.warningUC.tbContent.Text = content;
                    warningForm.warningUC.tbTitle.Text = title;
                    warningForm.warningUC.warningImg.Visibility = Visibility.Hidden;
                    warningForm.warningUC.confirmButton.Visibility = Visibility.Visible;
                    warningForm.warningUC.warningButton.Visibility = Visibility.Hidden;
                    warningForm.ShowDialog();
                    switch (warningForm.RetCode)
                    {
                        case ConfirmWindowRetCode.ENSURE:
                            ThreadPool.QueueUserWorkItem(a => InsertPPT_Implement(false, pageIndex, string.Empty, true));
                            break;
                        case ConfirmWindowRetCode.CANCEL:
                            break;
                        case ConfirmWindowRetCode.CLOSE:
                            break;
                    }
                    ShowLoadingVisibility = Visibility.Collapsed;
                }));
            }
            else
            {
                // Cached files and lecture files are inserted on a pool thread with the cache
                // result and path found above.
                System.Threading.ThreadPool.QueueUserWorkItem(a => InsertPPT_Implement(isExistLocal, pageIndex, path, false));
            }
        }

        /// <summary>
        /// PPT插入到文档的实现方法
        /// </summary>
        /// <param name="isExistLocal">是否存在本地</param>
        /// <param name="pageIndex">页码</param>
        /// <param name="path">文件地址</param>
        public void InsertPPT_Implement(bool isExistLocal, string pageIndex, string path, bool isDowmload)
        {
            // A file that is not cached is downloaded first: lecture files always, Mivevo files
            // only when isDowmload is true. Only a cached file reaches InsertPPT_ImplementIng.
            if (!isExistLocal)
            {
                window.Dispatcher.Invoke(new Action(() =>
                {
                    ShowLoadingVisibility = Visibility.Visible;
                }));
                // The download runs on another pool thread while this thread blocks on its event.
                if (this.PreviewInfo.IsLecture)
                {
                    List<ManualResetEvent> doneEvents = new List<ManualResetEvent>();
                    ManualResetEvent downloadEvent = new ManualResetEvent(false);
                    doneEvents.Add(downloadEvent);
                    System.Threading.ThreadPool.QueueUserWorkItem(Download_Realization, downloadEvent);
                    ManualResetEvent[] manualResetEvents = doneEvents.ToArray();
                    // WaitAll returns once Download_Realization sets the event, on success or
                    // failure.
                    WaitHandle.WaitAll(manualResetEvents);
                    // Up to three cache checks with a 1 s sleep after each miss; a file found on
                    // the second check costs about 1 s.
                    for (int i = 0; i < 3; i++)
                    {
                        isExistLocal = this.IsFileExist(this.PreviewInfo.Id, this.PreviewInfo.Title, this.PreviewInfo.Mime, this.PreviewInfo.IsLecture, out path);
                        if (isExistLocal)
                        {
                            break;
                        }
                        else
                        {
                            Thread.Sleep(1000);
                        }
                    }
                    // Still missing after the checks: the user is asked to download first.
                    if (!isExistLocal)
                    {
                        ShowLoadingVisibility = Visibility.Collapsed;
                        ThreadCache.WarningMessage("请点击下载按钮后，再进行插入操作", this.window);
                        return;
                    }
                }
                else
                {
                    //增加等待
                    if (isDowmload)
                    {
                        // Confirmed download for a Mivevo file, with the same wait and three-check
                        // pattern as for lectures.
                        List<ManualResetEvent> doneEvents = new List<ManualResetEvent>();
                        ManualResetEvent downloadEvent = new ManualResetEvent(false);
                        doneEvents.Add(downloadEvent);

                        System.Threading.ThreadPool.QueueUserWorkItem(Download_Realization, downloadEvent);

                        ManualResetEvent[] manualResetEvents = doneEvents.ToArray();
                        WaitHandle.WaitAll(manualResetEvents);

                        //  多次尝试判断下载是否完成
                        for (int i = 0; i < 3; i++)
                        {
                            if (this.PreviewInfo == null)
                            {
                                continue;
                            }
                            isExistLocal = this.IsFileExist(this.PreviewInfo.Id, this.PreviewInfo.Title, this.PreviewInfo.Mime, this.PreviewInfo.IsLecture, out path);
                            if (isExistLocal)
                            {
                                break;
                            }
                            else
                            {
                                Thread.Sleep(1000);
                            }
                        }
                    }

                    // Final check for Mivevo files. A pay dialog leaves no file, so the insert
                    // ends quietly after clearing the overlay.
                    if (this.PreviewInfo != null)
                    {
                        isExistLocal = this.IsFileExist(this.PreviewInfo.Id, this.PreviewInfo.Title, this.PreviewInfo.Mime, this.PreviewInfo.IsLecture, out path);
                        if (!isExistLocal)
                        {
                            //未支付
                            ShowLoadingVisibility = Visibility.Collapsed;
                            return;
                        }
                    }

                }
            }

            // Reached with a cached file and its path from whichever check found it.
            if (isExistLocal)
            {
                InsertPPT_ImplementIng(pageIndex, path);
            }
        }
        public void InsertPPT_ImplementIng(string pageIndex, string path)
        {
            ThreadCache.LogInfo.Info($"文件准备插入中---- {pageIndex},路径{path}");
            // Falls back to the slide count, or 0 without a presentation, so the insert goes after
            // the last slide.
            var slideIndex = ThreadCache.ActivePresentation?.Slides?.Count ?? 0;
            try
            {
                try
                {
                    ThreadCache.LogInfo.Info($"获取活动幻灯片---- ");
                    // Reading the active slide can throw when the view has no slide; that is only
                    // logged and the fallback index is kept.
                    Slide slide = ((Microsoft.Office.Interop.PowerPoint.Slide)Globals.ThisAddIn.Application.ActiveWindow.View.Slide);
                    ThreadCache.LogInfo.Info($"获取活动幻灯片---- {slide}");

                    if (slide != null)
                    {
                        slideIndex = slide.SlideIndex;
                    }
                    ThreadCache.LogInfo.Info($"获取活动幻灯片---- 幻灯片页码：{slideIndex}");

                }
                catch (Exception ex)
                {
                    ThreadCache.LogInfo.Error("插入ppt获取页码报错", ex);
                }
                ThreadCache.LogInfo.Info($"文件插入中----");
                // 多次尝试下是否能插入
                for (int i = 0; i < 5; i++)
                {
                    try
                    {
                        ThreadCache.LogInfo.Info($"文件循环插入中---- {i}");
                        // A null pageIndex converts to 0 and inserts every slide; non-numeric text
                        // throws and counts as a failed attempt.
                        var tempIndex = Convert.ToInt32(pageIndex);
                        if (tempIndex > 0)
                        {
                            // Inserts only slide tempIndex of the source after slideIndex; with
                            // slideIndex 4 and pageIndex "3", source slide 3 becomes slide 5.
                            ThreadCache.ActivePresentation.Slides.InsertFromFile(path, slideIndex, tempIndex, tempIndex);
                        }
                        else
                        {
                            // 0 or less inserts all slides of the file after slideIndex.
                            ThreadCache.ActivePresentation.Slides.InsertFromFile(path, slideIndex);
                        }
                        break;
                    }
                    catch (Exception ex)
                    {
                        ThreadCache.LogInfo.Error($"插入ppt第{i + 1}次报错", ex);
                        // Five attempts in total, one second apart; after the fifth failure the
                        // loop ends without a user message.
                        if (i == 4)
                        {
                            break;
                        }
                        else
                        {
                            ThreadCache.LogInfo.Info($"文件循环插入报错---- {i}");
                            Thread.Sleep(1000);
                        }

                    }

                }

                try
                {
                    ThreadCache.LogInfo.Info($"文件插入后----");
                    // Selects slideIndex + 1, the first inserted slide; errors here are only
                    // logged.
                    ThreadCache.ActivePresentation.Slides[slideIndex + 1].Select();

                }
                catch (Exception ex)
                {
                    ThreadCache.LogInfo.Error("插入ppt获取页码选中报错", ex);
                }

                this.ShowLoadingVisibility = Visibility.Collapsed;
            }
            catch (Exception ex)
            {
                this.ShowLoadingVisibility = Visibility.Collapsed;
                ThreadCache.LogInfo.Error("插入ppt报错", ex);
                ThreadCache.WarningMessage("插入失败，请重试", this.window);
            }
            ThreadCache.LogInfo.Info("插入ppt完成-----");
        }
        private DeletgateCommand returnCommand;

        public ICommand ReturnCommand
        {
            get
            {
                if (this.returnCommand == null)
                {
                    this.returnCommand = new DeletgateCommand(this.Return);
                }

                return this.returnCommand;
            }
        }

        /// <summary>
        /// 返回
        /// </summary>
        public void Return()
        {
            // Closes whichever preview is open and clears PreviewInfo: the PPT panel directly, the
            // Word form on the UI thread. Other types keep PreviewInfo.
            if (this.PreviewInfo.IsPpt)
            {
                this.PPTPreviewPanelVisibility = Visibility.Collapsed;
                this.PreviewInfo = null;
            }
            else if (this.PreviewInfo.IsWord)
            {
                window.Dispatcher.Invoke(new Action(() =>
                {
                    this.window.PreviewForm.Close();
                    this.PreviewInfo = null;
                }));
            }
        }

        #endregion

        /// <summary>
        /// 查询试题
        /// </summary>
        /// <param name="pageIndex">pageIndex</param>
        /// <param name="pageSize">pageSize</param>
        public List<QuestionDto> GetQuestions(int pageIndex, int pageSize)
        {
            Stopwatch watch = new Stopwatch();
            ThreadCache.LogInfo.Info("试题查询开始....");
            watch.Start();
            // Page index is capped at 2000 before the query is built.
            pageIndex = pageIndex > 2000 ? 2000 : pageIndex;
            QuestionShowText = "查询中......";
            // Course, version and textbook come from the current textbook, while the chapter is
            // the question filter's own chapter.
            var questionParm = new QuestionQueryParameter()
            {
                courseId = CurrMivevoText.CourseId,
                editionId = CurrMivevoText.VersionId,
                materialId = CurrMivevoText.Id,
                pageIndex = pageIndex,
                pageSize = pageSize,
                chapterId = CurrQuestionChapter.Id,
                orderBy = OrderByQuestion.Order
            };
            // A non-positive chapter id is sent as 1.
            if (questionParm.chapterId <= 0)
            {
                questionParm.chapterId = 1;
            }
            // Type "0" and difficulty "ALL" mean no filter, so those parameters stay unset.
            if (!CurrQuestionType.Id.Equals("0"))
            {
                questionParm.questionType = CurrQuestionType.Id;
            }
            if (!string.Equals(CurrQuestionDiff.Id, "ALL"))
            {
                questionParm.difficultyEnum = CurrQuestionDiff.Id;
            }
            // Year option 1 sends the current year Y, 2 sends Y-1, 3 sends Y-2, 0 sends no year,
            // and any other id sends Y.
            switch (CurrYear.Id)
            {
                case "1":
                    questionParm.year = DateTime.Now.Year;
                    break;
                case "2":
                    questionParm.year = DateTime.Now.AddYears(-1).Year;
                    break;
                case "3":
                    questionParm.year = DateTime.Now.AddYears(-2).Year;
                    break;
                case "0":
                    break;
                default:
                    questionParm.year = DateTime.Now.Year;
                    break;
            }
            var res = HttpClientHelper.Get<PageListWrapper<QuestionDto>>("/ibook/bk/api/lecture-question-client/questions/search", questionParm, needAuth: true);

            // Failure returns an empty list after an optional warning, and QuestionList keeps its
            // previous items.
            if (!res.Success || res.Body == null)
            {
                bool showMessage = HttpClientHelper.HandleMessage(res.Success, res.Message) ;
                if (showMessage) {
                    ThreadCache.WarningMessage(res.Message, ThreadCache.CurrRunTime.MainUC.mainUC_Wpf);
                }
                ThreadCache.LogInfo.Error("获取试题资源时接口报错：" + res.Message);
                return new List<QuestionDto>();
            }
            else
            {
                QuestionTotalSize = res.Body.TotalSize;
                // The total is capped at 10000 before the paging control uses it.
                if (QuestionTotalSize >= 10000)
                {
                    QuestionTotalSize = 10000;
                }

                var retList = new List<QuestionDto>();
                if (res.Body.Items != null)
                {
                    retList = res.Body.Items.ToList();
                }
                // Clears existInChapter on every returned question before publishing.
                retList.ForEach(s => s.existInChapter = false);
                QuestionList =
                    new ObservableCollection<QuestionDto>(retList);
                ThreadCache.LogInfo.Info($"试题查询结束：{watch.ElapsedMilliseconds}毫秒");
                return retList;
            }

        }

        /// <summary>
        /// 隐藏筛选面板
        /// </summary>
        private void HideAllQuestionFilterPanel()
        {
            // Closes all five question popups and also the textbook chapter picker.
            FilterQuestionTypeIsOpen = false;
            FilterQuestionDiffIsOpen = false;
            FilterQuestionChapterIsOpen = false;
            FilterYearIsOpen = false;
            ChangeMIVEVOChapterVisibility = Visibility.Collapsed;
            FilterQuestionOrderByIsOpen = false;
        }

        /// <summary>
        /// 获取题型
        /// </summary>
        private void GetQuestionTypeData(int courseId)
        {
            // Starts with the "all" type (Id "0"), then adds the server's top-level types, those
            // with ParentId "0".
            var retList = new List<QuestionTypeDto>()
            {
                new QuestionTypeDto
                {
                    Id = "0",
                    Name = "全部"
                }
            };

            var resQuestionType = HttpClientHelper.Get<List<QuestionTypeDto>>("/ibook/bk/api/lecture-question-client/courseId/" + courseId + "/question-types",
                new
                {
                    courseId
                }, needAuth: true);
            // The warning and its log line both depend on HandleMessage's answer, run on the UI
            // thread.
            if (!resQuestionType.Success || resQuestionType.Body == null)
            {
                bool showMessage = false;
                window.Dispatcher.Invoke(new Action(
                  () =>
                  {
                      showMessage = HttpClientHelper.HandleMessage(resQuestionType.Success, resQuestionType.Message);
                  }));
                if (showMessage)
                {
                    ThreadCache.WarningMessage(resQuestionType.Message, window);
                    ThreadCache.LogInfo.Warn("获取题型失败：" + resQuestionType.Message);
                }
            }

            // A failed request adds nothing, leaving only the "all" entry.
            retList.AddRange((resQuestionType.Body ?? new List<QuestionTypeDto>()).Where(s => s.ParentId.Equals("0")));
            // For courses listed in CourseQuestionType only the allowed ids plus "0" are kept;
            // course 13, for example, keeps "0", "1301" and "1302".
            if (CourseQuestionType.ContainsKey(courseId))
            {
                var currCourseQuestionType = CourseQuestionType[courseId];
                currCourseQuestionType.Add("0");
                retList = retList.Where(s => currCourseQuestionType.Contains(s.Id)).ToList();
            }
            // Written to the field, so QuestionTypeList raises no change notification here.
            questionTypeList = new ObservableCollection<QuestionTypeDto>(retList);
        }


        #region 题型初始化

        /// <summary>
        /// 初始化题型是所有的，通过题型获取选项值
        /// </summary>
        private void InitQuestionType()
        {
            // Courses absent from this table get every top-level type the server returns.
            CourseQuestionType = new Dictionary<int, List<string>>()
            {
                { //小学语文
                    1, new List<string>(){
                        "0101","0102","0103","0106","0107","0109"
                    }
                },
                { //小学数学
                    2, new List<string>(){
                        "0201","0202","0203","0204","0206"
                    }
                },
                { //小学英语
                    3, new List<string>(){
                        "0301","0302","0303","0307","0306","0325"
                    }
                },
                { //初中语文
                    10, new List<string>(){
                       "1001", "1005", "1007",  "1010",  "1011"
                    }
                },
                { //初中数学
                    11, new List<string>(){
                        "1101", "1102", "1103"
                    }
                },
                { //初中英语
                    12, new List<string>(){
                        "1205","1206","1207","1208", "1209","1217", "1219", "1220","1221"
                    }
                },
                { //物理
                    13, new List<string>(){
                        "1301","1302"
                    }
                },
                { //生物
                    14, new List<string>(){
                        "1401","1402","1409"
                    }
                },
                { //化学
                    16, new List<string>(){
                        "1601","1602","1604"
                    }
                },
                { //历史
                    17, new List<string>(){
                        "1701","1702","1703","1704","1706"
                    }
                },

                { //地理
                    18, new List<string>(){
                        "1801","1804"
                    }
                },
                { //小学科学
                    26, new List<string>(){
                        "2601","2604"
                        ,"2608"
                    }
                },
                { //道德与法治
                    27, new List<string>(){
                        "2701","2704","2702","2703","2705"
                    }
                },
                { //	音乐
                    28, new List<string>(){
                        "2803","2804","2807","2814"
                    }
                },
                { //	信息科技
                    29, new List<string>(){
                        "2901","2902"
                    }
                },
                { //	体育与健康
                    30, new List<string>(){
                        "3001","3003"
                    }
                },

                { //	美术
                    32, new List<string>(){
                        "3201","3203","3207"
                    }
                },
                { //	劳动
                    33, new List<string>(){
                        "3301","3303","3304"
                    }
                },
                { //	心理健康
                    34, new List<string>(){
                        "3401","3402","3403"
                    }
                },

            };
        }

        #endregion

        public void Init()
        {

            // Option lists and first selections are set through backing fields, so none of the
            // selection setters or their reloads run during Init.
            this.levelList = new ObservableCollection<SimpleDto>()
            {
                new SimpleDto{ Id = "0", Name = "全部等级" },
                new SimpleDto{ Id = "4", Name = "精品" },
                new SimpleDto{ Id ="1",Name ="免费" },
                new SimpleDto{ Id ="2",Name ="普通" },
                new SimpleDto{ Id ="3",Name ="特供" }
            };

            var organizatioPermission = ThreadCache.OrganizatioPermission;
            bool resourceistry = false;

            // Without resource permission only the free level remains, and it becomes the current
            // level below.
            if (organizatioPermission != null)
            {
                resourceistry = organizatioPermission.IsResource;
                //是否有资源权限
                if (!resourceistry)
                {
                    this.levelList = new ObservableCollection<SimpleDto>()
                    {
                          new SimpleDto{ Id ="1",Name ="免费" },
                    };
                }
            }

            this.resourceTypeList = new ObservableCollection<SimpleDto>()
            {
                new SimpleDto{Id ="1", Name ="课件"},
                new SimpleDto{ Id = "2", Name = "试卷" }
            };

            this.orderByList = new ObservableCollection<SimpleDto>()
            {
                new SimpleDto{ Id = "1", Name ="最新↓"},
                new SimpleDto{ Id = "2", Name ="浏览量↓"}
            };

            // The NORMAL order comes first, so it is the default question order.
            orderByQuestionList = new ObservableCollection<QuestionOrderDto>
            {
                new QuestionOrderDto{Id = "2", Name = "综合↓", Order = "NORMAL"},
                new QuestionOrderDto{Id = "0", Name = "最新↓", Order = "LATEST"},
                new QuestionOrderDto{Id = "1", Name = "最热↓", Order = "HOTTEST"},
            };

            this.YearList = new ObservableCollection<SimpleDto>()
            {
                new SimpleDto{ Id = "0", Name = "全部年份" },
                new SimpleDto{ Id = "1", Name = DateTime.Now.Year.ToString() },
                new SimpleDto{ Id = "2", Name = DateTime.Now.AddYears(-1).Year.ToString() },
                new SimpleDto{ Id = "3", Name = DateTime.Now.AddYears(-2).Year.ToString() },
            };

            // Id is what GetQuestions sends; "ALL" means no difficulty filter.
            this.questionDiffList = new ObservableCollection<DiffDto>
            {
                new DiffDto{ Id = "ALL", Name = "全部", Value = 0},
                new DiffDto{ Id = "EASIEST", Name = "容易", Value = 1},
                new DiffDto{ Id = "EASY", Name = "较易", Value = 0.9},
                new DiffDto{ Id = "NORMAL", Name = "一般", Value = 0.8},
                new DiffDto{ Id = "HARDER", Name = "较难", Value = 0.5},
                new DiffDto{ Id = "HARDEST", Name = "困难", Value = 0.3}
            };

            // Placeholder type list until GetQuestionTypeData runs for a subject.
            questionTypeList = new ObservableCollection<QuestionTypeDto>() { new QuestionTypeDto { Id = "0", Name = "全部", ParentId = "0" } };

            InitQuestionType();

            // Index 0 picks all levels (or free only), all years, courseware, newest first, the
            // NORMAL order, all difficulties and all types.
            this.currLevel = levelList[0];
            this.currYear = yearList[0];
            this.currResourceType = resourceTypeList[0];
            this.orderBy = orderByList[0];
            this.orderByQuestion = orderByQuestionList[0];
            this.currQuestionDiff = questionDiffList[0];
            this.currQuestionType = questionTypeList[0];
            // Matches the default pageSize of GetMivevoResourceData.
            this.pageIndex = 1;
            this.pageSize = 9;
            // Built once here and reused by HideQuestionLoading and the insert paths.
            this.window.QuestionLoadingForm = new QuestionLoadingForm(this);
            // Each pager calls back into its loader with the page the user chose; calling Init
            // again would attach a second handler to each pager.
            this.window.pageControl3.Query += (page, size) => this.GetFolderData(page, size);
            this.window.pageControl.Query += (page, size) => this.GetMivevoResourceData(page, size);

        }
        /// <summary>
        /// Owning pane; every Dispatcher call and control access goes through it.
        /// </summary>
        private readonly MainUcWpf window;
        /// <summary>
        /// 初始化界面所有的
        /// </summary>
        public MainUCViewModel(MainUcWpf window)
        {
            // Assigned first because Init and every loader use it.
            this.window = window;
            Init();
            // Loads courses synchronously inside the constructor. That already selects a subject
            // and loads its folders, textbooks, chapters and resources.
            this.GetCourse();
        }
    }
}
