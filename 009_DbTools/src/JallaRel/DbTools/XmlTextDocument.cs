/*
 * Reuses TextDocument unchanged except that it reports a fixed image id.
 */
namespace JallaRel.DbTools
{
    class XmlTextDocument : TextDocument
    {
        public XmlTextDocument(string moniker, IHierarchy hierarchy, INode item)
            : base(moniker, hierarchy, item)
        { }

        public override int ImageId
        {
            get { return 140; }
        }
    }
}
