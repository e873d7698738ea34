// 028's ServicesRes, compiled here, names GeneratedCodeAttribute without its namespace's using.
global using System.CodeDom.Compiler;
