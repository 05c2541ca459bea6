// Stand-in for WPF's System.Windows.MessageBox (PresentationFramework), which Mono lacks: the same
// text, caption and buttons shown through a Windows Forms message box, returning the button pressed.
using WinForms = System.Windows.Forms;

namespace System.Windows
{
    public enum MessageBoxButton { OK = 0, OKCancel = 1, YesNoCancel = 3, YesNo = 4 }
    public enum MessageBoxImage { None = 0, Error = 16, Hand = 16, Stop = 16, Question = 32, Exclamation = 48, Warning = 48, Asterisk = 64, Information = 64 }
    public enum MessageBoxResult { None = 0, OK = 1, Cancel = 2, Yes = 6, No = 7 }
    [Flags]
    public enum MessageBoxOptions { None = 0, DefaultDesktopOnly = 131072, RightAlign = 524288, RtlReading = 1048576, ServiceNotification = 2097152 }

    public static class MessageBox
    {
        public static MessageBoxResult Show(string messageBoxText) =>
            Show(messageBoxText, string.Empty, MessageBoxButton.OK, MessageBoxImage.None, MessageBoxResult.None, MessageBoxOptions.None);

        public static MessageBoxResult Show(string messageBoxText, string caption) =>
            Show(messageBoxText, caption, MessageBoxButton.OK, MessageBoxImage.None, MessageBoxResult.None, MessageBoxOptions.None);

        public static MessageBoxResult Show(string messageBoxText, string caption, MessageBoxButton button) =>
            Show(messageBoxText, caption, button, MessageBoxImage.None, MessageBoxResult.None, MessageBoxOptions.None);

        public static MessageBoxResult Show(string messageBoxText, string caption, MessageBoxButton button, MessageBoxImage icon) =>
            Show(messageBoxText, caption, button, icon, MessageBoxResult.None, MessageBoxOptions.None);

        public static MessageBoxResult Show(string messageBoxText, string caption, MessageBoxButton button, MessageBoxImage icon, MessageBoxResult defaultResult) =>
            Show(messageBoxText, caption, button, icon, defaultResult, MessageBoxOptions.None);

        /// <summary>
        /// The options argument is ignored in this stub, unlike WPF, which applies flags such as
        /// RightAlign and RtlReading.
        /// </summary>
        public static MessageBoxResult Show(string messageBoxText, string caption, MessageBoxButton button, MessageBoxImage icon, MessageBoxResult defaultResult, MessageBoxOptions options)
        {
            var defaultButton = WinForms.MessageBoxDefaultButton.Button1;
            // With YesNoCancel, a default of No or Cancel still leaves the first button focused in
            // this stub, whereas WPF focuses that button.
            if ((defaultResult == MessageBoxResult.No && button == MessageBoxButton.YesNo) || (defaultResult == MessageBoxResult.Cancel && button == MessageBoxButton.OKCancel))
            {
                defaultButton = WinForms.MessageBoxDefaultButton.Button2;
            }
            var result = WinForms.MessageBox.Show(messageBoxText, caption, (WinForms.MessageBoxButtons)button, (WinForms.MessageBoxIcon)icon, defaultButton);
            return (MessageBoxResult)result;
        }
    }
}
