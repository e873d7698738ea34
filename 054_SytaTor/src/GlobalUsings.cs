// This part was written against a later namespace layout of the shell framework (SytaTor, .Utils,
// .Controls, .Nodes, .Interfaces ...). The tree holds those classes under JallaRel.DbTools.*, so
// every file of the part sees them here.
global using JallaRel.DbTools;
global using JallaRel.DbTools.Utils;
// Two copies of ConfigRes stand in the framework (029 in JallaRel.DbTools, 027 in .Utils); the
// one in 029 is internal, so the shell reads 027's.
global using ConfigRes = JallaRel.DbTools.Utils.ConfigRes;
// The shell's command handlers take an argument: the later delegate is meant, not the framework's
// two-argument one. The option pages and groups derive from the shell's versions of the bases.
global using CommandHandler = Devart.SytaTor.CommandHandler;
global using BaseOptionsControl = Devart.SytaTor.BaseOptionsControl;
global using OptionGroup = Devart.SytaTor.OptionGroup;
// System.Data has types of these names too; the framework's are meant.
global using SchemaType = JallaRel.DbTools.SchemaType;
global using OperationAbortedException = JallaRel.DbTools.OperationAbortedException;
global using CommonRes = JallaRel.DbTools.CommonRes.CommonRes;
// 028's framework copy of this interface is public too; the shell's connection editor implements the shell's.
global using IDataConnectionEditorForm = Devart.SytaTor.IDataConnectionEditorForm;
// 028's copy of the message formats is visible to the shell too; the shell's own is meant.
global using ContentRes = Devart.SytaTor.Utils.ContentRes;
