/*
 * Holds the main window's state: two operation choices with the selected one, a flag that shows or
 * hides the operation buttons, and the user's asset overview. The constructor fills none of this.
 * The list, the selection and the asset are set only when a string message with token
 * "MainWindow_Init" arrives, and bool messages with token "ChangeButtonState" set the button flag.
 * Every settable property raises a change notification so bound views refresh. The read-only
 * properties are recomputed on each read and raise no notification of their own.
 */
using CommonServiceLocator;

using AlneTro.Core;
using AlneTro.Core.Helpers;
using AlneTro.Model;
using AlneTro.Model.Account;
using AlneTro.View;

using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Messaging;

using Newtonsoft.Json;

using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;

namespace AlneTro.ViewModel
{
    public class MainWindowViewModel : ViewModelBase
    {
        public MainWindowViewModel()
        {
            // Messages are matched by type and token together, so a string sent under any other
            // token never reaches InitAction.
            Messenger.Default.Register<string>(this, "MainWindow_Init", InitAction);
            Messenger.Default.Register<bool>(this, "ChangeButtonState", ChangeButtonState);
        }

        #region 变量
        private List<OperationTypeModel> operationType;
        private OperationTypeModel currentOperationType;

        private bool showButton = true;
        private UserAssetOverview userAsset;
        #endregion

        #region 属性
        public List<OperationTypeModel> OperationType
        {
            get => operationType;

            set
            {
                operationType = value;
                RaisePropertyChanged(() => OperationType);
            }
        }
        public OperationTypeModel CurrentOperationType
        {
            get => currentOperationType;

            set
            {
                // A null selection falls back to the first item, so clearing the selection still
                // leaves the first option chosen. Before the list exists, null is stored as is. If
                // the list is empty, FirstOrDefault also yields null.
                if (value == null && OperationType != null)
                {
                    value = OperationType.FirstOrDefault();
                }
                // Logs every change to the console as JSON, including a null selection, which
                // serializes as "null".
                System.Console.WriteLine("修改操作类型：" + JsonConvert.SerializeObject(value));
                currentOperationType = value;
                RaisePropertyChanged(() => CurrentOperationType);
            }
        }
        /// <summary>
        /// 是否显示备课和协备按钮
        /// </summary>
        public bool ShowButton
        {
            get => showButton;

            set
            {
                showButton = value;
                RaisePropertyChanged(() => ShowButton);
            }
        }

        /// <summary>
        /// Read from the app on every access, with no notification, so bindings only see a login
        /// change when they re-read the property.
        /// </summary>
        public bool IsLogon => App.GetCurrentApp().IsLogon;

        /// <summary>
        /// 是否显示标记
        /// </summary>
        public bool IsShowMarker => CurriculumApi.Inst.GetCourseId() > 0;

        public bool IsLecture => App.IsLecture;

        /// <summary>
        /// Chosen on each read: lecture mode gives the lecture icon, otherwise the default icon.
        /// </summary>
        public string LeftTopLogo
        {
            get
            {
                if (App.IsLecture)
                {
                    return "/logo-lecture.ico";
                }

                return "/logo.ico";
            }
        }

        public UserAssetOverview UserAsset
        {
            get => userAsset;
            set
            {
                userAsset = value;
                RaisePropertyChanged(() => UserAsset);
            }
        }
        #endregion

        private void InitAction(string obj)
        {
            OperationType = new List<OperationTypeModel>() {
                new OperationTypeModel() {
                    Id = 1, Name = "备课",  IconUrl="/Resources/Images/lecture.png"},
                new OperationTypeModel() { Id = 2,
                    Name = "协备",  IconUrl="/Resources/Images/synergy.png"},
            };
            // Selects the item with Id 1 because it is first in the list just built.
            CurrentOperationType = OperationType.FirstOrDefault();

            // Takes the account's asset object as it is at init time; a later replacement on
            // Account.Inst is only picked up by another init message.
            UserAsset = Account.Inst.UserAsset;
        }

        private void ChangeButtonState(bool isOpen)
        {
            ShowButton = isOpen;
        }

    }
}
