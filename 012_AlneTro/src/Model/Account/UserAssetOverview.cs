/*
 * View model for a user's account assets and membership status. Each setter stores its value and
 * raises PropertyChanged for itself and for the computed properties that depend on it, so bindings
 * to EndTime, VipEndTimeValue, IsOverdue, UserAuthorityName and IsExistService refresh too. The
 * computed values have no backing fields and are worked out on every read. Store, Point and
 * LearnBean are normalized to two-decimal strings as they are assigned.
 */
using System;
using JalleRen.Core.Enums;
using JalleRen.Core.Extensions;
using AlneTro.Core.Helpers;
using GalaSoft.MvvmLight;


namespace AlneTro.Model.Account
{
    public class UserAssetOverview : ViewModelBase
    {
        long? vipEndTime;
        UserLevelType userLevelOld;
        UserLevelType userLevelNew;
        string store;
        string point;
        string learnBean;
        AuthorityType userAuthorityType;

        /// <summary>
        /// Raises no change notification, so bindings see only the value present when they first
        /// read it.
        /// </summary>
        public string UserName { get; set; }

        public long? VipEndTime
        {
            get
            {
                return vipEndTime;
            }
            set
            {
                vipEndTime = value;
                // The computed properties store nothing of their own, so they must be raised here
                // or their bindings go stale.
                RaisePropertyChanged(() => VipEndTime);
                RaisePropertyChanged(() => EndTime);
                RaisePropertyChanged(() => VipEndTimeValue);
                RaisePropertyChanged(() => IsOverdue);               // 是否过期
            }
        }

        /// <summary>
        /// Null when there is no timestamp; the conversion is done by
        /// ValvoroUtil.GetTimeFromtimeStamp.
        /// </summary>
        public DateTime? EndTime
        {
            get
            {
                if (VipEndTime.HasValue)
                    return ValvoroUtil.GetTimeFromtimeStamp(VipEndTime.Value);
                else
                    return null;
            }
        }

        public string VipEndTimeValue       // 有效期限时间
        {
            get
            {
                // This placeholder is shown when there is no end time.
                var vipEndTimeValue = "---- -- --";

                if (EndTime.HasValue)
                    vipEndTimeValue = EndTime.Value.ToString("yyyy-MM-dd");

                return vipEndTimeValue;
            }
            // Assignments are discarded; the value always comes from EndTime.
            set { }
        }

        public UserLevelType UserLevelOld
        {
            get
            {
                return userLevelOld;
            }
            set
            {
                userLevelOld = value;
                RaisePropertyChanged(() => UserLevelOld);
                RaisePropertyChanged(() => IsExistService);     // 是否是服务用户
            }

        }

        public UserLevelType UserLevelNew
        {
            get
            {
                return userLevelNew;
            }
            set
            {
                userLevelNew = value;
                RaisePropertyChanged(() => UserLevelNew);
                RaisePropertyChanged(() => UserAuthorityName);
                RaisePropertyChanged(() => IsExistService);     // 是否是服务用户
            }
        }

        public string Store
        {
            get
            {
                return store;
            }
            set
            {
                // Any input is stored as a two-decimal string, with "0.00" used when it does not
                // parse.
                store = DoubleToString(value);
                RaisePropertyChanged(() => Store);
            }
        }
        public string Point
        {
            get
            {
                return point;
            }
            set
            {
                point = DoubleToString(value);
                RaisePropertyChanged(() => Point);
            }
        }
        public string LearnBean
        {
            get
            {
                return learnBean;
            }
            set
            {
                learnBean = DoubleToString(value);
                RaisePropertyChanged(() => LearnBean);
            }
        }

        public AuthorityType UserAuthorityType
        {
            get
            {
                return userAuthorityType;
            }
            set
            {
                userAuthorityType = value;
                RaisePropertyChanged(() => UserAuthorityType);
                RaisePropertyChanged(() => UserAuthorityName);
                RaisePropertyChanged(() => IsExistService);     // 是否是服务用户
            }
        }

        public string UserAuthorityName
        {
            get
            {
                var userAuthorityName = string.Empty;

                // App.IsLecture decides whether the name comes from UserLevelNew or from
                // UserAuthorityType.
                if (App.IsLecture)
                    userAuthorityName = UserLevelNew.GetDescription();  // 直播用户读取备课用户的权限类型
                else
                    userAuthorityName = UserAuthorityType.GetDescription();     // 备课用户

                return userAuthorityName;
            }
            // Assignments are discarded; the name is always computed.
            set { }
        }

        public bool IsOverdue
        {
            get
            {
                if (EndTime.HasValue)
                {
                    // Compared with the local current time; an end time equal to now does not
                    // count as overdue.
                    if (EndTime.Value < DateTime.Now)
                        return true;
                }

                return false;
            }
        }

        public bool IsExistService      //是否拥有服务
        {
            get
            {
                bool exist;

                // In lecture mode service exists when either level ranks above Common; otherwise
                // any authority other than NoPermission counts.
                if (App.IsLecture)
                    exist = UserLevelNew > UserLevelType.Common
                        || UserLevelOld > UserLevelType.Common;
                else
                    exist = UserAuthorityType != AuthorityType.NoPermission;

                return exist;
            }
            // Assignments are discarded; the flag is always computed.
            set { }
        }


        private string DoubleToString(string str)
        {
            var value = "0.00";

            // Parsing uses the current culture. For example "3.5" gives "3.50", while null or text
            // that is not a number gives "0.00".
            if (double.TryParse(str, out double d))
                value = d.ToString("F2");

            return value;
        }
    }
}
