// This part was written against a later namespace layout of the shell framework (SytaTor, .Utils,
// .Controls, .Nodes, .Interfaces ...). The tree holds those classes under JallaRel.DbTools.*, so
// every file of the part sees them here.
global using JallaRel.DbTools;
global using JallaRel.DbTools.Utils;
// Two copies of ConfigRes stand in the framework (029 in JallaRel.DbTools, 027 in .Utils); the
// one in 029 is internal, so the shell reads 027's.
global using ConfigRes = JallaRel.DbTools.Utils.ConfigRes;
