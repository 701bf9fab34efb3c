/*
 * Observable holder for nginx's running state and failure reason, written by `NginxService`. It
 * raises `PropertyChanged` only on real changes. A change to `IsRunning` resets `Type` to `None`,
 * and each `Type` change also notifies `NginxStartFailedTypeString`.
 */
namespace Teaching.Service.Manager
{
    using System;
    using System.ComponentModel;

    using Teaching.Common.Extensions;

    /// <summary>
    /// Nginx启动信息
    /// </summary>
    public class NginxStartupInfo : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        private bool isRunning;
        /// <summary>
        /// 启动成功
        /// </summary>
        public bool IsRunning
        {
            get => isRunning;
            set
            {
                if (isRunning == value) return;
                isRunning = value;
                // `Type` is reset, raising its own notifications, before `IsRunning` notifies. A
                // caller that sets `IsRunning` and then `Type` therefore keeps the `Type` it set.
                Type = NginxStartFailedType.None;
                OnPropertyChanged(nameof(IsRunning));
            }
        }

        private NginxStartFailedType type;
        /// <summary>
        ///启动失败的类型
        /// </summary>
        public NginxStartFailedType Type
        {
            get => type;
            set
            {
                if (type == value) return;
                type = value;
                OnPropertyChanged(nameof(Type));
                // `NginxStartFailedTypeString` is computed from `Type`, so it has to be notified
                // here by hand.
                OnPropertyChanged(nameof(NginxStartFailedTypeString));
            }
        }

        public string NginxStartFailedTypeString => Type.GetDescription();

        private void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
