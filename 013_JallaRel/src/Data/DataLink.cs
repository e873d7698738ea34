using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;

namespace JallaRel.Data
{
    /// <summary>
    /// A component that sits between a data source (a table, a data set, another link) and the controls bound to it:
    /// its list is the source's list at DataMember. When Synchronized is false the link hands out a view of its own,
    /// so the controls bound to it keep a position apart from those bound to the source.
    /// </summary>
    [ToolboxItem(true)]
    public class DataLink : Component, IListSource
    {
        private object dataSource;
        private string dataMember = "";
        private bool synchronized = true;

        [DefaultValue(null)]
        [AttributeProvider(typeof(IListSource))]
        public object DataSource
        {
            get { return dataSource; }
            set { dataSource = value; }
        }

        [DefaultValue("")]
        public string DataMember
        {
            get { return dataMember; }
            set { dataMember = value ?? ""; }
        }

        [DefaultValue(true)]
        public bool Synchronized
        {
            get { return synchronized; }
            set { synchronized = value; }
        }

        bool IListSource.ContainsListCollection
        {
            get { return false; }
        }

        IList IListSource.GetList()
        {
            IList list = ListBindingHelper.GetList(dataSource, dataMember) as IList;
            System.Data.DataView view = list as System.Data.DataView;
            if (!synchronized && view != null)
                return new System.Data.DataView(view.Table, view.RowFilter, view.Sort, view.RowStateFilter);
            return list;
        }
    }
}
