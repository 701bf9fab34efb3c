/*
 * Holds nginx's observable state, whether it runs and why it failed, and raises a change
 * notification for each, including the derived description string.
 */
using System.ComponentModel;
using JalleRen.Core.Extensions;

namespace JalleRen.Service.Manager
{

    public class NginxStartupInfo : INotifyPropertyChanged
    {
        #region Fields

        private bool isRunning;
        private NginxStartFailedType type;

        #endregion Fields

        #region Public Events

        public event PropertyChangedEventHandler PropertyChanged;

        #endregion Public Events

        #region Properties

        /// <summary>
        /// nginx 是否已成功工作
        /// </summary>
        public bool IsRunning
        {
            get => isRunning;
            set
            {
                if (isRunning != value)
                {
                    isRunning = value;
                    // Any change of IsRunning resets the failure type to None, raising its
                    // notifications before the IsRunning one. Callers that want to keep a failure
                    // type must therefore set it after IsRunning.
                    Type = NginxStartFailedType.None;
                    OnPropertyChanged(nameof(IsRunning));
                }
            }
        }

        /// <summary>
        /// nginx 启动失败类型
        /// </summary>
        public NginxStartFailedType Type
        {
            get => type;
            set
            {
                if (type != value)
                {
                    type = value;
                    OnPropertyChanged(nameof(Type));
                    // The description string is derived from Type, so it is notified together with
                    // it.
                    OnPropertyChanged(nameof(NginxStartFailedTypeString));
                }
            }
        }

        public string NginxStartFailedTypeString => Type.GetDescription();

        #endregion Properties

        #region Private Methods

        void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        #endregion Private Methods
    }
}
