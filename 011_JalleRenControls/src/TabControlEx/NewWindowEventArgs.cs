/*
 * Carries the URL a new window should open. It is set in the constructor, and handlers can read or
 * replace it through TargetUrl.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace JalleRen.Controls.TabControlEx
{
    public class NewWindowEventArgs : EventArgs
    {
        private string _targetUrl;

        public string TargetUrl
        {
            get { return _targetUrl; }
            set { _targetUrl = value; }
        }

        public NewWindowEventArgs(string targetUrl)
        {
            _targetUrl = targetUrl;
        }
    }
}
