/*
 * Presents each table of a DataSet as a DataTableName entry, in Tables order, so a DevExpress
 * master-detail control can treat every table name as a master row with one relation whose detail
 * list is that table's DefaultView.
 */
using System.Collections.Generic;
using System.Data;
using System.Collections;

namespace JallaRel.DbTools
{
    class DataTableList : ArrayList, DevExpress.Data.IRelationList
    {
        #region Fields
        DataSet dataSet;
        #endregion


        #region Constructor
        public DataTableList(DataSet ds)
        {
            this.dataSet = ds;

            foreach (DataTable dt in this.dataSet.Tables)
                this.Add(new DataTableName(dt.TableName));
        }


        #endregion

        #region IRelationList Members

        string DevExpress.Data.IRelationList.GetRelationName(int index, int relationIndex)
        {
            return "";
        }

        int DevExpress.Data.IRelationList.RelationCount
        {
            // Each master row exposes exactly one relation, so relationIndex is never used to
            // choose between details.
            get { return 1; }
        }

        IList DevExpress.Data.IRelationList.GetDetailList(int index, int relationIndex)
        {
            // The stored name looks the table up again by name, so it must still exist in the
            // DataSet when details are requested.
            return dataSet.Tables[this[index].Name].DefaultView;
        }

        bool DevExpress.Data.IRelationList.IsMasterRowEmpty(int index, int relationIndex)
        {
            return false;
        }
        #endregion

        #region Indexer
        public virtual new DataTableName this[int index]
        {
            get
            {
                return (DataTableName)base[index];
            }

        }

        #endregion
    }
}
