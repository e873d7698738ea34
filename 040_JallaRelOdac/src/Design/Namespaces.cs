// Namespaces the design units name in their usings but whose types no file of the tree declares (the writers of the
// tools bridge and the design stubs): declared empty so the usings resolve.
namespace JallaRel.Odac.Design.Writers { }
namespace JallaRel.Dac.Design.Writers { }
namespace JallaRel.Dac.Design.Stubs { }
namespace JallaRel.Data { }
namespace JallaRel.Data.Design { }
