/*
 * Holds a keyword's start point, size and text, and whether it is a built-in function.
 */
using System.Drawing;

namespace JallaRel.DbTools {
    internal class KeywordTipInfo {
        public Point StartPos;
        public int Size;
        public string Keyword;
        public bool builtInFunction = false;
        public bool BuiltInFunction {
            get {
                return this.builtInFunction;
            }
        }
    }
}
