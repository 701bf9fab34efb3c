// Namespaces that files of this part name in using directives but that hold no type of their
// own; declaring them lets those directives resolve.
namespace Teaching.MathematicalTools.Geometry3D { }

namespace Teaching.MathematicalTools.Model.MivevoGeometry.ElementCommunication { }

namespace Teaching.MathematicalTools.Model.MivevoGeometry.Geometry3D.Primitives { }
