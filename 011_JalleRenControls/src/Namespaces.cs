// Namespaces that files name in using directives but that hold no type of their own; declaring
// them lets those directives resolve. Enum and Utils are named by 012 (MainWindow.2, TabControlEx).
namespace JalleRen.Controls.CustomAlertWindow { }

namespace JalleRen.Controls.CustomVideoPlayer { }

namespace JalleRen.Controls.Util { }

namespace JalleRen.Controls.Enum { }

namespace JalleRen.Controls.Utils { }
