// Namespaces that files of this part name in using directives but that hold no type of their
// own; declaring them lets those directives resolve.
namespace JalleRen.Model.Testing.Submit { }
