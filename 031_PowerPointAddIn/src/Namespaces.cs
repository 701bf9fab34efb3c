// Namespaces that files of this part name in using directives but that hold no type of their
// own; declaring them lets those directives resolve.
namespace PowerPointAddIn.Fake { }

namespace PowerPointAddIn.Proxy { }

namespace PowerPointAddIn.Enum { }

namespace PowerPointAddIn.Core.Thread { }

namespace PowerPointAddIn.Core.Network { }

namespace PowerPointAddIn.Model.BaseData { }

namespace PowerPointAddIn.Model.Office.Outline { }
